// The level scenes, their prefabs and the ResourceManager asset, built in code as the scene and
// prefab files would hold them. Art is blank placeholder sprites with names.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
	/// <summary>
	/// The masks are built as 1 &lt;&lt; layer: walls 1 &lt;&lt; 8 = 256, enemies 512, characters
	/// 1024.
	/// </summary>
	public const int WallLayer = 8, EnemyLayer = 9, CharacterLayer = 10;
	/// <summary>
	/// Art returns one Sprite per name, so prefabs and registered resources that use the same name
	/// share one object.
	/// </summary>
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	/// <summary>
	/// This list is filled in RegisterLevels, and every level's MapLoader gets the same list.
	/// </summary>
	static List<ColorTile> tiles;

	public static Sprite Art(string name)
	{
		if (!sprites.TryGetValue(name, out var sprite)) sprites[name] = sprite = new Sprite(name);
		return sprite;
	}

	/// <summary>
	/// Unlike Child, this puts the sprite on the root itself, and Host.Prefab keeps the root
	/// outside the scene.
	/// </summary>
	static GameObject Prefab(string name, string sprite = null, int layer = 0, string tag = null)
	{
		var g = Host.Prefab(name);
		g.layer = layer;
		if (tag != null) g.tag = tag;
		if (sprite != null) g.AddComponent<SpriteRenderer>().sprite = Art(sprite);
		return g;
	}

	/// <summary>
	/// The child is parented without keeping its world position, so it starts at the parent's
	/// origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, string sprite = null, int layer = 0)
	{
		var g = Obj(name, parent.transform, null, layer);
		if (sprite != null) g.AddComponent<SpriteRenderer>().sprite = Art(sprite);
		return g;
	}

	/// <summary>
	/// The root carries the box collider and the controller, the visible sprite is on a "Sprite"
	/// child, and the slope's polygon collider is on a "Slope" child that starts disabled. The
	/// indestructible flag switches all three pieces of art to the solid set.
	/// </summary>
	static GameObject WallPrefab(string name, bool indestructible)
	{
		var wall = Prefab(name, null, WallLayer);
		Child(wall, "Sprite", indestructible ? "wall_solid" : "wall");
		var controller = wall.AddComponent<WallController>();
		wall.AddComponent<BoxCollider2D>();
		// The Slope child is also on WallLayer, so the wall mask matches its collider as well as
		// the root's.
		controller.polygon = Child(wall, "Slope", null, WallLayer).AddComponent<PolygonCollider2D>();
		controller.polygon.enabled = false;
		controller.upSlopeSprite = Art(indestructible ? "wall_solid_up" : "wall_up");
		controller.downSlopeSprite = Art(indestructible ? "wall_solid_down" : "wall_down");
		controller.indestructible = indestructible;
		return wall;
	}

	static void RegisterLevels()
	{
		// The sprite cache is emptied here, so each Start makes new sprites rather than reusing
		// ones from an earlier run.
		sprites.Clear();
		// Build holds Awake back until every prefab below is fully wired.
		Host.Build(() =>
		{
			var rm = ScriptableObject.CreateInstance<ResourceManager>();
			// The masks are 256, 512 and 1024, one bit per layer.
			rm.wallMask = 1 << WallLayer;
			rm.enemyMask = 1 << EnemyLayer;
			rm.characterMask = 1 << CharacterLayer;
			rm.wallPrefab = WallPrefab("Wall", false);

			var grenade = Prefab("Grenade", "bomb");
			var controller = grenade.AddComponent<GrenadeController>();
			// sprObj is the grenade root itself, because Prefab put the bomb sprite on the root.
			controller.sprObj = grenade;
			controller.explosionRadius = 3;
			grenade.AddComponent<Rigidbody2D>();
			var trigger = grenade.AddComponent<CircleCollider2D>();
			// A 0.25 trigger dropped 0.1 below the hero's centre reaches at most 0.35 from that
			// centre, inside the hero's 0.4 collider. That is what the BombDrop offset below
			// relies on.
			trigger.radius = 0.25f;
			trigger.isTrigger = true;
			// Clone remaps a list's references to objects inside the original, so each grenade
			// clone's list holds that clone's own Fuse.
			controller.destroyAfter = new List<GameObject> { Child(grenade, "Fuse", "fuse") };
			rm.grenadePrefab = grenade;

			var explosion = Prefab("Explosion", "explosion_0");
			var blast = explosion.AddComponent<WelnorixAnimPlayer>();
			blast.defaultAnim = "explosion";
			// The explosion plays "explosion" by default and is destroyed when the animation
			// finishes.
			blast.destroyOnFinished = true;
			rm.explosionParticlePrefab = explosion;
			rm.wallParticlePrefab = Prefab("WallParticles", "wall_particles");
			rm.hostageIndicatorPrefab = Prefab("HostageIndicator", "arrow");
			rm.laserEndPrefab = Prefab("LaserEnd", "laser_end");
			rm.turretDeathPrefab = Prefab("TurretDeath", "turret_death");
			var splash = Prefab("Splash");
			Child(splash, "SplashSprite", "splash");
			rm.splashPrefab = splash;
			// The ResourceManager is registered only after all its prefab fields are set.
			Host.RegisterResource(ResourceManager.resourceManagerLocation, rm);

			var anims = ScriptableObject.CreateInstance<WelnorixAnimScriptable>();
			// The animation's path, "Animations/explosion", matches the frame resources registered
			// next: six frames, 0 to 5, one per pixel of the 6-wide sheet.
			anims.anims = new List<WelnorixAnim> { new WelnorixAnim(new Texture2D(6, 1) { name = "explosion_sheet" }, WelnorixAnimManager.defaultFps, WelnorixAnimManager.prefixText + "explosion", "Animations/explosion") };
			for (int i = 0; i < 6; i++) Host.RegisterResource("Animations/explosion/" + i, Art("explosion_" + i));
			Host.RegisterResource(WelnorixAnimManager.welnorixAnimScriptableLocation, anims);

			// The hostage is on EnemyLayer, so it falls inside the enemy mask. Its collider is on
			// the root and its Animator on the sprite child.
			var hostage = Prefab("Hostage", null, EnemyLayer, "Hostage");
			hostage.AddComponent<EnemyController>();
			hostage.AddComponent<Rigidbody2D>();
			hostage.AddComponent<CircleCollider2D>().radius = 0.4f;
			Child(hostage, "HostageSprite", "hostage").AddComponent<Animator>();

			var crate = Prefab("Crate", "crate");
			crate.AddComponent<BoxCollider2D>();
			var destructible = crate.AddComponent<Destructible>();
			destructible.checkWalls = true;
			destructible.ripple = true;

			var water = Prefab("Water", "water", 0, "Water");
			// The water is a trigger tagged "Water".
			water.AddComponent<BoxCollider2D>().isTrigger = true;

			var turret = Prefab("Turret", "turret");
			var bot = turret.AddComponent<BotTurret>();
			bot.destroysWalls = true;
			bot.shooterEnd = Child(turret, "ShooterEnd", "turret_gun");
			// The gun child sits 0.8 units along the turret's local x.
			bot.shooterEnd.transform.localPosition = new Vector3(0.8f, 0);
			bot.line = turret.AddComponent<LineRenderer>();
			turret.AddComponent<CircleCollider2D>();

			var bouncy = Prefab("BouncyBot", "bouncy_bot");
			bouncy.AddComponent<Rigidbody2D>();
			// Bounciness 1 is set on the collider's shared material.
			bouncy.AddComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D { name = "Bouncy", bounciness = 1 };
			bouncy.AddComponent<BouncyBot>();

			// The colour-to-prefab table is handed to every level's MapLoader. Black is the same
			// wall prefab the ResourceManager holds, blue the indestructible wall, red the hostage
			// with specialTag "HOS", magenta the crate, cyan the water, green the turret and
			// yellow the bouncy bot.
			tiles = new List<ColorTile>
			{
				new ColorTile { color = new Color(0, 0, 0), obj = rm.wallPrefab },
				new ColorTile { color = new Color(0, 0, 1), obj = WallPrefab("IndestructibleWall", true) },
				new ColorTile { color = new Color(1, 0, 0), obj = hostage, specialTag = "HOS" },
				new ColorTile { color = new Color(1, 0, 1), obj = crate },
				new ColorTile { color = new Color(0, 1, 1), obj = water },
				new ColorTile { color = new Color(0, 1, 0), obj = turret },
				new ColorTile { color = new Color(1, 1, 0), obj = bouncy },
			};
		});
		// Each foreach iteration captures its own level, so Level2's builder builds Level2.
		foreach (var level in new[] { "Level1", "Level2" })
			Host.RegisterScene(level, () => BuildLevel(level));
	}

	static void BuildLevel(string level)
	{
		// Size 8 shows more of the map than the menus' 5.
		var events = Common(8);
		// Camera.main is the camera that Common has just created.
		Camera.main.gameObject.AddComponent<CameraController>();
		BuildHud(events);

		var player = Obj("Player", null, "Player", CharacterLayer);
		var body = Child(player, "PlayerSprite", "hero");
		body.AddComponent<Animator>();
		body.AddComponent<PlayerAnimation>();
		var controller = player.AddComponent<PlayerController>();
		controller.sprObj = body;
		// BombDrop is a child of the player, so the drop point moves with the player.
		controller.explosionTransform = Child(player, "BombDrop").transform;
		// Inside the hero's collider with the bomb's trigger, so a bomb dropped against a wall
		// does not touch it.
		controller.explosionTransform.localPosition = new Vector3(0, -0.1f);
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<CircleCollider2D>().radius = 0.4f;

		// The texture starts at 1×1, and LoadImage resizes it to the PNG's size. The map is read
		// from Maps next to the program's base directory, and a missing file throws from
		// ReadAllBytes.
		var map = new Texture2D(1, 1) { name = level };
		map.LoadImage(File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "Maps", level + ".png")));
		var paths = Obj("Pathfinding");
		var grid = paths.AddComponent<Grid>();
		// The grid's world size is the map's size in pixels.
		grid.gridWorldSize = new Vector2(map.width, map.height);
		grid.nodeRadius = 0.5f;
		// Only walls block paths: the unwalkable mask is the wall bit alone, 256.
		grid.unwalkableMask = 1 << WallLayer;
		paths.AddComponent<Pathfinding>();

		var loader = Obj("Map").AddComponent<MapLoader>();
		loader.scale = 1;
		loader.mapTex = map;
		loader.colorTiles = tiles;
	}

	static void BuildHud(UnityEngine.EventSystems.EventSystem events)
	{
		// The HUD root has no parent.
		var hud = Ui("HUD", null);
		// Setting the tag on the RectTransform sets it on its GameObject.
		hud.tag = "HUD";
		hud.gameObject.AddComponent<Canvas>();
		hud.gameObject.AddComponent<AudioSource>();
		var ui = hud.gameObject.AddComponent<InGameUI>();
		ui.eventsystem = events;
		ui.clickSound = Clip("Click");
		ui.laughingSound = Clip("Laughing");
		// These limits go straight to InGameUI, which uses them as it sees fit.
		ui.hostageLowerLimit = 1;
		ui.LifeLowerLimit = 0;

		ui.panel_HUD = Ui("HUDPanel", hud).gameObject;
		// The hostage count sits at x = -800 and the lives at x = 800, each with its title 50
		// units above.
		ui.hostageHUD = Label("HostageCount", ui.panel_HUD.transform, "0", -800, 450);
		ui.hostageHUD.gameObject.AddComponent<Animator>();
		ui.lifesHUD = Label("LifeCount", ui.panel_HUD.transform, "0", 800, 450);
		ui.lifesHUD.gameObject.AddComponent<Animator>();
		ui.titleFeedback_Hostage = Label("HostageTitle", ui.panel_HUD.transform, "Hostages", -800, 500).gameObject.AddComponent<Animator>();
		ui.titleFeedback_Life = Label("LifeTitle", ui.panel_HUD.transform, "Lives", 800, 500).gameObject.AddComponent<Animator>();
		ui.levelName = Label("LevelName", hud, "", 0, 100);
		ui.levelStage = Label("LevelStage", hud, "", 0, 0);

		ui.panel_GreyOverlay = Ui("GreyOverlay", hud).gameObject;
		ui.panel_GreyOverlay.AddComponent<Image>();
		// Some panel fields take a RectTransform and others a GameObject, hence the .gameObject on
		// some lines and not on others.
		ui.panel_ButtonsPanel = Ui("ButtonsPanel", hud);
		Label("Paused", ui.panel_ButtonsPanel, "Paused", 0, 300);
		ui.panel_PauseDefault = Ui("PauseDefault", hud);
		// Resume is the first button in PauseDefault, and its GameObject is kept for the UI logic.
		ui.button_Resume = Btn("Resume", ui.panel_PauseDefault, 0, 150, ui.ResumeGame).gameObject;
		Btn("Restart", ui.panel_PauseDefault, 0, 50, () => ui.DisplayRestartConfirmPanel(true));
		Btn("LevelSelect", ui.panel_PauseDefault, 0, -50, () => ui.DisplayLevelSelectConfirmPanel(true));
		Btn("Quit", ui.panel_PauseDefault, 0, -150, () => ui.DisplayQuitConfirmPanel(true));

		ui.panel_RestartConfirm = Ui("RestartConfirm", hud);
		Label("RestartText", ui.panel_RestartConfirm, "Restart this stage?", 0, 100);
		// Every confirm panel puts Yes at x = -150 and No at x = 150. Only the No buttons are
		// stored.
		Btn("RestartYes", ui.panel_RestartConfirm, -150, 0, ui.RestartCurrentStage);
		ui.button_RestartNo = Btn("RestartNo", ui.panel_RestartConfirm, 150, 0, () => ui.DisplayRestartConfirmPanel(false)).gameObject;
		ui.panel_LevelSelectConfirm = Ui("LevelSelectConfirm", hud);
		Label("LevelSelectText", ui.panel_LevelSelectConfirm, "Back to the level select?", 0, 100);
		// Yes here leaves the level by loading the LevelSelect scene by name.
		Btn("LevelSelectYes", ui.panel_LevelSelectConfirm, -150, 0, () => ui.ChangeScene("LevelSelect"));
		ui.button_LevelNo = Btn("LevelSelectNo", ui.panel_LevelSelectConfirm, 150, 0, () => ui.DisplayLevelSelectConfirmPanel(false)).gameObject;
		ui.panel_QuitConfirm = Ui("QuitConfirm", hud);
		Label("QuitText", ui.panel_QuitConfirm, "Quit the game?", 0, 100);
		Btn("QuitYes", ui.panel_QuitConfirm, -150, 0, ui.QuitGame);
		ui.button_QuitNo = Btn("QuitNo", ui.panel_QuitConfirm, 150, 0, () => ui.DisplayQuitConfirmPanel(false)).gameObject;

		ui.panel_PlayerWin = Ui("WinPanel", hud).gameObject;
		Label("WinText", ui.panel_PlayerWin.transform, "All hostages rescued!", 0, 100);
		// The win panel's single button calls NextLevel.
		ui.button_Win = Btn("Next", ui.panel_PlayerWin.transform, 0, -100, ui.NextLevel).gameObject;
	}
}
