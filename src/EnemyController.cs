/*
 * Steers a 2D enemy by changing its rigidbody velocity. The enemy stays idle until it first has a
 * clear line to the player through the wall layer, and from then on that check is made every
 * frame. While the player is visible, it only drifts away from nearby enemies. Otherwise, about
 * once a second it asks the shared Pathfinding singleton for a path to a point away from the
 * player and follows the nodes in order. GetSwayVec adds a push away from other enemies it can
 * see, which spreads a group apart in both modes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour {
    GameObject playerObj;

    /// <summary>
    /// Minimum number of seconds between path requests. Because lastSearchTime starts at 0, the
    /// first request can only happen one second after the level loads.
    /// </summary>
    float searchTime = 1f;
    float lastSearchTime;

    float shootTime = 0.5f;

    List<Node> path;
    int currentNodeIndex;
    Node prevNode;
    
    void Start () {
        path = new List<Node>();
        playerObj = Singleton<GameManager>._.playerObj;
	}

    bool hasSeenPlayer;
    public bool currentlySeeingPlayer;
    float lastShootTime;
    void Update () {
        // hasSeenPlayer latches: once one linecast reaches the player unblocked, the enemy stays
        // active even after losing sight.
        if (!hasSeenPlayer) {
            if (!Physics2D.Linecast(transform.position, playerObj.transform.position, ResourceManager._.wallMask)) {
                hasSeenPlayer = true;
            }
        } else {
            currentlySeeingPlayer = !Physics2D.Linecast(transform.position, playerObj.transform.position, ResourceManager._.wallMask);
            if (currentlySeeingPlayer) {
                // With no visible neighbours the sway vector is zero, so its normalized form is
                // zero too and the enemy eases to a stop. The lerp factor of deltaTime*5 moves
                // about 8% of the way per frame at 60 fps.
                GetComponent<Rigidbody2D>().velocity = Vector2.Lerp(GetComponent<Rigidbody2D>().velocity, GetSwayVec(5f).normalized * 5f, Time.deltaTime * 5f);
            } else {
                if ((Time.timeSinceLevelLoad > lastSearchTime + searchTime)) {
                    lastSearchTime = Time.timeSinceLevelLoad;

                    // The goal is 5 units from the enemy, directly away from the player: enemy
                    // (0,0), player (3,4) gives (-3,-4).
                    Vector3 playerPos = playerObj.transform.position;
                    Singleton<Pathfinding>._.FindPath(transform.position, transform.position - (playerPos - transform.position).normalized * 5f);
                    path = Singleton<Pathfinding>._.GetPath();
                    // Index 0 is skipped, so steering starts at the second node of the new path. A
                    // path with one node or none leaves the enemy without a target until the next
                    // request.
                    currentNodeIndex = 1;
                }
                if(path != null) {
                    for (int i = 0; i < path.Count; i++) {
                        if (i != 0) {
                            Debug.DrawLine(path[i].worldPosition, path[i - 1].worldPosition, Color.blue);
                        }
                    }

                    if (path.Count > currentNodeIndex) {
                        Vector2 swayVec = GetSwayVec(20f);
                        // Direction to the node, weighted 10, plus sway, weighted 7, is normalized
                        // back to a speed of 5. Node direction (1,0) with sway (0,1) gives (10,7),
                        // which normalizes to about (0.82,0.57) and becomes about (4.1,2.9).
                        GetComponent<Rigidbody2D>().velocity = Vector2.Lerp(GetComponent<Rigidbody2D>().velocity, ((Vector2)(path[currentNodeIndex].worldPosition - transform.position).normalized * 10f + swayVec * 7f).normalized * 5f, Time.deltaTime * 5f);

                        // Comparing sqrMagnitude with 1 means the node counts as reached within 1
                        // unit, without taking a square root.
                        if ((path[currentNodeIndex].worldPosition - transform.position).sqrMagnitude < 1f) {
                            currentNodeIndex++;
                        }
                    }
                }
            }
            
        }
    }

    /// <summary>
    /// Sums a unit push away from every other enemy within maxDist that has no wall between them.
    /// Each push is scaled by (maxDist-dist)/maxDist, so with maxDist 20 a neighbour 5 units away
    /// adds 0.75 and one at the edge adds nearly 0. The result is not normalized, so several close
    /// neighbours can give a length above 1.
    /// </summary>
    Vector2 GetSwayVec(float maxDist) {
        Vector2 finalSwayVec = new Vector2();
        foreach (Collider2D col in Physics2D.OverlapCircleAll(transform.position, maxDist, ResourceManager._.enemyMask)) {
            if (col.gameObject != gameObject) {
                if (!Physics2D.Linecast(transform.position, col.gameObject.transform.position, ResourceManager._.wallMask)) {
                    float dist = (transform.position - col.transform.position).magnitude;
                    finalSwayVec += (Vector2)((transform.position - col.transform.position).normalized) * (maxDist - dist) / maxDist;
                }
            }
        }
        return finalSwayVec;
    }
}
