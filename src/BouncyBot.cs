/*
 * Kicks the body diagonally on Awake, then keeps its speed at 10 every frame.
 */
using UnityEngine;

public class BouncyBot : MonoBehaviour {

	void Awake()
	{
		GetComponent<Rigidbody2D>().AddForce(new Vector2(1, 1) * 1000);
	}
	
	void Start () {
	}
	
	void Update () {
		GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * 10;
	}
}
