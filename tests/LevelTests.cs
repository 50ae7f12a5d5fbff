/*
 * End-to-end tests that play Level1 and Level2 through typed Game commands. LevelTest adds helpers
 * to jump straight into a level, find objects, move the player and count printed sounds; each test
 * then drives time with wait, axis, press and click and checks the scene, HUD text, objects and
 * the printed log. Expected coordinates are fixed numbers for these levels.
 */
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
		// Loading through SceneManager skips the menus; the 2.5 s wait leaves 0.2 s spare.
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
	/// <summary>
	/// Counts the "[sound] name ..." lines the AudioSource prints; the space after the name keeps
	/// Heard("Explosion") from also counting Explosion1.
	/// </summary>
	protected static int Heard(string clip) => Host.Printed.Count(l => l.StartsWith("[sound] " + clip + " "));
}

public class LevelTests : LevelTest
{
	[Fact]
	public void LevelLoadsFromItsMapWithHudAndBanner()
	{
		// Clicks through the main menu and level select; the stamp plays once and the scene stays
		// LevelSelect until another 1.5 s pass.
		Run("wait 0.6", "click Play", "wait 1.2", "click Stage1", "wait 0.2", "click Play", "wait 0.2");
		Assert.NotNull(Obj("Stamp"));
		Assert.Equal(1, Heard("Stamp"));
		Assert.Equal("LevelSelect", Scene);
		Run("wait 1.5");
		Assert.Equal("Level1", Scene);

		var map = new Texture2D(1, 1);
		// Counts the pure red pixels of the Level1 map image; the HUD hostage count and the
		// Hostage-tagged objects must both match it.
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
		// Half a second of full left input should carry the player about five units, flip the
		// sprite's x scale negative and leave three bombs about 1.5 units apart; standing still
		// then drops no more.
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

	[Fact]
	public void WallsStopTheHeroWhoDropsNoBombPushingAndSlidesAlongThem()
	{
		Enter("Level1");
		// Moving up and left for 0.7 s must stop the player at y = 4.1 below the wall at (-4, 5)
		// while x goes on toward -5.
		Run("axis Horizontal -1", "axis Vertical 1", "wait 0.7");
		Assert.Equal(4.1f, Player.transform.position.y, 2);
		Assert.InRange(Player.transform.position.x, -5.11f, -4.5f);
		Assert.NotNull(WallAt(-4, 5));

		Run("axis Vertical 0");
		// Pushing right from (13.5, 0) must stop at x = 14.1, and the 0.399 radius probe must find
		// no wall overlapping the player.
		Teleport(new Vector2(13.5f, 0));
		Run("axis Horizontal 1", "wait 0.5");
		Assert.Equal(14.1f, Player.transform.position.x, 2);
		Assert.Empty(Physics2D.OverlapCircleAll(Player.transform.position, 0.399f, ResourceManager._.wallMask));
		// The teleport counts as walked, so one bomb drops at the first step, then none.
		Assert.Single(Named("Grenade(Clone)").Where(b => b.transform.position.x > 10));
	}
}

public class RescueTests : LevelTest
{
	/// <summary>
	/// Teleports one unit above each hostage in turn, waiting 0.1 s at each for the rescue to
	/// register.
	/// </summary>
	static void RescueAll()
	{
		foreach (var hostage in GameObject.FindGameObjectsWithTag("Hostage"))
		{
			Teleport((Vector2)hostage.transform.position + new Vector2(0, 1));
			Run("wait 0.1");
		}
	}

