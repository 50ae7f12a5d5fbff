/*
 * Holds global game state as a singleton: the player object, found by the "Player" tag in Awake
 * and found again after every level load, plus hostage count, spawn position and a shared sorting
 * value. Awake also initializes the AudioManager singleton.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager> {
    public int numberOfHostages;
    public GameObject playerObj;
    public Vector2 playerSpawnPos;

    private void OnLevelWasLoaded(int level){
        playerObj = GameObject.FindGameObjectWithTag("Player");
    }

    void Awake() {
        Singleton<AudioManager>._.Init();
        playerObj = GameObject.FindGameObjectWithTag("Player");
    }
    
    public static void PlayerDied() {
        
    }

    public static int sortingAmount = 100;

    public static void WonLevel() {
    }

    // Update is called once per frame
    void Update () {

    }

}
