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