	[Fact]
	public void RescuesCountDownAndTheLastOpensTheWinPanelThatLeadsOn()
	{
		Enter("Level1");
		var hostage = GameObject.FindGameObjectsWithTag("Hostage")[0];
		// The first rescue drops the count to 2, plays the pickup sound once and sets IsExit on
		// the hostage's child animator; within 3 s the hostage is gone.
		Teleport((Vector2)hostage.transform.position + new Vector2(0, 1));
		Run("wait 0.1");
		Assert.Equal("2", HudText("HostageCount"));
		Assert.Equal(1, Heard("HostagePickup"));
		Assert.True(hostage.transform.GetChild(0).GetComponent<Animator>().GetBool("IsExit"));
		Run("wait 3");
		Assert.False(hostage);

		// The last rescue plays the fanfare once and the win panel appears a second later; Cancel
		// must not pause over it.
		RescueAll();
		Assert.Equal("0", HudText("HostageCount"));
		Assert.Equal(1, Heard("Win Fanfare"));
		Assert.Null(Obj("WinPanel"));
		Run("wait 1");
		Assert.NotNull(Obj("WinPanel"));
		Run("press Cancel", "wait 0.1");
		Assert.False(Ui.isPaused);
		Assert.Equal(1f, Time.timeScale);

		// Next leads from Level1 to Level2, and from Level2's win to MainMenu.
		Run("click Next", "wait 0.6");
		Assert.Equal("Level2", Scene);
		Run("wait 2.5");
		RescueAll();
		Run("wait 1.1", "click Next", "wait 0.6");
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void HostageBehindAWallOrOutOfReachIsNotRescued()
	{
		Enter("Level1");
		// A copy placed at (6, 4.6) is not rescued from (6, 1.4), where the count stays 3, but is
		// from (6, 8.8), dropping it to 2 and switching the copy's collider off.
		var hidden = Object.Instantiate(GameObject.FindGameObjectsWithTag("Hostage")[0], new Vector2(6, 4.6f), Quaternion.identity);
		Teleport(new Vector2(6, 1.4f));
		Run("wait 0.1");
		Assert.Equal("3", HudText("HostageCount"));
		Teleport(new Vector2(6, 8.8f));
		Run("wait 0.1");
		Assert.Equal("2", HudText("HostageCount"));
		Assert.False(hidden.GetComponent<Collider2D>().enabled);
	}
}

public class DeathTests : LevelTest
{
	[Fact]
	public void BombsKillThePlayerAndLivesCountDownToAReload()
	{
		Enter("Level1");
		// For each life, a bomb 1.5 units right kills the player within 1.2 s, hiding the sprite
		// and adding one scream; while lives remain, the player is back at the origin 2 s later.
		for (int life = 3; life >= 1; life--)
		{
			Assert.Equal(life.ToString(), HudText("LifeCount"));
			Bomb((Vector2)Player.transform.position + new Vector2(1.5f, 0));
			Run("wait 1.2");
			Assert.False(Obj("PlayerSprite").GetComponent<SpriteRenderer>().enabled);
			Assert.Equal(4 - life, Heard("DeathScream"));
			if (life > 1)
			{
				Run("wait 2");
				Assert.Equal(new Vector3(0, 0), Player.transform.position);
				Run("wait 1");
			}
		}
		// With no lives left time slows to 0.2 and the level reloads within 12 s, the second
		// "[scene] Level1" line after Enter's; 2.5 s later the HUD shows 3 lives again.
		Assert.Equal("0", HudText("LifeCount"));
		Assert.Equal(0.2f, Time.timeScale, 3);
		Run("wait 12");
		Assert.Equal(2, Host.Printed.Count(l => l == "[scene] Level1"));
		Run("wait 2.5");
		Assert.Equal("3", HudText("LifeCount"));
	}

	[Fact]
	public void BombFartherThanFourFifthsOfItsRadiusSparesThePlayer()
	{
		Enter("Level1");
		Bomb((Vector2)Player.transform.position + new Vector2(2.5f, 0));
		Run("wait 1.5");
		Assert.True(Obj("PlayerSprite").GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(0, Heard("DeathScream"));
	}
}

public class BombTests : LevelTest
{
	[Fact]
	public void BlastDestroysWallsInReachButNotBehindIndestructibleOnesAndCrates()
	{
		Enter("Level1");
		// Keeps the player out of the blast; from (14, 10) to the bomb at (-8, -6) is sqrt(22² +
		// 16²) ≈ 27.2 units.
		Teleport(new Vector2(14, 10));
		var grid = Object.FindObjectOfType<Grid>();
		var before = grid.grid;
		// This crate copy at (-5, -7) must survive, as must the walls at (-5, -6) and (-6, -6),
		// while the walls at (-10, -6) and (-11, -6) and the crate at (-9, -4) go.
		var shielded = Object.Instantiate(Named("Crate(Clone)")[0], new Vector2(-5, -7), Quaternion.identity);
		var bomb = Bomb(new Vector2(-8, -6));
		Run("wait 0.5");
		// After 0.5 s the bomb's tint keeps full red with green between 0.2 and 0.8.
		var tint = bomb.GetComponent<SpriteRenderer>().color;
		Assert.True(tint.r == 1 && tint.g < 0.8f && tint.g > 0.2f);
		Run("wait 1");
		Assert.False(bomb);
		Assert.Null(WallAt(-10, -6));
		Assert.Null(WallAt(-11, -6));
		Assert.NotNull(WallAt(-5, -6));
		Assert.NotNull(WallAt(-6, -6));
		Assert.DoesNotContain(Named("Crate(Clone)"), c => c.transform.position == new Vector3(-9, -4));
		Assert.True(shielded);
		Assert.NotSame(before, grid.grid);
		Assert.NotEmpty(Named("WallParticles(Clone)"));
		// 27 units from the player: past the blast sound's 20, within the wall sound's 30.
		Assert.Equal(0, Host.Printed.Count(l => l.StartsWith("[sound] Explosion") && !l.Contains("Wall")));
		Assert.Equal(2, Heard("ExplosionFeedback_Wall"));
	}

