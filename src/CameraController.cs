/*
 * Follows the player and zooms in for slow motion. SizeSmall sets a flag that Update uses to ease
 * the orthographic size toward a third of its starting size, or back at a faster rate. While a
 * player exists, the camera moves a deltaTime × 3 fraction of the way toward it each frame, with z
 * held at -10.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	bool sizingSmall = false;

	float originalSize;
	float targetSize;

	void Start () {
		targetSize = originalSize = (GetComponent<Camera>().orthographicSize);
	}

	public void SizeSmall(bool check)
	{
		sizingSmall = check;
	}
	
	void Update () {
		if(sizingSmall)
		{
			targetSize = Mathf.Lerp(targetSize, (originalSize / 3), Time.deltaTime * 3);
		}
		else
		{
			targetSize = Mathf.Lerp(targetSize, (originalSize), Time.deltaTime * 10);
		}
		GetComponent<Camera>().orthographicSize = targetSize;
		

		if(Singleton<GameManager>._.playerObj)
		{

			Vector3 targetPos = transform.position;

			float mouseDistance = (Helpers.mousePos - (Vector2)Singleton<GameManager>._.playerObj.transform.position).magnitude;
			float maxDist = 8;

			mouseDistance = mouseDistance < maxDist ? mouseDistance : maxDist;
		
			targetPos = Vector3.Lerp(transform.position, (Vector2)Singleton<GameManager>._.playerObj.transform.position, Time.deltaTime * 3);
			targetPos.z = -10;
			transform.position = targetPos;

		}
	}
}
