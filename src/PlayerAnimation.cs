/*
 * Feeds the parent Rigidbody2D speed to the Animator and flips the sprite to face horizontal input
 * while keeping the original x scale magnitude.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour {
	Animator anim;
	Rigidbody2D rb;
	float xScale;
	void Start () {
		anim = GetComponent<Animator>();
		rb = transform.parent.GetComponent<Rigidbody2D>();
		xScale = transform.localScale.x;
	}
	
	void Update () {
		anim.SetFloat( "velocity", rb.velocity.magnitude );
		// With no horizontal input the last facing is kept.
		if ( Input.GetAxis( "Horizontal" ) != 0 ) {
			transform.localScale = new Vector3( xScale * Mathf.Sign( Input.GetAxis("Horizontal") ), transform.localScale.y );
		}
	}

	public void PlayTeleport ( bool isIn ) {
		if ( isIn )
			anim.SetTrigger( "isTeleIn" );
		else
			anim.SetTrigger( "isTeleOut" );
	}
}