	[Fact]
	public void BombInWaterSplashesAndVanishes()
	{
		Enter("Level1");
		// A bomb at (8, -5), by the water at (7, -6), must vanish within 0.1 s with one splash and
		// never explode.
		var bomb = Bomb(new Vector2(8, -5));
		Run("wait 0.1");
		Assert.False(bomb);
		Assert.Single(Named("Splash(Clone)"));
		Run("wait 1.5");
		Assert.Empty(Named("Explosion(Clone)"));
	}

	[Fact]
	public void BombTouchingAWallExplodesAtOnce()
	{
		Enter("Level1");
		// Placed 0.7 units left of the wall at (-7, 3), the bomb must go off within 0.2 s and
		// destroy that wall.
		var bomb = Bomb(new Vector2(-7.7f, 3));
		Run("wait 0.2");
		Assert.False(bomb);
		Assert.Null(WallAt(-7, 3));
	}
}

public class WallShapeTests : LevelTest
{
	static string Sprite(float x, float y) => WallAt(x, y).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name;

	[Fact]
	public void WallsTakeSlopesStubsGoAndABlastReshapesThem()
	{
		Enter("Level1");
		Assert.Null(WallAt(5, 5));
		// The wall at (-11, -6) shows wall_up and collides with its polygon, not its box; (-7, 2)
		// is wall_down and (-5, 5) a plain wall.
		Assert.Equal("wall_up", Sprite(-11, -6));
		Assert.True(WallAt(-11, -6).polygon.enabled);
		Assert.False(WallAt(-11, -6).GetComponent<BoxCollider2D>().enabled);
		Assert.Equal("wall_down", Sprite(-7, 2));
		Assert.Equal("wall", Sprite(-5, 5));

		// The blast removes the wall at (-4, 5) and its neighbour at (-5, 5) becomes wall_up; the
		// sprite sits on the wall's child, not its root.
		Bomb(new Vector2(-1, 5));
		Run("wait 1.3");
		Assert.Null(WallAt(-4, 5));
		Assert.Equal("wall_up", Sprite(-5, 5));
		Assert.True(WallAt(-5, 5).GetComponent<SpriteRenderer>() == null);

		// Walls that touch only at a corner both stay.
		var corner = new[] { new Vector2(3, -2), new Vector2(4, -3) }.Select(at => Object.Instantiate(ResourceManager._.wallPrefab, at, Quaternion.identity)).ToArray();
		Run("wait 0.2");
		Assert.All(corner, w => Assert.True(w));
	}
}

public class HostageFleeTests : LevelTest
{
	[Fact]
	public void HostageThatSawThePlayerKeepsAwayWhenItLosesSight()
	{
		Enter("Level1");
		// Takes the leftmost hostage; from (-12, 2) it must see the player within 0.3 s.
		var hostage = GameObject.FindGameObjectsWithTag("Hostage").OrderBy(h => h.transform.position.x).First();
		Teleport(new Vector2(-12, 2));
		Run("wait 0.3");
		Assert.True(hostage.GetComponent<EnemyController>().currentlySeeingPlayer);
		// From (-4, 3) it loses sight, yet over the next second it must end up more than one unit
		// farther away, on a path of walkable nodes only.
		Teleport(new Vector2(-4, 3));
		float start = (hostage.transform.position - Player.transform.position).magnitude;
		Run("wait 1");
		Assert.All(Singleton<Pathfinding>._.GetPath(), n => Assert.True(n.walkable));
		Assert.False(hostage.GetComponent<EnemyController>().currentlySeeingPlayer);
		Assert.True((hostage.transform.position - Player.transform.position).magnitude > start + 1);
	}

