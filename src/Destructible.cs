/*
 * Handles the destruction of a breakable object: it spawns two particle effects at its position,
 * can shake the camera through the HUD, and then removes itself. Start fills in any unset effect
 * with the shared default from ResourceManager and finds the HUD by its tag.
 */
using UnityEngine;

public class Destructible : MonoBehaviour {
    public bool checkWalls;
    public bool ripple;

    public GameObject destroyPrefab;
    public GameObject destroyPrefab2;
    private InGameUI uiScript;
    // Use this for initialization
    void Start () {
    	if(!destroyPrefab){
    		destroyPrefab = ResourceManager._.wallParticlePrefab;
    	}
        if (!destroyPrefab2)
        {
            destroyPrefab2 = ResourceManager._.explosionParticlePrefab;
        }

        uiScript = GameObject.FindWithTag("HUD").GetComponent<InGameUI>();
	}
	
    public void Destroy(){
        GameObject obj = Instantiate(destroyPrefab, transform.position, Quaternion.identity);
        if (ripple)
        {
            uiScript.Camera_Shake(0.1f, 1.0f);
        }

        // The parameterless Destroy declared here does not hide the engine's overloads, so this
        // two-argument call schedules the spawned effect for removal after 5 seconds.
        Destroy(obj, 5);

        GameObject obj2 = Instantiate(destroyPrefab2, transform.position, Quaternion.identity);
        Destroy(obj2, 5);
        Destroy(gameObject);
    }


	// Update is called once per frame
	void Update () {
	}
}
