/*
 * Gives global access to one ScriptableObject asset that holds shared prefabs and physics layer
 * masks. The asset is loaded from Resources on first access and cached in a static field.
 */
using UnityEngine;

/// <summary>
/// Lets the asset be created from the editor's Create menu. It must be stored at
/// resourceManagerLocation inside a Resources folder for loading to find it.
/// </summary>
[CreateAssetMenu]
public class ResourceManager : ScriptableObject
{
    private static ResourceManager _instance = null;
    public static string resourceManagerLocation = "WelnorixFramework/Scriptable Objects/Resource Manager";
    public static ResourceManager _
    {
        get
        {
            // If the load finds nothing, the field stays null, so every later access logs and
            // tries to load again.
            if (!_instance)
            {
                Debug.Log("Loading Resource Manager from Resources...");
                _instance = Resources.Load<ResourceManager>(resourceManagerLocation);
            }
            return _instance;
        }
    }
    public GameObject wallPrefab;
    public LayerMask wallMask;
    public LayerMask enemyMask;
    public GameObject grenadePrefab;
    public GameObject enemyBulletPrefab;
    public GameObject explosionParticlePrefab;
    public GameObject wallParticlePrefab;
    public LayerMask characterMask;
    public GameObject hostageIndicatorPrefab;

    public GameObject laserEndPrefab;
    public GameObject footstepPrefab;
    public GameObject turretDeathPrefab;
    public GameObject splashPrefab;
}
