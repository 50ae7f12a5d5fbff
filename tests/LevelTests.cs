using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class LevelTest : GameTest
{
	// Loads the level as its wipe would, then waits until the player may move (1.5 s + 0.8 s).
	protected static void Enter(string level)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(level);
		Run("wait 2.5");
	}

	protected static GameObject Player => Obj("Player");
	protected static InGameUI Ui => Obj("HUD").GetComponent<InGameUI>();
	protected static string HudText(string name) => Obj(name).GetComponent<Text>().text;
	protected static void Teleport(Vector2 to) => Player.transform.position = to;
	protected static GameObject[] Named(string name) => Host.Objects.Where(g => g.name == name).ToArray();
	protected static WallController WallAt(float x, float y)
		=> Object.FindObjectsOfType(typeof(WallController)).Cast<WallController>().FirstOrDefault(w => w.transform.position == new Vector3(x, y));
	protected static GameObject Bomb(Vector2 at) => Object.Instantiate(ResourceManager._.grenadePrefab, at, Quaternion.identity);
	protected static int Heard(string clip) => Host.Printed.Count(l => l.StartsWith("[sound] " + clip + " "));
}

public class LevelTests : LevelTest
{
	[Fact]
	public void LevelLoadsFromItsMapWithHudAndBanner()
	{
		Run("wait 0.6", "click Play", "wait 1.2", "click Stage1", "wait 0.2", "click Play", "wait 1.7");
		Assert.Equal("Level1", Scene);

		var map = new Texture2D(1, 1);
		map.LoadImage(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Maps", "Level1.png")));
		int red = 0;
		for (int x = 0; x < map.width; x++)
			for (int y = 0; y < map.height; y++)
				if (map.GetPixel(x, y) == Color.red) red++;
		Assert.Equal(red.ToString(), HudText("HostageCount"));
		Assert.Equal(red, GameObject.FindGameObjectsWithTag("Hostage").Length);
		Assert.Equal("3", HudText("LifeCount"));
		Assert.Equal("First Blast", HudText("LevelName"));
		Assert.Equal("1", HudText("LevelStage"));

		Assert.Equal(new Vector3(0, 0), Player.transform.position);
		Assert.NotNull(WallAt(-15, -11));
		Assert.True(WallAt(-15, -11).indestructible);
		Assert.False(WallAt(-7, 4).indestructible);
		Assert.Contains(Named("Crate(Clone)"), c => c.transform.position == new Vector3(-9, -4));
		Assert.Contains(Named("Water(Clone)"), w => w.transform.position == new Vector3(7, -6) && w.tag == "Water");

		Run("wait 2");
		Assert.Null(Obj("LevelName"));
		Assert.Null(Obj("LevelStage"));
	}

	[Fact]
	public void PlayerWalksFacesItsWayDropsBombsAndPointsAtHostages()
	{
		Enter("Level1");
		Run("axis Horizontal -1", "wait 0.5");
		Assert.InRange(Player.transform.position.x, -5.5f, -4.5f);
		Assert.True(Obj("PlayerSprite").transform.localScale.x < 0);
		var bombs = Named("Grenade(Clone)").Select(b => b.transform.position.x).ToArray();
		Assert.Equal(3, bombs.Length);
		Assert.InRange(bombs[0] - bombs[1], 1.4f, 1.6f);

		Run("axis Horizontal 0", "wait 0.5");
		Assert.Equal(3, Named("Grenade(Clone)").Length);
		Run("axis Horizontal 1", "wait 0.05");
		Assert.True(Obj("PlayerSprite").transform.localScale.x > 0);

		Run("axis Horizontal 0");
		Teleport(new Vector2(-13, -10));
		Run("wait 0.1");
		var arrows = Named("HostageIndicator(Clone)").Select(a => a.GetComponent<SpriteRenderer>().color.a).ToArray();
		Assert.Equal(3, arrows.Length);
		Assert.Contains(arrows, a => a == 0);
		Assert.Contains(arrows, a => a > 0);
	}
}
