// Unity's part: registers the scenes and assets, runs the frames and feeds the typed input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Game
{
	/// <summary>
	/// Wait turns seconds into whole frames of this length: Wait(0.5f) runs 0.5 / (1/60) = 30
	/// frames.
	/// </summary>
	public const float FrameTime = 1f / 60f;
	/// <summary>
	/// One AudioClip per name, so every Clip call with the same name returns the same object; Start
	/// empties it.
	/// </summary>
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>Resets the stand-in, registers scenes and assets in build order and loads MainMenu.</summary>
	public static void Start()
	{
		// Reset marks every old object and resource destroyed and zeroes time, input and the
		// random seed, so a second Start begins from the same empty state as the first.
		Host.Reset();
		clips.Clear();
		// Pointer events still queued from an earlier run would otherwise fire in the new run's
		// first frame.
		InputModule.pointer.Clear();
		// Each clip is registered under "Audio/" plus its name, using the same cached object that
		// Clip(name) returns.
		foreach (var name in new[] { "GameplayBGM", "LevelMusic_During", "LevelMusic_Pre", "Explosion1", "Explosion2", "Explosion3",
			"HostagePickup", "DeathScream", "Win Fanfare", "MainChar_Laugh3", "ExplosionFeedback_Wall" })
			Host.RegisterResource("Audio/" + name, Clip(name));
		// Scenes are registered in build order; LoadNow passes the list position to
		// OnLevelWasLoaded, so MainMenu is 0, LevelSelect 1, and RegisterLevels adds Level1 as 2
		// and Level2 as 3.
		Host.RegisterScene("MainMenu", BuildMainMenu);
		Host.RegisterScene("LevelSelect", BuildLevelSelect);
		RegisterLevels();
		// LoadScene builds MainMenu at once, before any frame runs.
		Host.LoadScene("MainMenu");
	}

	public static AudioClip Clip(string name)
	{
		if (!clips.TryGetValue(name, out var clip)) clips[name] = clip = new AudioClip(name);
		return clip;
	}

	public static void Wait(float seconds)
	{
		// The count is rounded: 0.02 s is 1.2 frames and runs 1, 0.005 s is 0.3 and runs none, and
		// a negative time runs none. The loop stops early once a quit is requested.
		for (int i = 0, n = Mathf.RoundToInt(seconds / FrameTime); i < n && !Host.QuitRequested; i++)
			Host.Frame(FrameTime);
	}

	public static void Command(string line)
	{
		// The line splits into at most two parts, the command word and the rest. A blank line
		// gives no parts and is ignored.
		var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return;
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
			// A "wait" whose number does not parse matches no case and reaches default, which
			// prints it as an unknown command.
			case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var s):
				Wait(s);
				break;
			case "axis":
				var a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				// The value is clamped, so "axis Horizontal 2" sets 1.
				if (a.Length == 2 && (a[0] == "Horizontal" || a[0] == "Vertical") && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
					Host.SetAxis(a[0], Mathf.Clamp(v, -1, 1));
				else Host.Print("unknown axis: " + arg);
				break;
			// Any other button name falls through to default as an unknown command.
			case "press" when arg == "Cancel" || arg == "Submit":
				Host.Press(arg);
				break;
			case "click":
				var button = FindButton(arg);
				if (button == null) { Host.Print("unknown button: " + arg); break; }
				// The click is queued rather than run now, so it lands inside the next frame
				// through InputModule.
				Deliver(() => Click(button));
				break;
			case "hover":
			case "leave":
				var target = Host.Find(arg);
				if (target == null) { Host.Print("unknown object: " + arg); break; }
				if (parts[0] == "hover") Deliver(() => Host.PointerEnter(target));
				else Deliver(() => Host.PointerExit(target));
				break;
			case "show":
				Show();
				break;
			default:
				Host.Print("unknown command: " + line.Trim());
				break;
		}
	}

	// Pointer input reaches the scene as Unity's input module hands it on: in the next frame, after
	// that frame's Starts.
	static void Deliver(Action pointerEvent)
	{
		// The queue is static, so whichever InputModule updates first runs the event.
		// Wait(FrameTime) rounds 1/60 ÷ 1/60 to exactly one frame.
		InputModule.pointer.Add(pointerEvent);
		Wait(FrameTime);
	}

	/// <summary>
	/// Only active objects that carry a Button count, in creation order. An earlier object with the
	/// same name but no Button does not hide the button.
	/// </summary>
	public static Button FindButton(string name)
		=> Host.Objects.Select(g => g.activeInHierarchy && g.name == name ? g.GetComponent<Button>() : null).FirstOrDefault(b => b != null);

	// A pointer click selects the button, then its onClick runs.
	public static void Click(Button button)
	{
		// A button that is not interactable is neither selected nor clicked.
		if (!button.interactable) return;
		// The button is selected before onClick runs, so handlers already see it as the current
		// selection.
		EventSystem.current?.SetSelectedGameObject(button.gameObject);
		button.onClick.Invoke();
	}

	public static void Show()
	{
		var selected = EventSystem.current?.currentSelectedGameObject;
		var camera = Camera.main;
		Host.Print(string.Format(CultureInfo.InvariantCulture, "scene {0}, selected {1}, time scale {2:0.00}, camera {3}",
			UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, selected ? selected.name : "none", Time.timeScale,
			camera ? string.Format(CultureInfo.InvariantCulture, "{0} size {1:0.00}", camera.transform.position, camera.orthographicSize) : "none"));
		foreach (var g in Host.Objects.Where(g => g.activeInHierarchy))
		{
			var sr = g.GetComponent<SpriteRenderer>();
			var text = g.GetComponent<Text>();
			var image = g.GetComponent<Image>();
			var scroll = g.GetComponent<ScrollRect>();
			// Objects with none of these components are left out of the listing.
			if (sr == null && text == null && image == null && scroll == null && g.GetComponent<Button>() == null) continue;
			var line = "  " + g.name + " " + g.transform.position;
			if (sr != null) line += " sprite " + (sr.sprite ? sr.sprite.name : "none") + (sr.flipX ? " flipped" : "") + (sr.enabled ? "" : " hidden");
			// A negative x in the world scale is reported separately from flipX.
			if (g.transform.lossyScale.x < 0) line += " facing left";
			if (text != null) line += " \"" + text.text + "\"";
			// The fill is printed only while below 1.
			if (image != null && image.fillAmount < 1) line += string.Format(CultureInfo.InvariantCulture, " fill {0:0.00}", image.fillAmount);
			if (scroll != null) line += string.Format(CultureInfo.InvariantCulture, " scroll {0:0.00}", scroll.verticalNormalizedPosition);
			Host.Print(line);
		}
	}

	// Scene-building helpers: what a scene file would hold.
	public static GameObject Obj(string name, Transform parent = null, string tag = null, int layer = 0)
	{
		var g = new GameObject(name) { layer = layer };
		if (tag != null) g.tag = tag;
		// With worldPositionStays false the local values are kept, so positions set afterwards are
		// relative to the parent.
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	public static RectTransform Ui(string name, Transform parent, float x = 0, float y = 0)
	{
		var rt = Obj(name, parent).AddComponent<RectTransform>();
		// The anchored position is relative to the parent: Ui("X", p, 0, 150) places X 150 units
		// above p's anchor.
		rt.anchoredPosition = new Vector2(x, y);
		return rt;
	}

	public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
	{
		var t = Ui(name, parent, x, y).gameObject.AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Button Btn(string name, Transform parent, float x, float y, UnityAction onClick)
	{
		var g = Ui(name, parent, x, y).gameObject;
		g.AddComponent<Image>();
		var b = g.AddComponent<Button>();
		// A null onClick is allowed for callers that add their listeners later.
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>Every scene's transition system, event system and main camera.</summary>
	public static EventSystem Common(float cameraSize = 5)
	{
		var sts = Obj("SceneTransitionSystem", null, "SceneTransitionSystem");
		sts.AddComponent<RectTransform>();
		sts.AddComponent<Canvas>();
		sts.AddComponent<CanvasScaler>();
		var system = sts.AddComponent<SceneTransitionSystem>();
		system.totalTransitionTime = 0.5f;
		system.transitionalCircle = Ui("TransitionCircle", sts.transform).gameObject.AddComponent<Image>();
		var events = Obj("EventSystem");
		events.AddComponent<InputModule>();
		// Camera.main finds this camera by its MainCamera tag. It sits at z = -10 with the
		// orthographic size given: the menus use 5 and the levels 8.
		var camera = Obj("Main Camera", null, "MainCamera");
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = cameraSize;
		// The EventSystem is returned so that each scene can hand it to its UI logic.
		return events.AddComponent<EventSystem>();
	}
}

/// <summary>Unity's input module: hands on the typed pointer events; Submit clicks the selected button.</summary>
public class InputModule : MonoBehaviour
{
	internal static readonly List<Action> pointer = new List<Action>();

	void Update()
	{
		// The queue is copied and cleared before running, so an event that queues another defers
		// it to the next update instead of running it in this loop.
		var events = pointer.ToList();
		pointer.Clear();
		foreach (var e in events) e();
		var selected = EventSystem.current?.currentSelectedGameObject;
		// Submit on a selected button goes through Game.Click, the same path as a pointer click,
		// which includes the interactable check.
		if (Input.GetButtonDown("Submit") && selected && selected.GetComponent<Button>() != null)
			Game.Click(selected.GetComponent<Button>());
	}
}

/// <summary>What a scene's EventTrigger or an animation event does: calls on pointer enter or when shown.</summary>
public class SceneEvent : MonoBehaviour, IPointerEnterHandler
{
	public UnityEvent pointerEnter = new UnityEvent();
	public UnityEvent shown = new UnityEvent();
	/// <summary>
	/// shown fires on every OnEnable, so it fires each time the object becomes active, not only the
	/// first time.
	/// </summary>
	void OnEnable() => shown.Invoke();
	public void OnPointerEnter(PointerEventData eventData) => pointerEnter.Invoke();
}
