/*
 * Shapes a wall tile from its eight neighbours: Start sets the child sprite's draw order from
 * height, then schedules a neighbour scan 0.05 seconds later. The scan probes each adjacent grid
 * point on the wall layer, counts only walls not flagged destroyed, removes isolated or thin
 * tiles, and turns edge tiles into slopes by swapping sprite, collider and flip. Destroy flags the
 * tile before removal, so a scan still hitting its collider ignores it.
 */
using UnityEngine;

public class WallController : MonoBehaviour {
	public PolygonCollider2D polygon;
	public bool destroyed;

	public Sprite upSlopeSprite;
	public Sprite downSlopeSprite;

    public bool indestructible;
    public float health = 1;

	void Start () {
		// With sortingAmount 100, y = 2 gives order -200 and y = -1 gives 100, so lower tiles draw
		// over higher ones.
		transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = (int)(-transform.position.y * GameManager.sortingAmount);

		CheckWalls();
	}

	private GameObject CheckSideForWall(Vector2 vec)
	{
		GameObject wall = null;

		Collider2D found = Physics2D.OverlapPoint((Vector2)transform.position + vec, ResourceManager._.wallMask);

		if(found != null)
		if(found.GetComponent<WallController>() && found.GetComponent<WallController>().destroyed == false || (found.transform.parent && found.transform.parent.GetComponent<WallController>() && found.transform.parent.GetComponent<WallController>().destroyed == false))
		{
			wall = found.gameObject;
		}

		return wall;
	}

	public void Destroy()
    {
        destroyed = true;
		AudioManager.PlayOneShotEnvironmental("ExplosionFeedback_Wall", transform.position, 1, Random.Range(0.9f, 1.4f), 30);
		Destroy(gameObject);
	}


	public void CheckWalls()
	{
		StopAllCoroutines();
		Invoke("ActualCheckWalls", 0.05f);
	}

	public void SetFlip(bool flipX, bool flipY, bool oppSr = false)
	{
		Vector3 newScale = polygon.transform.localScale;

		SpriteRenderer sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
		sr.flipX = flipX;
		// oppSr reverses only the sprite flip; the collider's x scale still follows flipX.
		if(oppSr) sr.flipX = !(sr.flipX);

		// After this inversion, passing true keeps the y scale positive and passing false makes it
		// negative.
		flipY = !flipY;

		if(flipX)
		{
			newScale.x = Mathf.Abs(newScale.x) * -1;
		}
		else
		{
			newScale.x = Mathf.Abs(newScale.x);
		}

		if(flipY)
		{
			newScale.y = Mathf.Abs(newScale.y) * -1;
		}
		else
		{
			newScale.y = Mathf.Abs(newScale.y);
		}

		polygon.transform.localScale = newScale;
	}


	public void ActualCheckWalls()
	{
		GameObject leftTop = CheckSideForWall(new Vector2(-1, 1));
		GameObject rightTop = CheckSideForWall(new Vector2(1, 1));
		GameObject leftDown = CheckSideForWall(new Vector2(-1, -1));
		GameObject rightDown = CheckSideForWall(new Vector2(1, -1));
		GameObject left = CheckSideForWall(new Vector2(-1, 0));
		GameObject right = CheckSideForWall(new Vector2(1, 0));
		GameObject up = CheckSideForWall(new Vector2(0, 1));
		GameObject down = CheckSideForWall(new Vector2(0, -1));

		SpriteRenderer sr = transform.GetChild(0).GetComponent<SpriteRenderer>();

		// With no edge neighbours, any diagonal wall keeps the tile; otherwise it is removed.
		if(!left && !right && !up && !down)
		{
			if(leftTop || rightTop || leftDown || rightDown)
			{
				return;
			}
			Destroy(gameObject);
			return;
		}
		
		if(!left && !right)
		{
			// This branch does not return, so the slope logic below still runs on a tile queued
			// for removal.
			if(!up || !down)
			{
				Destroy(gameObject);
			}
		}

		// The polygon collider replaces the box: open above uses the up-slope sprite, otherwise
		// open below uses the down-slope one.
		if((!left || !right))
		{
			if(!up)
			{
				polygon.GetComponent<PolygonCollider2D>().enabled = true;
				GetComponent<BoxCollider2D>().enabled = false;

				sr.sprite = upSlopeSprite;

				// A top-left wall leaves x unflipped; a top-right wall or an open left side flips
				// x.
				if(leftTop)
				{
					SetFlip(false, true);
				}
				else if(rightTop)
				{
					SetFlip(true, true);
				}
				else if(!left)
				{
					SetFlip(true, true);
				}
			}
			else if(!down)
			{
				polygon.GetComponent<PolygonCollider2D>().enabled = true;
				GetComponent<BoxCollider2D>().enabled = false;

				sr.sprite = downSlopeSprite;

				if(leftDown)
				{
					SetFlip(false, false, true);
				}
				else if(rightDown)
				{
					SetFlip(true, false, true);
				}
				else if(!right)
				{
					SetFlip(false, false, true);
				}
			}
		}
	}
}
