/*
 * Holds one grid cell's walkability, centre and indices, plus the g and h costs and parent link
 * that Pathfinding writes during A*.
 */
using System.Collections.Generic;
using UnityEngine;

public class Node
{
	public bool walkable;
	public Vector3 worldPosition;
	public int gridX;
	public int gridY;

	public int gCost;
	public int hCost;

	public Node parent;

	/// <summary>
	/// Each object listed here adds 1000 to the cost of entering this cell during a search.
	/// </summary>
	public List<GameObject> characters;

	public Node(bool _walkable, Vector3 _worldPos, int _gridX, int _gridY)
	{
		characters = new List<GameObject>();

		walkable = _walkable;
		worldPosition = _worldPos;
		gridX = _gridX;
		gridY = _gridY;

	}

	public int fCost
	{
		get
		{
			return gCost + hCost;
		}
	}
}
