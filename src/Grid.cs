/*
 * Divides a gridWorldSize rectangle centred on this object into square nodes of side 2 ×
 * nodeRadius. Each node is marked unwalkable when a circle of nodeRadius at its centre overlaps
 * unwalkableMask. Pathfinding reads nodes through NodeFromWorldPoint and GetNeighbours and stores
 * its result in path. Start must run before any lookup, because it computes the sizes and fills
 * the array.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : Singleton<Grid>
{

	public LayerMask unwalkableMask;
	public Vector2 gridWorldSize;
	public float nodeRadius;
	public Node[,] grid;


	float nodeDiameter;
	int gridSizeX, gridSizeY;

	public List<Node> path;

	void Start()
	{
		nodeDiameter = nodeRadius * 2;
		// For example, a width of 20 with a radius of 0.5 gives 20 columns; a width that does not
		// divide evenly is rounded.
		gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
		gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);
		CreateGrid();
	}

	public void CreateGrid()
	{
		grid = new Node[gridSizeX, gridSizeY];
		Vector2 bottomLeft = (Vector2)transform.position - Vector2.right * gridWorldSize.x / 2 - Vector2.up * gridWorldSize.y / 2;

		for (int x = 0; x < gridSizeX; x++)
		{
			for (int y = 0; y < gridSizeY; y++)
			{
				Vector2 worldPoint = bottomLeft + Vector2.right * (x * nodeDiameter + nodeRadius) + Vector2.up * (y * nodeDiameter + nodeRadius);
				bool walkable = !(Physics2D.OverlapCircle(worldPoint, nodeRadius, unwalkableMask));
				grid[x, y] = new Node(walkable, worldPoint, x, y);
			}
		}
	}

	public List<Node> GetNeighbours(Node node)
	{
		List<Node> neighbours = new List<Node>();

		// Yields up to eight neighbours, diagonals included, and fewer at the grid edges.
		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				if (x == 0 && y == 0)
					continue;

				int checkX = node.gridX + x;
				int checkY = node.gridY + y;

				if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
				{
					neighbours.Add(grid[checkX, checkY]);
				}
			}
		}

		return neighbours;
	}


	public Node NodeFromWorldPoint(Vector2 worldPosition)
	{
		// Points outside the rectangle clamp to the edge nodes. With a width of 20 and 20 columns,
		// x = 5 gives 0.75, and RoundToInt(19 × 0.75) gives column 14.
		float percentX = (worldPosition.x + gridWorldSize.x / 2) / gridWorldSize.x;
		float percentY = (worldPosition.y + gridWorldSize.y / 2) / gridWorldSize.y;
		percentX = Mathf.Clamp01(percentX);
		percentY = Mathf.Clamp01(percentY);

		int x = Mathf.RoundToInt((gridSizeX - 1) * percentX);
		int y = Mathf.RoundToInt((gridSizeY - 1) * percentY);

		return grid[x, y];
	}

	void OnDrawGizmos()
	{
	}
}
