// Stands in for Unity's engine: Time, Input, Application, scenes, Resources, Debug, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1;
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
		public static Vector3 mousePosition;
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
		/// <summary>
		/// Returns the same value as GetAxis; in Unity GetAxis is smoothed for keyboard input and
		/// GetAxisRaw is not.
		/// </summary>
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		/// <summary>
		/// Mouse buttons always read false and no touches exist here, whatever the device does;
		/// Unity reports the actual input.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
	}

	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool runInBackground = true;

		/// <summary>
		/// Prints and raises a flag instead of closing anything; Unity's Quit ends a built player.
		/// </summary>
		public static void Quit()
		{
			Host.Print("[quit]");
			Host.QuitRequested = true;
		}

		public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
		public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(Engine.scenes[index].name);
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
			=> Engine.resources.TryGetValue(path, out var list) ? list.OfType<T>().FirstOrDefault() : null;

		public static T[] LoadAll<T>(string path) where T : Object
			=> Engine.resources.Where(r => r.Key == path || r.Key.StartsWith(path + "/"))
				.SelectMany(r => r.Value).OfType<T>().ToArray();
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Print("[log] " + message);
		public static void LogError(object message) => Host.Print("[error] " + message);
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
			=> new Scene { name = Engine.activeScene, buildIndex = Engine.scenes.FindIndex(s => s.name == Engine.activeScene) };

		// Takes effect at the end of the frame, as in Unity.
		public static void LoadScene(string sceneName)
		{
			if (Engine.scenes.Any(s => s.name == sceneName)) Engine.pendingScene = sceneName;
			else Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (var l in listeners.ToList()) l(); }
	}
}
