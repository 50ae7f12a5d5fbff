/*
 * Drives the player: after a delayed teleport-in it moves from input, drops a grenade each time
 * its walking distance passes a threshold, rescues hostages in line of sight, and points fading
 * indicators at them. Die and Restart spend lives through the HUD, either respawning at the start
 * position or reloading the scene when no lives remain. The alive and canMove flags gate all
 * per-frame behaviour, and Invoke chains sequence the timed steps.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a hostage with the indicator that points at it.
/// </summary>
public class HostageIndicatorCollection {
	public GameObject indicatorObj, hostage;
}

public class PlayerController : MonoBehaviour {
	PlayerAnimation playerAnim;
	List<HostageIndicatorCollection> hostageIndicators;

	Vector3 originalPosition;
	bool canMove = true, alive = true;
	public bool invincible = false;
	public GameObject sprObj;
	public float speed = 10.0f;
	Rigidbody2D rb;
	float pressGrenadeTime;
	/// <summary>
	/// dist is the distance walked since the last grenade, and grenadeShitDist is the threshold for
	/// dropping the next one.
	/// </summary>
	float dist = 0.0f, originalGrenadeShitDist = 1.4f, grenadeShitDist;
	Vector2 prevPos;
	public Transform explosionTransform;
	InGameUI ui;

	// Use this for initialization
	void Start () {
		playerAnim = transform.GetComponentInChildren<PlayerAnimation>();
		hostageIndicators = new List<HostageIndicatorCollection>();

		foreach ( GameObject hos in GameObject.FindGameObjectsWithTag( "Hostage" ) ) {
			hostageIndicators.Add( new HostageIndicatorCollection() );
			hostageIndicators[hostageIndicators.Count-1].hostage = hos;
			hostageIndicators[hostageIndicators.Count-1].indicatorObj = Instantiate( ResourceManager._.hostageIndicatorPrefab, transform.position, Quaternion.identity );
			// Indicators start invisible until Update gives them an alpha.
			hostageIndicators[hostageIndicators.Count-1].indicatorObj.GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		}

		originalPosition = transform.position;
		grenadeShitDist = originalGrenadeShitDist;
		rb = GetComponent<Rigidbody2D>();
		ui = GameObject.FindGameObjectWithTag( "HUD" ).GetComponent<InGameUI>();
		ui.SetLifeCount( 2 );
		canMove = false;
		sprObj.GetComponent<SpriteRenderer>().enabled = false;
		// The player starts hidden and frozen; CanMove shows it after 1.5 s, and ActuallyCanMove
		// frees it 0.8 s after that.
		Invoke( "CanMove", 1.5f );

		AudioManager.PlayOneShot( "LevelMusic_Pre", 1.0f, 1.0f );
		AudioManager.StopBgMusic();
		StartCoroutine( AudioManager.ChangeBgMusicAfterSeconds( "LevelMusic_During", 2.6f ) );
	}

	void Update () {
		if ( Time.timeScale == 0.0f )
			return;
		// The minus 1 offset gives the player a higher order than a grenade at the same y, so the
		// player draws on top.
		sprObj.GetComponent<SpriteRenderer>().sortingOrder = (int) ( -(transform.position.y-1.0f) * GameManager.sortingAmount );

		if ( alive && canMove ) {
			foreach ( var hos in hostageIndicators ) {
				if ( hos.hostage ) {
					float dist = (hos.hostage.transform.position - transform.position).magnitude;
					// The indicator sits 3 units out plus a tenth of the distance, so a hostage 20
					// units away puts it 5 units from the player.
					hos.indicatorObj.transform.position = transform.position + (hos.hostage.transform.position - transform.position).normalized * (dist / 10.0f + 3.0f );
					hos.indicatorObj.transform.rotation = Quaternion.Euler( 0.0f, 0.0f, 
						Helpers.GetAngleFromVecDegree( hos.hostage.transform.position - transform.position ) );
					float maxDist = 20.0f;
					if ( dist < maxDist )
						hos.indicatorObj.GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, Mathf.Pow( 1.0f - (dist/maxDist), 0.5f ) );
					else
						hos.indicatorObj.GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
				} else {
					hos.indicatorObj.GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
				}
			}

			// Actual movement since last frame is counted, so pushing against a wall adds nothing.
			dist += ( (Vector2) transform.position - prevPos ).magnitude;
			Vector2 movVector = new Vector2( Helpers.HAxis, Helpers.VAxis );
			rb.velocity = movVector.normalized * speed;
			if ( Input.GetMouseButtonDown( 0 ) ) {
				pressGrenadeTime = Time.timeSinceLevelLoad;
			}
			if ( Input.GetMouseButton( 0 ) ) {
				Debug.DrawLine( transform.position, transform.position + ((Vector3) Helpers.mousePos - transform.position).normalized * (Time.timeSinceLevelLoad - pressGrenadeTime) * 5.0f, Color.red );
			}
			Input.GetMouseButtonUp( 0 );
			if ( movVector.x != 0 || movVector.y != 0 ) {
				// Grenades drop only while there is movement input and the walked distance passes
				// the threshold.
				if ( dist > grenadeShitDist ) {
					dist = 0.0f;
					CreateGrenade();
				}
			} else {
				// Standing still raises the threshold by 3 per second, capped at 3.4, so the next
				// grenade needs a longer walk; each drop resets it to 1.4.
				grenadeShitDist += Time.deltaTime * 3.0f;
				if ( grenadeShitDist > originalGrenadeShitDist + 2.0f )
					grenadeShitDist = originalGrenadeShitDist + 2.0f;
			}

			// Any collider on the enemy mask within 4 units and with no wall in between is
			// rescued; disabling its collider stops it being counted again on later frames.
			foreach ( Collider2D coli in Physics2D.OverlapCircleAll( transform.position, 4.0f, ResourceManager._.enemyMask ) ) {
				if ( coli.gameObject != gameObject ) {
					if ( !Physics2D.Linecast( transform.position, coli.transform.position, ResourceManager._.wallMask ) ) {
						AudioManager.PlayOneShotEnvironmental( "HostagePickup", transform.position, 1.0f, 1.0f, 100.0f );

						ui.HostageCount_Minus( 1 );
						// Rescuing the last hostage starts the win sequence and makes the player
						// invincible and frozen.
						if ( ui.GetHostageLeftCount() <= 0 ) {
							playerAnim.PlayTeleport( false );
							invincible = true;
							canMove = false;
							foreach ( var hos in hostageIndicators ) {
								hos.indicatorObj.GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
							}
							AudioManager.PlayOneShot( "Win Fanfare", 1.0f, 1.0f );
							Invoke( "DisplayWinPanel", 1.0f );
						}

						coli.gameObject.transform.GetChild( 0 ).GetComponent<Animator>().SetTrigger( "IsExit" );
						coli.gameObject.GetComponent<Collider2D>().enabled = false;
						Destroy( coli.gameObject, 3.0f );
					}
				}
			}
			prevPos = transform.position;
		} else {
			rb.velocity = new Vector2();
			// Keeps a spawn or respawn teleport from counting as distance walked.
			prevPos = transform.position;
		}
	}

	void DisplayWinPanel () {
		ui.DisplayWinPanel();
	}

	public void Die () {
		// The alive check prevents a double death, and invincible blocks death after a win.
		if ( alive && !invincible ) {
			AudioManager.PlayOneShotEnvironmental( "DeathScream", transform.position, 2.0f, 1.0f, 100.0f );
			sprObj.GetComponent<SpriteRenderer>().enabled = false;
			Instantiate( ResourceManager._.explosionParticlePrefab, transform.position, Quaternion.identity );
			ui.Camera_Shake( 1.0f, 1.0f );
			alive = false;
			canMove = false;
			foreach ( var hos in hostageIndicators ) {
				hos.indicatorObj.GetComponent<SpriteRenderer>().color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
			}
			// With no lives left this death is final, so the life count goes to -1 and the music
			// slows.
			if ( ui.GetLifeCount() <= 0 ) {
				ui.SetLifeCount( -1 );
				AudioManager.SlowDownBgMusic( true );
			}
			Invoke( "SpeedUp", 0.5f );
			Invoke( "Restart", 2.0f );
		}
	}

	void SpeedUp () {
		AudioManager.SlowDownBgMusic( false );
	}

	void Restart () {
		// Restart reloads the scene when no lives remain; otherwise it spends one life and
		// respawns.
		if ( ui.GetLifeCount() <= 0 ) {
			Application.LoadLevel( Application.loadedLevel );
		} else {
			ui.LifeCount_Minus( 1 );
			alive = true;
			Invoke( "CanMove", 0.5f ); 
			// Update's frozen branch keeps prevPos in step, so this jump is not counted as
			// distance walked.
			transform.position = originalPosition;
		}
	}

	void CanMove () {
		playerAnim.PlayTeleport( true );
		sprObj.GetComponent<SpriteRenderer>().enabled = true;
		Invoke( "ActuallyCanMove", 0.8f );
	}
	void ActuallyCanMove () {
		AudioManager.PlayOneShotEnvironmental( "MainChar_Laugh3", transform.position, 1.0f, 1.0f, 100.0f );
		canMove = true;
	}

	void CreateGrenade () {
		// Each drop resets the threshold to its base value.
		grenadeShitDist = originalGrenadeShitDist;
		Instantiate( ResourceManager._.grenadePrefab, explosionTransform.position, Quaternion.identity );
	}
}
