/*
 * Unit tests for the Helpers math and effect functions, the Timer class and
 * WelnorixAnimScriptable's list editing. Every class derives from EngineTest, whose constructor
 * calls Host.Reset before each test; the effect and timer tests advance time with Host.Frame, the
 * pure functions are called directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelpersTests : EngineTest
{
	[Fact]
	public void SpringsAgreeAndTurnTheShortWay()
	{
		// Spring is given the target 5 from x = 2, DiffSpring the remaining distance 3, so one
		// 0.02 s step of each must give the same position and velocity, and the position must lie
		// between 2 and 5.
		float x1 = 2, v1 = 1, x2 = 2, v2 = 1;
		Helpers.Spring(ref x1, ref v1, 5, 0.3f, 10, 0.02f);
		Helpers.DiffSpring(ref x2, ref v2, 3, 0.3f, 10, 0.02f);
		Assert.Equal(x1, x2, 4);
		Assert.Equal(v1, v2, 4);
		Assert.True(x1 > 2 && x1 < 5);

		Vector2 vel = Vector2.zero;
		Vector2 moved = Helpers.VectorSpring(new Vector2(2, -2), ref vel, new Vector2(5, -5), 0.3f, 10, 0.02f);
		// VectorSpring must equal springing x and y on their own with the same settings.
		float y = -2, vy = 0, xx = 2, vx = 0;
		Helpers.Spring(ref xx, ref vx, 5, 0.3f, 10, 0.02f);
		Helpers.Spring(ref y, ref vy, -5, 0.3f, 10, 0.02f);
		Assert.Equal(new Vector2(xx, y), moved);

		float angVel = 0;
		// From 350 to 10 degrees the short way is +20 through 360, so the angle must move forward
		// by 0.01 to 20 degrees with a positive angular velocity, not back the long way of 340.
		float z = Helpers.QuaternionSpring(350, ref angVel, 10, 0.5f, 10, 0.02f).eulerAngles.z;
		Assert.InRange(Mathf.DeltaAngle(350, z), 0.01f, 20f);
		Assert.True(angVel > 0);
	}

	[Fact]
	public void LinevsLineKeepsTheNearestHitAndRefusesParallelAndEndpointTouches()
	{
		float time = 1;
		// Along (0,0)-(4,0), the crossing at x = 3 gives time 3/4 = 0.75.
		Assert.True(Helpers.LinevsLine(new Vector2(0, 0), new Vector2(4, 0), new Vector2(3, -1), new Vector2(3, 1), ref time));
		Assert.Equal(0.75f, time, 4);
		// A nearer crossing at x = 1 lowers time to 0.25; the farther one at x = 2 (0.5) still
		// returns true but leaves 0.25 in place.
		Assert.True(Helpers.LinevsLine(new Vector2(0, 0), new Vector2(4, 0), new Vector2(1, -1), new Vector2(1, 1), ref time));
		Assert.Equal(0.25f, time, 4);
		Assert.True(Helpers.LinevsLine(new Vector2(0, 0), new Vector2(4, 0), new Vector2(2, -1), new Vector2(2, 1), ref time));
		Assert.Equal(0.25f, time, 4);

		// A parallel segment, one touching only the end at x = 4, and one ending at y = 0.5 that
		// never reaches the line all return false.
		Assert.False(Helpers.LinevsLine(new Vector2(0, 0), new Vector2(4, 0), new Vector2(0, 1), new Vector2(4, 1), ref time));
		Assert.False(Helpers.LinevsLine(new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, -1), new Vector2(4, 1), ref time));
		Assert.False(Helpers.LinevsLine(new Vector2(0, 0), new Vector2(4, 0), new Vector2(2, 0.5f), new Vector2(2, 1), ref time));
	}

	[Fact]
	public void PointInAABBCountsEdgesAsOutside()
	{
		// The box runs from (0,0) to (2,2): (1,1) is inside, (0,1) and (1,2) sit on edges and
		// (3,1) is past the right side.
		Assert.True(Helpers.PointInAABB(new Vector2(1, 1), Vector2.zero, new Vector2(2, 2)));
		Assert.False(Helpers.PointInAABB(new Vector2(0, 1), Vector2.zero, new Vector2(2, 2)));
		Assert.False(Helpers.PointInAABB(new Vector2(1, 2), Vector2.zero, new Vector2(2, 2)));
		Assert.False(Helpers.PointInAABB(new Vector2(3, 1), Vector2.zero, new Vector2(2, 2)));
	}

	[Fact]
	public void RescaleMatchesTheTargetSizeAndRestoresParentAndRotation()
	{
		var parent = new GameObject("parent");
		parent.transform.localScale = new Vector3(2, 2, 1);
		var obj = new GameObject("obj");
		obj.transform.SetParent(parent.transform);
		obj.transform.localScale = new Vector3(-1, 1, 1);
		obj.transform.rotation = Quaternion.Euler(0, 0, 30);
		obj.AddComponent<SpriteRenderer>().sprite = new Sprite("box", 2, 2);

		// The 2 by 2 sprite under a parent scaled by 2 needs a local x scale of 1 for a width of 4
		// (2 × 2 × 1); the mirrored -1 must come out positive, and the 30 degree turn and the
		// parent must survive.
		Helpers.Rescale(obj, new Vector2(4, 2));

		Assert.Same(parent.transform, obj.transform.parent);
		Assert.Equal(30f, obj.transform.eulerAngles.z, 3);
		Vector3 size = obj.GetComponent<SpriteRenderer>().bounds.size;
		Assert.Equal(4f, size.x, 4);
		Assert.Equal(2f, size.y, 4);
		Assert.True(obj.transform.localScale.x > 0);
	}

	[Fact]
	public void FreezeFrameScreenShakeAndMousePosition()
	{
		var cam = new GameObject("camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>().orthographicSize = 5;
		cam.transform.position = new Vector3(2, 3, -10);
		// Orthographic size 5 spreads 10 units over 1080 pixels, 108 pixels a unit, so 108 pixels
		// right of the centre (960, 540) is one unit right of the camera's x = 2: (3, 3).
		Input.mousePosition = new Vector3(960 + 108, 540);
		Assert.Equal(new Vector2(3, 3), Helpers.mousePos);

		// The freeze holds through the first two frames, with timeScale 0, and is over by the
		// third.
		Helpers.FreezeFrame(2);
		Host.Frame(0.02f);
		Assert.True(Singleton<Helpers>._.freezing);
		Assert.Equal(0f, Time.timeScale);
		Host.Frame(0.02f);
		Assert.True(Singleton<Helpers>._.freezing);
		Host.Frame(0.02f);
		Assert.False(Singleton<Helpers>._.freezing);

		Time.timeScale = 1;
		Helpers.ScreenShake(0.5f, 0.2f);
		Host.Frame(0.02f);
		Assert.NotEqual(new Vector3(2, 3, -10), cam.transform.position);
		Vector3 shaken = cam.transform.position;
		// A 0.3 s frame outlasts the 0.2 s shake; after it and one more frame the camera must sit
		// where it was after the first shaken frame.
		Host.Frame(0.3f);
		Host.Frame(0.02f);
		Assert.Equal(shaken, cam.transform.position);
	}

	[Fact]
	public void EaseCurvesMapAndClamp()
	{
		// Input 5 on 0..10 is t = 0.5: the SMOOTHSTART curves give 0.5 squared, cubed and to the
		// fourth of 100, SINUSOIDAL sin(0.5 × π/2) ≈ 0.7071, LINEAR half, and ELASTIC must still
		// hit both ends.
		Assert.Equal(25f, HelpersEase.EaseRangeMap(5, 0, 10, 0, 100, EaseType.SMOOTHSTART2), 3);
		Assert.Equal(12.5f, HelpersEase.EaseRangeMap(5, 0, 10, 0, 100, EaseType.SMOOTHSTART3), 3);
		Assert.Equal(6.25f, HelpersEase.EaseRangeMap(5, 0, 10, 0, 100, EaseType.SMOOTHSTART4), 3);
		Assert.Equal(70.71f, HelpersEase.EaseRangeMap(5, 0, 10, 0, 100, EaseType.SINUSOIDAL), 1);
		Assert.Equal(50f, HelpersEase.EaseRangeMap(5, 0, 10, 0, 100, EaseType.LINEAR), 3);
		Assert.Equal(0f, HelpersEase.EaseRangeMap(0, 0, 10, 0, 100, EaseType.ELASTIC), 1);
		Assert.Equal(100f, HelpersEase.EaseRangeMap(10, 0, 10, 0, 100, EaseType.ELASTIC), 3);

		// Input 20 is t = 2: clamped it stays at 100, unclamped it carries on to 200; -3 clamps to
		// the start (5, 10).
		Assert.Equal(100f, HelpersEase.EaseRangeMap(20, 0, 10, 0, 100, EaseType.LINEAR), 3);
		Assert.Equal(200f, HelpersEase.EaseRangeMap(20, 0, 10, 0, 100, EaseType.LINEAR, false), 3);
		Assert.Equal(new Vector2(5, 10), HelpersEase.EaseVectorMap(-3, 0, 10, new Vector2(5, 10), new Vector2(10, 20), EaseType.LINEAR));
		// Falling ranges: a fade from one down to zero, and an input counting down.
		Assert.Equal(0.75f, HelpersEase.EaseRangeMap(0.25f, 0, 1, 1, 0, EaseType.LINEAR), 3);
		// Counting down from 10 to 0, input 2.5 is t = 0.75 and so 75, while -5 is t = 1.5,
		// clamped to 100.
		Assert.Equal(75f, HelpersEase.EaseRangeMap(2.5f, 10, 0, 0, 100, EaseType.LINEAR), 3);
		Assert.Equal(100f, HelpersEase.EaseRangeMap(-5, 10, 0, 0, 100, EaseType.LINEAR), 3);
	}
}

public class TimerTests : EngineTest
{
	class Ticker : WelnorixBehaviour
	{
		public Timer timer;
		protected override void Awake()
		{
			base.Awake();
			timer = AddTimer(0.1f);
		}
	}

	[Fact]
	public void TimersReportReachingTheirTime()
	{
		// The frame sets a 0.03 s step; two Updates (0.06 s) are expected to pass the 0.05 s limit
		// of the two automatic timers, while the manual one stays put.
		Host.Frame(0.03f);
		var repeating = new Timer(0.05f, false, true);
		var once = new Timer(0.05f, false, false);
		var manual = new Timer(0.05f, true, true);
		for (int i = 0; i < 2; i++) { repeating.Update(); once.Update(); manual.Update(); }
		// The repeating timer reports once and then restarts; the one-shot keeps reporting.
		Assert.True(repeating.Reached());
		Assert.False(repeating.Reached());
		Assert.True(once.Reached());
		Assert.True(once.Reached());
		Assert.False(manual.Reached());

		// SendToEnd alone does not yet count as reached; one IncrementTime after it does.
		manual.SendToEnd();
		Assert.False(manual.Reached());
		manual.IncrementTime();
		Assert.True(manual.Reached());
	}

	[Fact]
	public void WelnorixBehaviourUpdatesItsTimersWithTheFrame()
	{
		var ticker = new GameObject("ticker").AddComponent<Ticker>();
		// Four frames at 1/60 s are about 0.067 s, short of 0.1; eight are about 0.133 s, past it,
		// and the timer then reports only once.
		Frames(4);
		Assert.False(ticker.timer.Reached());
		Frames(4);
		Assert.True(ticker.timer.Reached());
		Assert.False(ticker.timer.Reached());
	}
}

public class AnimScriptableTests : EngineTest
{
	static WelnorixAnim Anim(string trueName, string path, Texture2D tex = null)
		=> new WelnorixAnim(tex ?? new Texture2D(1, 1), 12, trueName, path);

	[Fact]
	public void AddAnimOverwritesRefusesDuplicatesAndSorts()
	{
		Host.RegisterResource("Anims/walk/0", new Sprite("walk0"));
		Host.RegisterResource("Anims/run/0", new Sprite("run0"));
		var scriptable = ScriptableObject.CreateInstance<WelnorixAnimScriptable>();
		scriptable.anims = new List<WelnorixAnim>();

		// Added out of order, the entries must come back sorted by trueName.
		scriptable.AddAnim(Anim("a_walk", "Anims/walk"));
		scriptable.AddAnim(Anim("a_run", "Anims/run"));
		Assert.Equal(new[] { "a_run", "a_walk" }, scriptable.anims.Select(a => a.trueName));

		var newer = new Texture2D(2, 2);
		// A second a_run replaces the first, keeping the count at 2 and taking the new texture.
		scriptable.AddAnim(Anim("a_run", "Anims/run", newer));
		Assert.Equal(2, scriptable.anims.Count);
		Assert.Same(newer, scriptable.anims[0].GetTex());

		// b_run is refused as another run and logs an error, while a_run_fast is a new name and is
		// kept.
		scriptable.AddAnim(Anim("b_run", "Anims/run"));
		Assert.Equal(2, scriptable.anims.Count);
		Assert.Contains("[error] Duplicate name found: \"run\"", Host.Printed);
		scriptable.AddAnim(Anim("a_run_fast", "Anims/run"));
		Assert.Equal(3, scriptable.anims.Count);

		// Neither Anims/gone nor Anims/jump has a registered sprite, yet the result keeps d_jump
		// and drops c_gone.
		scriptable.AddAnim(Anim("c_gone", "Anims/gone"));
		scriptable.AddAnim(Anim("d_jump", "Anims/jump"));
		Assert.Equal(new[] { "a_run", "a_run_fast", "a_walk", "d_jump" }, scriptable.anims.Select(a => a.trueName));

		// An entry whose sprites are gone stays when the added animation has its own entry.
		var stale = ScriptableObject.CreateInstance<WelnorixAnimScriptable>();
		stale.anims = new List<WelnorixAnim> { Anim("a_gone", "Anims/gone"), Anim("b_walk", "Anims/walk") };
		stale.AddAnim(Anim("b_walk", "Anims/walk"));
		Assert.Equal(new[] { "a_gone", "b_walk" }, stale.anims.Select(a => a.trueName));
	}

	[Fact]
	public void EditorCallsFindAndDeleteAnims()
	{
		Host.RegisterResource("Anims/walk/0", new Sprite("walk0"));
		var scriptable = ScriptableObject.CreateInstance<WelnorixAnimScriptable>();
		scriptable.anims = new List<WelnorixAnim>();
		scriptable.AddAnim(Anim("a_walk", "Anims/walk"));

		// GetAnimThroughEditor finds an entry by walk rather than a_walk, while DeleteAnim takes
		// the full trueName and does nothing for an unknown one.
		Assert.Equal("a_walk", scriptable.GetAnimThroughEditor("walk").trueName);
		Assert.Null(scriptable.GetAnimThroughEditor("fly"));
		scriptable.DeleteAnim("a_fly");
		Assert.Single(scriptable.anims);
		scriptable.DeleteAnim("a_walk");
		Assert.Empty(scriptable.anims);
	}
}
