/*
 * A turret whose emitter sways on an ellipse around the body and fires a continuous beam outward,
 * along the line from the body through the emitter, until the beam meets a wall. Each Update
 * raycasts against the wall mask and grows the drawn beam toward a far hit at 30 units per second
 * instead of jumping to it. It then wears down destructible walls near the beam end and asks
 * nearby walls to re-check once one is destroyed. Finally it circle-casts along the beam to kill
 * the player or other turrets. Die adds an explosion and a camera shake, while OnDestroy plays the
 * sound and death effect however the object is removed.
 */
using UnityEngine;

public class BotTurret : MonoBehaviour {

	GameObject laserEndObj;
	public bool destroysWalls;

	public float initialAngle;

	public GameObject sparksPrefab;
	public GameObject projectilePrefab;
	float sinCounter;
	public GameObject shooterEnd;
	public bool seenPlayer;

	float rotWidth = 0.8f;
	float rotHeight = 0.2f;
	float lastShootTime;

	float shootTime = 0.1f;
	public float rotateSpeed = 0.8f;

	public LineRenderer line;
	float prevShooterEndDist;

	Vector2 actualEnd;
	InGameUI myUIscript;

	void Start()
	{
		laserEndObj = Instantiate(ResourceManager._.laserEndPrefab, transform.position, Quaternion.Euler(-90, 0, 0));
		laserEndObj.transform.parent = transform;
		actualEnd = shooterEnd.transform.position;
		// The phase is seeded from position plus initialAngle, so turrets placed in different
		// spots sway out of step with each other.
		sinCounter = transform.position.x + transform.position.y + initialAngle;
		myUIscript = GameObject.FindWithTag("HUD").GetComponent<InGameUI>();
	}

	void Die()
	{
		Instantiate(ResourceManager._.explosionParticlePrefab, transform.position, Quaternion.identity);
		myUIscript.Camera_Shake(0.1f, 1f);
		Destroy(gameObject);
	}