	[Fact]
	public void HostagesInSightOfThePlayerSpreadOutFromEachOther()
	{
		Enter("Level1");
		var hostage = GameObject.FindGameObjectsWithTag("Hostage").OrderBy(h => h.transform.position.x).First();
		// A copy one unit from the leftmost hostage must be over two units from it after 0.5 s
		// with the player in view.
		var other = Object.Instantiate(hostage, hostage.transform.position + new Vector3(1, 0), Quaternion.identity);
		Teleport(new Vector2(-11.5f, 2));
		Run("wait 0.5");
		Assert.True((other.transform.position - hostage.transform.position).magnitude > 2);
	}
}

public class Level2Tests : LevelTest
{
	[Fact]
	public void TurretBeamWearsAWallDownAndKillsThePlayer()
	{
		Enter("Level2");
		var turret = Obj("Turret(Clone)");
		Assert.NotNull(WallAt(0, 6));
		// Within 4 s the wall at (0, 6) must go while those at (-2, 6) and (3, 3) stay; the line
		// renderer then holds two points, the second away from the origin.
		Run("wait 4");
		Assert.Null(WallAt(0, 6));
		Assert.NotNull(WallAt(-2, 6));
		Assert.NotNull(WallAt(3, 3));
		var line = turret.GetComponent<LineRenderer>();
		Assert.Equal(2, line.positionCount);
		Assert.True(line.GetPosition(1).magnitude > 0);
		Teleport(new Vector2(0, 7.5f));
		// Waits in 0.1 s steps, up to 10 s, for the first death scream at (0, 7.5); the turret
		// itself must survive.
		for (int i = 0; i < 100 && Heard("DeathScream") == 0; i++) Run("wait 0.1");
		Assert.Equal(1, Heard("DeathScream"));
		Assert.True(turret);
	}

	[Fact]
	public void TurretsBeamsKillEachOtherAndADyingTurretExplodes()
	{
		Enter("Level2");
		// The copy at (1.8, 3) is named Turret(Clone)(Clone); within 3 s just one of the two may
		// remain, with a death effect and at least one Explosion1 sound.
		Object.Instantiate(Obj("Turret(Clone)"), new Vector2(1.8f, 3), Quaternion.identity);
		Run("wait 3");
		Assert.Single(Named("Turret(Clone)").Concat(Named("Turret(Clone)(Clone)")));
		Assert.NotEmpty(Named("TurretDeath(Clone)"));
		Assert.True(Heard("Explosion1") >= 1);
	}

