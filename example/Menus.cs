// The MainMenu and LevelSelect scenes, built in code as their scene files would hold them.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Game
{
	static void BuildMainMenu()
	{
		var events = Common();
		var canvas = Ui("MainMenu", null);
		canvas.gameObject.AddComponent<Canvas>();
		canvas.gameObject.AddComponent<AudioSource>();
		canvas.gameObject.AddComponent<TabPauseSetter>();
		var logic = canvas.gameObject.AddComponent<MainMenuLogic>();
		logic.displayPos = Vector2.zero;
		// Hidden panels sit 1200 units down. QuitConfirm and Credits are built there, while
		// MainTitle starts at the display position.
		logic.hiddenPos = new Vector2(0, -1200);
		logic.clickSound = Clip("Click");
		logic.eventSystem = events;

		logic.panel_MainTitle = Ui("MainTitle", canvas);
		logic.panel_QuitConfirm = Ui("QuitConfirm", canvas, 0, -1200);
		logic.panel_Credits = Ui("Credits", canvas, 0, -1200);
		Label("Title", logic.panel_MainTitle, "Rescue by Bomb", 0, 300);
		var bomb = Ui("BombImage", logic.panel_MainTitle);
		bomb.gameObject.AddComponent<Image>();
		// The three faces share one spot, and their order matters: index 0 is the default face, 1
		// the yes face and 2 the no face.
		var faces = new[] { "FaceDefault", "FaceYes", "FaceNo" }.Select(n => { var f = Ui(n, logic.panel_MainTitle, 0, 150); f.gameObject.AddComponent<Image>(); return f.gameObject; }).ToArray();

		var play = Btn("Play", logic.panel_MainTitle, -200, 0, () => logic.ChangeScene("LevelSelect"));
		var quit = Btn("Quit", logic.panel_MainTitle, 200, 0, () => logic.DisplayQuitPanel(true));
		var credits = Btn("Credits", logic.panel_MainTitle, 0, -200, () => logic.DisplayCreditsPanel(true));
		// Only Play and Quit get the bomb-face hover and forced selection. Credits gets neither.
		foreach (var (button, type) in new[] { (play, ButtonBombHover.ButtonType.Play), (quit, ButtonBombHover.ButtonType.Quit) })
		{
			var hover = button.gameObject.AddComponent<ButtonBombHover>();
			hover.myType = type;
			hover.bombImage = bomb;
			hover.defaultSmile = faces[0];
			hover.yesSmile = faces[1];
			hover.noSmile = faces[2];
			var selector = button.gameObject.AddComponent<ForceButtonSelector>();
			// A pointer entering the button, such as the "hover" command, calls ForceSelectButton
			// through SceneEvent.
			button.gameObject.AddComponent<SceneEvent>().pointerEnter.AddListener(selector.ForceSelectButton);
		}
		Label("QuitText", logic.panel_QuitConfirm, "Quit the game?", 0, 100);
		var yes = Btn("QuitYes", logic.panel_QuitConfirm, -150, 0, logic.QuitGame);
		var no = Btn("QuitNo", logic.panel_QuitConfirm, 150, 0, () => logic.DisplayQuitPanel(false));
		Label("CreditsText", logic.panel_Credits, "Made by a small team with bombs, hostages and lasers.", 0, 100);
		var back = Btn("CreditsBack", logic.panel_Credits, 0, -200, () => logic.DisplayCreditsPanel(false));
		logic.button_Play = play.gameObject;
		logic.button_Quit = quit.gameObject;
		logic.button_QuitNo = no.gameObject;
		logic.button_Credit = credits.gameObject;
		logic.button_CreditBack = back.gameObject;
	}

	/// <summary>
	/// Each line of data.json is parsed as its own LevelData object, so the file holds one JSON
	/// object per line.
	/// </summary>
	public static LevelData[] ReadLevels()
		=> File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "data.json"))
			.Select(JsonUtility.FromJson<LevelData>).ToArray();

	static void BuildLevelSelect()
	{
		var events = Common();
		var canvas = Ui("LevelSelect", null);
		canvas.gameObject.AddComponent<Canvas>();
		canvas.gameObject.AddComponent<AudioSource>();
		var logic = canvas.gameObject.AddComponent<LevelSelectionLogic>();
		logic.clickSound = Clip("Click");
		logic.clickSound2 = Clip("Click2");
		logic.eventSystem = events;

		var list = Ui("LevelList", canvas, -400, 0);
		logic.myScrollRect = list.gameObject.AddComponent<ScrollRect>();
		list.gameObject.AddComponent<MouseScrollHelper>().levelSelectionLogic = logic;
		// The overlay starts at 1000, 1000 until a button moves it.
		logic.overlay_SelectedLevel = Ui("SelectedOverlay", canvas, 1000, 1000);
		logic.overlay_SelectedLevel.gameObject.AddComponent<Image>();
		var levels = ReadLevels();
		// The array has one button per line of data.json.
		logic.myButtons = new Button[levels.Length];
		for (int i = 0; i < levels.Length; i++)
		{
			// A for loop's variable is shared by every closure, so without this copy each button
			// would call SetButtonNumber with levels.Length.
			int index = i;
			string stage = levels[i].level_Stage;
			// Buttons stack 120 units apart: the third (i = 2) is at y = -240.
			var button = Btn("Stage" + stage, list, 0, -120 * i, null);
			Label("Label", button.transform, levels[i].level_Name);
			var marker = Ui("Marker", button.transform, -150, 0);
			// The three listeners run in the order they are added: show the information, store the
			// index, then move the overlay to this button's marker.
			button.onClick.AddListener(() => logic.ShowLevelInformation(stage));
			button.onClick.AddListener(() => logic.SetButtonNumber(index));
			button.onClick.AddListener(() => logic.SetOverlayFollowMarker(marker));
			logic.myButtons[i] = button;
		}

		logic.panel_LevelInformationBackDrop = Ui("InfoBackdrop", canvas);
		logic.panel_LevelInformationBackDrop.gameObject.AddComponent<Image>();
		logic.panel_LevelInformation = Ui("InfoPanel", canvas);
		logic.title_LevelTitle = Label("LevelTitle", logic.panel_LevelInformation, "", 0, 200);
		logic.title_LevelDifficulty = Label("LevelDifficulty", logic.panel_LevelInformation, "", 0, 120);
		logic.title_LevelNumber = Label("LevelNumber", logic.panel_LevelInformation, "", 0, 40);
		logic.title_LevelDescription = Label("LevelDescription", logic.panel_LevelInformation, "", 0, -80);
		logic.button_Play = Btn("Play", canvas, 600, -100, logic.PlayGame);
		logic.button_Main = Btn("Main", canvas, 600, 100, () => logic.ChangeSceneViaString("MainMenu"));

		var stamp = Ui("StampFB", canvas);
		stamp.gameObject.AddComponent<AudioSource>();
		var helper = stamp.gameObject.AddComponent<StampHelper>();
		helper.stampSound = Clip("Stamp");
		helper.stamp = Ui("Stamp", stamp).gameObject;
		helper.stamp.AddComponent<Image>();
		helper.stamp.SetActive(false);
		// ShowStamp runs whenever StampFB becomes active, through SceneEvent's OnEnable.
		stamp.gameObject.AddComponent<SceneEvent>().shown.AddListener(helper.ShowStamp);
		// Because StampFB is inactive when the scene build ends, it gets no OnEnable at load.
		// shown, and so ShowStamp, fires only when the logic later activates it.
		stamp.gameObject.SetActive(false);
		logic.stampFB = stamp.gameObject;
	}
}