	void Update()
	{
		// Turns the emitter sprite to face outward from the body, using the angle of its local
		// offset minus 90 degrees.
		shooterEnd.transform.rotation = Quaternion.Euler(0f, 0f, Helpers.GetAngleFromVecDegree(shooterEnd.transform.localPosition) - 90);
		// The ray starts at the emitter and points from the body toward the emitter, so the beam
		// always extends radially.
		RaycastHit2D hit = Physics2D.Raycast(shooterEnd.transform.position, shooterEnd.transform.position - transform.position, Mathf.Infinity, ResourceManager._.wallMask);
		if(hit)
		{
			actualEnd = hit.point;
			// Only a hit farther than last frame's beam length is animated. A nearer hit is used
			// as it is, so the beam shortens instantly.
			if((actualEnd - (Vector2)transform.position).sqrMagnitude > prevShooterEndDist * prevShooterEndDist)
			{
				float dist = (actualEnd - (Vector2)transform.position).magnitude - prevShooterEndDist;
				float nextDist = 0;
				// A gap over 0.8 grows by 30 × deltaTime and is capped at the hit, with the end
				// effect hidden meanwhile. For example, with a previous length of 5, a hit at 12
				// and a deltaTime of 0.02, the next length is 5.6.
				if(dist > 0.8f)
				{
					float actualEndDist = (actualEnd - (Vector2)transform.position).magnitude;
					nextDist = prevShooterEndDist + 30 * Time.deltaTime;
					if(nextDist >= actualEndDist)
					{
						nextDist = actualEndDist;
					}
					laserEndObj.SetActive(false);
				}
				else
				{
					laserEndObj.SetActive(true);
					laserEndObj.transform.position = actualEnd;
					nextDist = (actualEnd - (Vector2)transform.position).magnitude;
				}
				// Rebuilds the drawn end along the hit direction at the chosen length.
				actualEnd = (Vector2)transform.position + (hit.point - (Vector2)transform.position).normalized * nextDist;
			}
			line.SetVertexCount(2);
			line.SetPosition(0, shooterEnd.transform.position);
			line.SetPosition(1, actualEnd);
		}
		
		// Walls only take damage once the beam end is within 1 unit of the hit point.
		if(hit.collider && (actualEnd - hit.point).sqrMagnitude < 1 && destroysWalls)
		{
			WallController wc = hit.collider.gameObject.GetComponent<WallController>();
			if(!wc)
			{
				 // The collider can sit on a child of the wall, so the parent is checked next.
				 wc = hit.transform.parent.GetComponent<WallController>();
			}
			if(!(wc.indestructible))
			{
				// Walls lose 14 health per second while the beam touches them.
				wc.health -= 14 * Time.deltaTime;
				if(wc.health < 0)
				{
					Destroy(Instantiate(ResourceManager._.wallParticlePrefab, hit.point, Quaternion.identity), 2);
					Destroy(wc.gameObject);
					
					// Walls within one unit of the destroyed one re-run CheckWalls, skipping any
					// flagged destroyed. Destroy is deferred to the end of the frame, so wc's
					// transform is still readable here.
					Collider2D[] cols = Physics2D.OverlapCircleAll(wc.transform.position, 1, ResourceManager._.wallMask);
					foreach(Collider2D col in cols)
					{
						WallController otherWall = col.GetComponent<WallController>();
						if(!otherWall)
						{
							otherWall = col.transform.parent.GetComponent<WallController>();
						}
						if(!otherWall.destroyed)
						{
							otherWall.CheckWalls();
						}
					}
				}
			}
		}

		sinCounter += Time.deltaTime * rotateSpeed;
		// The emitter eases toward a point on an ellipse 0.8 wide and 0.2 tall in local space; the
		// factor of deltaTime × 5 smooths out any jumps.
		shooterEnd.transform.localPosition = Vector2.Lerp(shooterEnd.transform.localPosition, new Vector2(Mathf.Cos(sinCounter) * rotWidth, Mathf.Sin(sinCounter) * rotHeight), Time.deltaTime * 5);

		Vector2 rayOrigin = shooterEnd.transform.position;
		float circleCastRadius = 0.5f;
		Vector2 direction = actualEnd - (Vector2)shooterEnd.transform.position;
		float castDist = (actualEnd - (Vector2)shooterEnd.transform.position).magnitude;
		// The cast has no layer mask, so any collider along the beam within 0.5 units is reported.
		RaycastHit2D[] circlecasts = Physics2D.CircleCastAll(rayOrigin, circleCastRadius, direction, castDist);

		foreach(RaycastHit2D circleCast in circlecasts)
		{
			if(circleCast && circleCast.collider.gameObject.GetComponent<PlayerController>() != null)
			{
				// Kills the player held by GameManager, not the collider that was hit.
				Singleton<GameManager>._.playerObj.GetComponent<PlayerController>().Die();
			}
			if(circleCast && circleCast.collider.gameObject.GetComponent<BotTurret>() != null && circleCast.collider.gameObject != gameObject)
			{
				// A turret never kills itself or the turret it is parented to.
				if(transform.parent == null || circleCast.collider.gameObject != transform.parent.gameObject)
					circleCast.collider.GetComponent<BotTurret>().Die();
			}
			
		}

		// Saved for next frame's comparison in the growth check.
		prevShooterEndDist = (actualEnd - (Vector2)transform.position).magnitude;
		// When the emitter is above the centre, it draws behind the body; when below, it draws in
		// front, which gives the orbit a sense of depth.
		if(shooterEnd.transform.localPosition.y > 0)
		{
			shooterEnd.GetComponent<SpriteRenderer>().sortingOrder = -10;
		}
		else
		{
			shooterEnd.GetComponent<SpriteRenderer>().sortingOrder = 10;
		}

	}

	void OnDestroy()
	{
		// OnDestroy runs on every destruction, not only through Die.
		AudioManager.PlayOneShotEnvironmental("Explosion1", transform.position, 1.5f, 1f, 100f);
		Destroy(Instantiate(ResourceManager._.turretDeathPrefab, transform.position, Quaternion.Euler(-90, 0, 0)), 3);
	}
}
