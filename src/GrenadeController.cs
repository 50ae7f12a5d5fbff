/*
 * A grenade counts up to explodeTime while its sprite tints from white to red, then explodes.
 * Touching a wall trigger sets it off early, and standing in water removes it with a splash and no
 * blast. Explode spawns particles, rebuilds the Grid, detaches the destroyAfter objects and stops
 * the body. DestroySelf runs 0.1 s later and applies the damage: first to destructibles and
 * players in range, then to walls not shielded by indestructible walls. The exploding flag keeps
 * Explode from running twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class GrenadeController : MonoBehaviour {
	public GameObject sprObj;
	public GameObject explosionParticlesPrefab;
	public float explodeTime = 1.0f, explosionRadius = 5.0f;
	float counter;
	public bool explodeOnCollision;
	bool exploding = false;
	public List<GameObject> destroyAfter;
	void Start () {
		if ( !explosionParticlesPrefab )
			explosionParticlesPrefab = ResourceManager._.explosionParticlePrefab;
		// Lower y gives a higher sortingOrder, so objects nearer the bottom of the screen draw on
		// top; this is set only once.
		sprObj.GetComponent<SpriteRenderer>().sortingOrder = (int) ( -transform.position.y * GameManager.sortingAmount );
	}
	void DestroySelf () {
		// The int overload of Random.Range excludes its upper bound, so one of Explosion1 to
		// Explosion3 is picked.
		AudioManager.PlayOneShotEnvironmental( "Explosion" + UnityEngine.Random.Range( 1, 4 ).ToString(), 
					      transform.position, UnityEngine.Random.Range( 0.7f, 0.8f ),
							 UnityEngine.Random.Range( 0.9f, 1.1f ),
							 20.0f );
		foreach ( Collider2D coli in Physics2D.OverlapCircleAll( transform.position, explosionRadius ) ) {
			if ( coli.GetComponent<Destructible>() ) {
				// A destructible with checkWalls set is destroyed only if no wall collider lies on
				// the line from the grenade to it.
				if ( !coli.GetComponent<Destructible>().checkWalls )
					coli.GetComponent<Destructible>().Destroy();
				else if ( !Physics2D.Linecast( transform.position, coli.transform.position, ResourceManager._.wallMask ) )
					coli.GetComponent<Destructible>().Destroy();
			}
			if ( coli.GetComponent<PlayerController>() ) {
				// Players die only within 80% of the radius, compared as squared distances; with a
				// radius of 5 that means under 4 units (sqrMagnitude below 16).
				float killRadius = explosionRadius * 0.8f;
				if ((coli.transform.position - transform.position).sqrMagnitude < killRadius * killRadius )
					coli.GetComponent<PlayerController>().Die();
			}
		}
		Collider2D[] wallCollis = Physics2D.OverlapCircleAll( transform.position, explosionRadius, ResourceManager._.wallMask );
		bool playSound = wallCollis.Length != 0;
		foreach ( Collider2D coli in wallCollis ) {
			WallController wall = coli.GetComponent<WallController>();
			// A wall collider may sit on a child object, so the WallController is looked up on
			// the parent instead.
			if ( !wall )
				wall = coli.transform.parent.GetComponent<WallController>();
			// Indestructible walls are skipped before the exposure test.
			if ( wall.indestructible ) continue;
			// A wall counts as exposed unless any wall on the line back to the grenade is
			// indestructible; destructible walls in between do not shield it.
			RaycastHit2D[] hits = Physics2D.LinecastAll( coli.gameObject.transform.position, transform.position, ResourceManager._.wallMask );
			bool exposed = true;
			foreach ( RaycastHit2D hit in hits ) {
				WallController wall2 = hit.collider.gameObject.GetComponent<WallController>();
				if ( !wall2 )
					wall2 = hit.collider.gameObject.transform.parent.GetComponent<WallController>();
				if ( wall2.indestructible )
					exposed = false;
			}
			if ( !exposed ) continue;
			Destroy( Instantiate( ResourceManager._.wallParticlePrefab, coli.transform.position, Quaternion.identity ), 2.0f );
			wall.Destroy();
			// Walls within half the radius of the destroyed one that are still standing are told
			// to CheckWalls.
			foreach ( Collider2D coli2 in Physics2D.OverlapCircleAll( coli.transform.position, explosionRadius*0.5f, ResourceManager._.wallMask ) ) {
				WallController wall2 = coli2.GetComponent<WallController>();
				if ( !wall2 )
					wall2 = coli2.transform.parent.GetComponent<WallController>();
				if ( wall2.destroyed ) continue;
				wall2.CheckWalls();
			}
		}
		Destroy( gameObject );
	}
	/// <summary>
	/// Touching any object with a WallController explodes the grenade at once.
	/// </summary>
	void OnTriggerEnter2D ( Collider2D collision ) {
		if ( collision.gameObject.GetComponent<WallController>() && !exploding )
			Explode();
	}
	void OnTriggerStay2D ( Collider2D collision ) {
		// Water removes the grenade without calling Explode, so no damage is done.
		if ( collision.gameObject.tag == "Water" ) {
			var splashObj = Instantiate( ResourceManager._.splashPrefab, transform.position, Quaternion.identity );
			splashObj.transform.GetChild( 0 ).GetComponent<SpriteRenderer>().sortingOrder = sprObj.GetComponent<SpriteRenderer>().sortingOrder;
			Destroy( splashObj, 3.0f );
			Destroy( gameObject );
		}
	}
	void Explode () {
		exploding = true;
		Destroy( Instantiate( explosionParticlesPrefab, transform.position, Quaternion.identity ), 3.0f );
		Singleton<Grid>._.CreateGrid();
		foreach ( GameObject obj in destroyAfter ) {
			// Detaching lets these children remain for 5 s after the grenade itself is destroyed.
			obj.transform.parent = null;
			Destroy( obj, 5.0f );
		}
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// Damage is applied 0.1 s later in DestroySelf.
		Invoke( "DestroySelf", 0.1f );
	}
	// Update is called once per frame
	void Update () {
		counter += Time.deltaTime;
		// Lerp clamps t, so the colour reaches full red at explodeTime and stays red; with
		// explodeTime 1, at 0.5 s the tint is halfway.
		GetComponent<SpriteRenderer>().color = Color.Lerp( Color.white, Color.red, counter / explodeTime );
		// Update keeps running during the 0.1 s delay, so exploding stops a second DestroySelf
		// from being scheduled.
		if ( counter > explodeTime && !exploding )
		    Explode();
	}
}
