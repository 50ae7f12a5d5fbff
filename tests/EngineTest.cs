using UnityEngine;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest
{
	protected EngineTest() { Host.Reset(); }

	protected static void Frames(int count, float dt = 1f / 60f)
	{
		for (int i = 0; i < count; i++) Host.Frame(dt);
	}
}

/// <summary>Runs the example as a user does: Game.Start, then typed commands.</summary>
public abstract class GameTest : EngineTest
{
	protected GameTest() { Game.Start(); }

	protected static void Run(params string[] commands)
	{
		foreach (var c in commands) Game.Command(c);
	}

	protected static GameObject Obj(string name) => Host.Find(name);
	protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	protected static string Selected
	{
		get
		{
			var s = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
			return s ? s.name : null;
		}
	}
	protected static Vector2 Anchored(string name) => ((RectTransform)Obj(name).transform).anchoredPosition;
}
