/*
 * End-to-end tests drive the running game through scripted Run commands (wait, click, hover,
 * leave, axis) and then check the scene name, UI anchored positions, the selected element, which
 * objects exist and the host's printed log. Tests begin on the main menu, and the level-select
 * tests first walk into that scene in their constructor. Together they cover the wipe transition
 * between scenes, sliding panels and focus handoff on the main menu, keyboard and pointer
 * navigation of the level list, and how the transition system handles overlapping calls and a
 * reload request.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : GameTest
{
	[Fact]
	public void PlayOpensTheLevelSelectThroughTheWipe()
	{
		// At 0.25 s after the click the circle is part-filled while the old scene still shows. By
		// 0.55 s the scene has switched under a mostly filled circle, and by 1.15 s the circle has
		// emptied, so the load happens while the screen is covered.
		Run("wait 1", "click Play", "wait 0.25");
		var circle = Obj("TransitionCircle").GetComponent<Image>();
		Assert.InRange(circle.fillAmount, 0.3f, 0.7f);
		Assert.Equal("MainMenu", Scene);
		Run("wait 0.3");
		Assert.Equal("LevelSelect", Scene);
		Assert.True(circle.fillAmount > 0.5f);
		Run("wait 0.6");
		Assert.True(circle.fillAmount <= 0.01f);
	}

	[Fact]
	public void QuitConfirmNoSlidesBackAndYesQuits()
	{
		Run("wait 0.5", "click Quit", "wait 1");
		// Opening the confirm slides it to the origin and pushes the title down by 1200, with
		// focus moved to QuitNo. Backing out reverses both slides and hands focus back to Quit.
		Assert.Equal(Vector2.zero, Anchored("QuitConfirm"));
		Assert.Equal(new Vector2(0, -1200), Anchored("MainTitle"));
		Assert.Equal("QuitNo", Selected);
		Run("click QuitNo", "wait 1");
		Assert.Equal(new Vector2(0, -1200), Anchored("QuitConfirm"));
		Assert.Equal(Vector2.zero, Anchored("MainTitle"));
		Assert.Equal("Quit", Selected);
		Assert.False(Host.QuitRequested);
		Run("click Quit", "wait 1", "click QuitYes");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PointerInputAsTheFirstCommandsWaitsForTheScenesStart()
	{
		// There is no initial wait, so pointer commands issued before the scene has started must
		// still land. Any failure would show up as an [error] line in the log.
		Run("hover Quit", "click Quit", "wait 1");
		Assert.Equal(Vector2.zero, Anchored("QuitConfirm"));
		Assert.Equal("QuitNo", Selected);
		Assert.DoesNotContain(Host.Printed, l => l.StartsWith("[error]"));
	}

	[Fact]
	public void CreditsOpenAndBackSlidesBack()
	{
		Run("wait 0.5", "click Credits", "wait 1");
		Assert.Equal(Vector2.zero, Anchored("Credits"));
		Assert.Equal("CreditsBack", Selected);
		Run("click CreditsBack", "wait 1");
		Assert.Equal(new Vector2(0, -1200), Anchored("Credits"));
		Assert.Equal(Vector2.zero, Anchored("MainTitle"));
		Assert.Equal("Credits", Selected);
	}

	[Fact]
	public void HoveringPlayAndQuitMovesTheBombAndSwapsTheFace()
	{
		Run("wait 0.2", "hover Play");
		Assert.Equal(Anchored("Play"), Anchored("BombImage"));
		Assert.NotNull(Obj("FaceYes"));
		Assert.Null(Obj("FaceDefault"));
		Assert.Equal("Play", Selected);
		Run("leave Play", "hover Quit");
		Assert.Equal(Anchored("Quit"), Anchored("BombImage"));
		Assert.NotNull(Obj("FaceNo"));
		Assert.Null(Obj("FaceYes"));
		Run("leave Quit");
		Assert.NotNull(Obj("FaceDefault"));
		Assert.Null(Obj("FaceNo"));
	}

	[Fact]
	public void HorizontalKeyFocusesPlayOnlyWhenNothingIsFocused()
	{
		Run("wait 0.2", "axis Horizontal -1", "wait 0.1");
		Assert.Equal("Play", Selected);
		Assert.NotNull(Obj("FaceYes"));
		// The axis is released first. With QuitNo already focused, holding Horizontal must not
		// move focus back to Play.
		Run("axis Horizontal 0", "click Quit", "wait 1", "axis Horizontal 1", "wait 0.1");
		Assert.Equal("QuitNo", Selected);
	}

	[Fact]
	public void MenuMusicStartsAndTheWindowPausesWhenUnfocused()
	{
		Run("wait 0.1");
		Assert.Contains(Host.Printed, l => l.StartsWith("[sound] GameplayBGM"));
		Assert.False(Application.runInBackground);
	}
}

public class LevelSelectTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts on the level select with the
	/// wipe finished.
	/// </summary>
	public LevelSelectTests() { Run("wait 0.6", "click Play", "wait 1.2"); }

	[Fact]
	public void KeysStepClampAndScrollTheList()
	{
		var scroll = Obj("LevelList").GetComponent<ScrollRect>();
		Assert.Equal("Stage1", Selected);
		// One step down selects Stage2 and scrolls the list to its bottom (0), and stepping back
		// up returns it to the top (1). Horizontal input then moves focus between the list and the
		// Main button.
		Run("axis Vertical -1", "wait 0.5");
		Assert.Equal("Stage2", Selected);
		Assert.Equal(0f, scroll.verticalNormalizedPosition, 3);
		Run("axis Vertical 1", "wait 0.5");
		Assert.Equal("Stage1", Selected);
		Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
		Run("axis Vertical 0", "axis Horizontal 1", "wait 0.1");
		Assert.Equal("Main", Selected);
		Run("axis Horizontal -1", "wait 0.1");
		Assert.Equal("Stage1", Selected);
	}

	[Fact]
	public void PointerOverTheListStopsKeyboardStepping()
	{
		// While the pointer is over the list, the held Vertical axis is ignored. Once the pointer
		// leaves, the same held input steps the selection.
		Run("hover LevelList", "axis Vertical -1", "wait 0.5");
		Assert.Equal("Stage1", Selected);
		Run("leave LevelList", "wait 0.2");
		Assert.Equal("Stage2", Selected);
	}

	[Fact]
	public void ChoosingALevelFillsItsInformation()
	{
		Run("click Stage2", "wait 1");
		// Single also checks that exactly one level carries stage 2.
		var level = Game.ReadLevels().Single(l => l.level_Stage == "2");
		Assert.Equal(level.level_Name, Obj("LevelTitle").GetComponent<Text>().text);
		Assert.Equal(level.level_Difficulty, Obj("LevelDifficulty").GetComponent<Text>().text);
		Assert.Equal("2", Obj("LevelNumber").GetComponent<Text>().text);
		Assert.Equal(level.level_Description, Obj("LevelDescription").GetComponent<Text>().text);
		Assert.Equal(Vector2.zero, Anchored("InfoPanel"));
		Run("axis Horizontal 1", "wait 0.1");
		Assert.Equal("Play", Selected);
	}

	[Fact]
	public void PlayWaitsForALevelAndMainGoesBack()
	{
		// With no level chosen, Play leaves the scene unchanged for two seconds and no stamp
		// appears.
		Run("click Play", "wait 2");
		Assert.Equal("LevelSelect", Scene);
		Assert.Null(Obj("StampFB"));
		Run("click Main", "wait 0.6");
		Assert.Equal("MainMenu", Scene);
	}
}

public class SceneTransitionTests : GameTest
{
	[Fact]
	public void CallsDuringAWipeAreDroppedAndNullReloads()
	{
		Run("wait 0.6");
		var system = Object.FindObjectOfType<SceneTransitionSystem>();
		// The second call arrives while the first wipe is running and is dropped, so the scene
		// ends on LevelSelect. The system also survives the load as a single instance.
		system.StartTransition(false, "LevelSelect");
		system.StartTransition(false, "MainMenu");
		Run("wait 1.2");
		Assert.Equal("LevelSelect", Scene);
		Assert.Single(Object.FindObjectsOfType(typeof(SceneTransitionSystem)));
		// A target of "null" reloads the current scene, so LevelSelect is logged twice: once for
		// the first load and once for the reload.
		system.StartTransition(false, "null");
		Run("wait 0.6");
		Assert.Equal("LevelSelect", Scene);
		Assert.Equal(2, Host.Printed.Count(l => l == "[scene] LevelSelect"));
	}
}
