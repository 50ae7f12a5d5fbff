/*
 * Runs A* over the Grid on the same object and stores the node list in grid.path, which GetPath
 * returns. FindPath first moves an unwalkable target to a nearby walkable node. It then expands
 * the open node with the lowest fCost, breaking ties by hCost, until it reaches the target, and
 * RetracePath follows parent links back to the start. If the open set empties first, path becomes
 * an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding : Singleton<Pathfinding>
{

	public Transform seeker, target;

	Grid grid;

	void Awake()
	{
		grid = GetComponent<Grid>();
	}

	void Update()
	{
	}

	public void FindPath(Vector2 startPos, Vector2 targetPos)
	{
		Node startNode = grid.NodeFromWorldPoint(startPos);
		Node targetNode = grid.NodeFromWorldPoint(targetPos);
		
		int checkSize = 1;
		int amountChecked = 0;
		// Searches rings of growing size for at most five passes. Break leaves only the y loop, so
		// a later column in the same ring can still replace the choice. If none is walkable, the
		// target stays unreachable and the path ends up empty.
		while(!targetNode.walkable)
		{
			for(int x=-checkSize;x<=checkSize;x++)
			{
				for(int y=-checkSize;y<=checkSize;y++)
				{
					int checkX = targetNode.gridX + x;
					int checkY = targetNode.gridY + y;
					if(!(x==0 && y == 0) && checkX >= 0 && checkX < grid.grid.GetLength(0) && checkY >= 0 && checkY < grid.grid.GetLength(1))
					{
						if(grid.grid[checkX, checkY].walkable)
						{
							targetNode = grid.grid[checkX, checkY];
							break;
						}
					}
				}
			}
			checkSize ++;
			amountChecked ++;
			if(amountChecked > 4)
			{
				break;
			}
		}

		List<Node> openSet = new List<Node>();
		HashSet<Node> closedSet = new HashSet<Node>();
		openSet.Add(startNode);

		while(openSet.Count > 0)
		{
			// Linear scan of the open list for the best node.
			Node node = openSet[0];
			for (int i = 1; i < openSet.Count; i ++) {
				if (openSet[i].fCost < node.fCost || openSet[i].fCost == node.fCost && openSet[i].hCost < node.hCost) {
					node = openSet[i];
				}
			}

			openSet.Remove(node);
			closedSet.Add(node);

			if (node == targetNode) {
				RetracePath(startNode,targetNode);
				return;
			}

			foreach (Node neighbour in grid.GetNeighbours(node))
			{
				if(!neighbour.walkable || closedSet.Contains(neighbour))
				{
					continue;
				}

				int newCostToNeighbour = node.gCost + GetDistance(node, neighbour) + (neighbour.characters.Count * 1000);
				// A neighbour is updated when this route is cheaper or the neighbour is newly
				// discovered.
				if (newCostToNeighbour < neighbour.gCost || !openSet.Contains(neighbour))
				{
					neighbour.gCost = newCostToNeighbour;
					neighbour.hCost = GetDistance(neighbour, targetNode);
					neighbour.parent = node;

					if (!openSet.Contains(neighbour))
						openSet.Add(neighbour);
				}
			}
		}

		grid.path = new List<Node>();
	}

	void RetracePath(Node startNode, Node endNode) {
		List<Node> path = new List<Node>();
		Node currentNode = endNode;
		
		while (currentNode != startNode) {
			path.Add(currentNode);
			currentNode = currentNode.parent;
		}
		path.Add(currentNode);
		path.Reverse();

		grid.path = path;
		
	}

	public List<Node> GetPath()
	{
		return(grid.path);
	}

	/// <summary>
	/// Straight steps cost 10 and diagonal steps 14. For example, dx 5 and dy 2 give 14 × 2 + 10 ×
	/// 3 = 58.
	/// </summary>
	int GetDistance(Node nodeA, Node nodeB) {
		int dstX = Mathf.Abs(nodeA.gridX - nodeB.gridX);
		int dstY = Mathf.Abs(nodeA.gridY - nodeB.gridY);
		
		if (dstX > dstY)
			return 14 * dstY + 10 * (dstX - dstY);
		return 14 * dstX + 10 * (dstY - dstX);
	}
}
