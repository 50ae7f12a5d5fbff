/*
 * Checks the sprite animation player by stepping the engine one 1/60 s frame at a time and
 * recording which sprite a renderer shows, comparing that against the six explosion sprites.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AnimationTests : LevelTest
{
	/// <summary>
	/// Adds a name only when it differs from the last one, so a sprite held over several frames
	/// counts once; the loop stops when the renderer converts to false, and with a player given,
	/// each frame adds whether it finished.
	/// </summary>
	static List<string> Watch(SpriteRenderer renderer, WelnorixAnimPlayer player, int frames, List<bool> finishes = null)
	{
		var seen = new List<string> { renderer.sprite.name };
		for (int i = 0; i < frames && renderer; i++)
		{
			Host.Frame(1f / 60f);
			if (renderer && seen.Last() != renderer.sprite.name) seen.Add(renderer.sprite.name);
			if (player) finishes?.Add(player.FinishedThisFrame());
		}
		return seen;
	}

	static readonly string[] Frames6 = Enumerable.Range(0, 6).Select(i => "explosion_" + i).ToArray();

	[Fact]
	public void BlastPlaysEveryFrameInOrderThenIsGone()
	{
		Enter("Level1");
		Bomb(new Vector2(10, 8));
		Run("wait 1.02");
		var blast = Named("Explosion(Clone)").Single();
		// 120 frames is two seconds at 1/60 s.
		var seen = Watch(blast.GetComponent<SpriteRenderer>(), null, 120);
		Assert.Equal(Frames6, seen);
		Assert.False(blast);
	}

	[Fact]
	public void LoopingAnimationShowsItsLastSpriteAndStartsAgain()
	{
		var obj = new GameObject("looping");
		var renderer = obj.AddComponent<SpriteRenderer>();
		renderer.sprite = Game.Art("explosion_0");
		var player = obj.AddComponent<WelnorixAnimPlayer>();
		player.defaultAnim = "explosion";
		var finishes = new List<bool>();
		// 45 frames is 0.75 s; the seventh recorded name is explosion_0 again, so the loop
		// restarted, and exactly one frame reports a finish.
		var seen = Watch(renderer, player, 45, finishes);
		Assert.Equal(Frames6.Concat(new[] { "explosion_0" }), seen.Take(7));
		Assert.Equal(1, finishes.Count(f => f));
		Assert.True(obj);
	}

	[Fact]
	public void PlayingTheSameAnimationRestartsOnlyOnReplay()
	{
		var obj = new GameObject("player");
		obj.AddComponent<SpriteRenderer>();
		var player = obj.AddComponent<WelnorixAnimPlayer>();
		Run("wait 0.02");
		player.PlayAnim("explosion");
		Run("wait 0.3");
		int frame = player.GetCurrentFrameNumber();
		Assert.True(frame > 0);
		player.PlayAnim("explosion");
		Assert.Equal(frame, player.GetCurrentFrameNumber());
		player.PlayAnim("explosion", true, true);
		Assert.Equal(0, player.GetCurrentFrameNumber());
		Assert.True(player.IsPlaying("explosion"));
		Assert.Equal(5, player.GetLastFrameNumber());

		Assert.Null(WelnorixAnimManager.GetAnim("fly"));
		Assert.Contains("[error] Invalid animation name: \"fly\"", Host.Printed);
	}
}