	[Fact]
	public void BouncyBotIsPushedAndHeldAtSpeedTen()
	{
		Enter("Level2");
		var bot = Obj("BouncyBot(Clone)");
		var body = bot.GetComponent<Rigidbody2D>();
		bool turnedX = false, turnedY = false;
		// Sampled every 0.1 s for 5 s, the bot stays inside x ±11 and y ±8 at speed 10 and must at
		// some point move left and down.
		for (int i = 0; i < 50; i++)
		{
			Run("wait 0.1");
			Assert.InRange(bot.transform.position.x, -11f, 11f);
			Assert.InRange(bot.transform.position.y, -8f, 8f);
			Assert.Equal(10f, body.velocity.magnitude, 3);
			turnedX |= body.velocity.x < 0;
			turnedY |= body.velocity.y < 0;
		}
		Assert.True(turnedX && turnedY);
		// Slowed to (-3, 0), it must be back at (-10, 0) within 0.05 s: same direction, speed 10.
		body.velocity = new Vector2(-3, 0);
		Run("wait 0.05");
		Assert.Equal(new Vector2(-10, 0), body.velocity);
	}
}

public class PauseTests : LevelTest
{
	[Fact]
	public void CancelPausesAndResumesKeepingTheTimeScale()
	{
		Enter("Level1");
		// This 0.5 must come back after resuming.
		Time.timeScale = 0.5f;
		// Paused, time stops, Resume is selected, the pause panel sits at the origin, the HUD
		// panel is gone and input does not move the player.
		Run("press Cancel", "wait 1");
		Assert.True(Ui.isPaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Resume", Selected);
		Assert.Equal(Vector2.zero, Anchored("PauseDefault"));
		Assert.Equal(new Vector2(20, 0), Anchored("ButtonsPanel"));
		Assert.Null(Obj("HUDPanel"));
		Assert.NotNull(Obj("GreyOverlay"));
		Vector3 frozen = Player.transform.position;
		Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
		Assert.Equal(frozen, Player.transform.position);

		// Already 0.02 s after resuming, timeScale must be between 0.5 and 0.52 and the HUD back;
		// a second later the pause panel and grey overlay are gone.
		Run("press Cancel", "wait 0.02");
		Assert.False(Ui.isPaused);
		Assert.InRange(Time.timeScale, 0.5f, 0.52f);
		Assert.NotNull(Obj("HUDPanel"));
		Run("wait 1");
		Assert.Null(Obj("PauseDefault"));
		Assert.Null(Obj("GreyOverlay"));
	}

	[Fact]
	public void ConfirmPanelsReturnOnNoAndActOnYes()
	{
		Enter("Level1");
		// For each confirm panel, the button must bring its panel to the origin with No selected
		// and move the pause panel off; No must reverse both and reselect the button.
		foreach (var (button, panel, no) in new[] { ("Restart", "RestartConfirm", "RestartNo"), ("LevelSelect", "LevelSelectConfirm", "LevelSelectNo"), ("Quit", "QuitConfirm", "QuitNo") })
		{
			Run("press Cancel", "wait 1", "click " + button, "wait 1");
			Assert.Equal(no, Selected);
			Assert.Equal(Vector2.zero, Anchored(panel));
			Assert.NotEqual(Vector2.zero, Anchored("PauseDefault"));
			Run("click " + no, "wait 1");
			Assert.Equal(button, Selected);
			Assert.Equal(Vector2.zero, Anchored("PauseDefault"));
			Assert.NotEqual(Vector2.zero, Anchored(panel));
			Run("click Resume", "wait 1");
		}

		// Restart's Yes reloads Level1, giving a second "[scene] Level1" line, and resets
		// timeScale to 1; LevelSelect's Yes goes to LevelSelect; Quit's Yes sets
		// Host.QuitRequested.
		Run("press Cancel", "wait 1", "click Restart", "wait 1", "click RestartYes", "wait 0.6");
		Assert.Equal(2, Host.Printed.Count(l => l == "[scene] Level1"));
		Assert.Equal(1f, Time.timeScale);
		Run("wait 2", "press Cancel", "wait 1", "click LevelSelect", "wait 1", "click LevelSelectYes", "wait 0.6");
		Assert.Equal("LevelSelect", Scene);

		Enter("Level1");
		Run("press Cancel", "wait 1", "click Quit", "wait 1", "click QuitYes");
		Assert.True(Host.QuitRequested);
	}
}

public class CameraTests : LevelTest
{
	[Fact]
	public void CameraFollowsShakesOnDeathAndZoomsOnTheLastLife()
	{
		Enter("Level1");
		var camera = Camera.main;
		// A short step up drops no bomb; two seconds later the camera must match the player's y to
		// one decimal at z = -10 with size 8.
		Run("axis Vertical 1", "wait 0.15", "axis Vertical 0", "wait 2");
		Assert.Empty(Named("Grenade(Clone)"));
		Assert.Equal(Player.transform.position.y, camera.transform.position.y, 1);
		Assert.Equal(-10f, camera.transform.position.z);
		Assert.Equal(8f, camera.orthographicSize, 2);

		Teleport(new Vector2(6, 1.4f));
		Run("wait 3");
		Vector3 settled = camera.transform.position;
		// A 0.5 shake must move the camera by 0.001 to 0.75 after 0.1 s and settle within 0.01
		// after another 0.5 s.
		Ui.Camera_Shake(0.5f, 0.5f);
		Run("wait 0.1");
		Assert.InRange((camera.transform.position - settled).magnitude, 0.001f, 0.75f);
		Run("wait 0.5");
		Assert.True((camera.transform.position - settled).magnitude < 0.01f);

		// Zero lives then a death: the camera must be off the player's x within 0.05 s, then time
		// slows to 0.2 and the size shrinks below 6.
		Ui.SetLifeCount(0);
		Player.GetComponent<PlayerController>().Die();
		Run("wait 0.05");
		Assert.True(Mathf.Abs(camera.transform.position.x - Player.transform.position.x) > 0.01f);
		Run("wait 1");
		Assert.Equal(0.2f, Time.timeScale, 3);
		Assert.True(camera.orthographicSize < 6);
	}
}
