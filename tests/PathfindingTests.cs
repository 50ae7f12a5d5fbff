/*
 * Unit tests build a small world of wall colliders and an object carrying Grid and Pathfinding,
 * call FindPath and then check the node list returned by GetPath. They cover routing around a
 * wall, replacing an unwalkable target with a walkable cell, avoiding cells whose characters list
 * is non-empty, and returning an empty path when the target is walled in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PathfindingTests : EngineTest
{
	const int WallLayer = 8;

	// A 9 by 9 grid of unit cells centred on the origin, over the given wall cells.
	static (Grid, Pathfinding) Area(params (int x, int y)[] walls)
	{
		foreach (var (x, y) in walls)
		{
			// Walls sit on layer 8, so the grid's mask 1 << 8 (256) marks their cells unwalkable.
			var wall = new GameObject("wall") { layer = WallLayer };
			wall.transform.position = new Vector3(x, y);
			wall.AddComponent<BoxCollider2D>();
		}
		var obj = new GameObject("grid");
		var grid = obj.AddComponent<Grid>();
		// A 9 by 9 world with node radius 0.5 gives cells of size 1, centred on integer
		// coordinates from -4 to 4.
		grid.gridWorldSize = new Vector2(9, 9);
		grid.nodeRadius = 0.5f;
		grid.unwalkableMask = 1 << WallLayer;
		var pathfinding = obj.AddComponent<Pathfinding>();
		// One frame of 1/60 s is advanced before the grid is queried.
		Host.Frame(1f / 60f);
		return (grid, pathfinding);
	}

	static Vector2 At(Node node) => node.worldPosition;

	[Fact]
	public void PathGoesAroundAWall()
	{
		// Range(-4, 7) yields y from -4 to 2, which leaves only rows 3 and 4 open at x = 0. The
		// path must therefore climb to y >= 3.
		var (grid, pathfinding) = Area(Enumerable.Range(-4, 7).Select(y => (0, y)).ToArray());
		pathfinding.FindPath(new Vector2(-3, -3), new Vector2(3, -3));
		var path = pathfinding.GetPath();

		Assert.Equal(new Vector2(-3, -3), At(path.First()));
		Assert.Equal(new Vector2(3, -3), At(path.Last()));
		Assert.All(path, n => Assert.True(n.walkable));
		Assert.Contains(path, n => n.worldPosition.y >= 3);
		// Each pair of consecutive nodes must be grid neighbours, diagonals included.
		for (int i = 1; i < path.Count; i++)
			Assert.True(Mathf.Abs(path[i].gridX - path[i - 1].gridX) <= 1 && Mathf.Abs(path[i].gridY - path[i - 1].gridY) <= 1);
	}

	[Fact]
	public void UnwalkableTargetMovesToAWalkableCell()
	{
		var (grid, pathfinding) = Area((2, 0));
		Assert.False(grid.NodeFromWorldPoint(new Vector2(2, 0)).walkable);
		pathfinding.FindPath(new Vector2(-3, 0), new Vector2(2, 0));
		var end = pathfinding.GetPath().Last();
		Assert.True(end.walkable);
		Assert.NotEqual(new Vector2(2, 0), At(end));
	}

	[Fact]
	public void OccupiedCellIsAvoided()
	{
		var (grid, pathfinding) = Area();
		grid.NodeFromWorldPoint(Vector2.zero).characters.Add(new GameObject("hostage"));
		pathfinding.FindPath(new Vector2(-3, 0), new Vector2(3, 0));
		var path = pathfinding.GetPath();
		Assert.Equal(new Vector2(3, 0), At(path.Last()));
		Assert.DoesNotContain(path, n => At(n) == Vector2.zero);

		// The cheapest way round the hostage takes five straight steps and one diagonal.
		grid.NodeFromWorldPoint(new Vector2(1, 2)).characters.Add(new GameObject("hostage"));
		pathfinding.FindPath(new Vector2(4, 3), new Vector2(-2, 2));
		path = pathfinding.GetPath();
		Assert.Equal(7, path.Count);
		Assert.DoesNotContain(path, n => At(n) == new Vector2(1, 2));
		// Zip pairs each node with the next one, and exactly one of the six steps may change both
		// coordinates.
		Assert.Single(path.Zip(path.Skip(1)), s => s.First.gridX != s.Second.gridX && s.First.gridY != s.Second.gridY);
	}

	[Fact]
	public void UnreachableTargetGivesAnEmptyPath()
	{
		// x and y each run from 2 to 4, skipping (3, 3). This puts eight walls around a walkable
		// centre cell that no path can enter.
		var ring = from x in Enumerable.Range(2, 3) from y in Enumerable.Range(2, 3) where x != 3 || y != 3 select (x, y);
		var (grid, pathfinding) = Area(ring.ToArray());
		Assert.True(grid.NodeFromWorldPoint(new Vector2(3, 3)).walkable);
		pathfinding.FindPath(new Vector2(-3, -3), new Vector2(3, 3));
		Assert.Empty(pathfinding.GetPath());
	}
}
