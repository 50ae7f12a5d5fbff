/*
 * Persistent singleton of shared helpers. Each frame, Update records the pointer position in world
 * space, applies a fading random camera shake, and counts down frame freezes that ScreenShake and
 * FreezeFrame request through static calls. The other static methods are pure math: a damped
 * spring integrator and its vector and angle forms, angle and vector conversions, rescaling, an
 * AABB test, segment intersection and a Bezier point.
 */
using UnityEngine;

public class Helpers : Singleton<Helpers>{


    bool started;
    private void OnEnable()
    {
        // The sceneLoaded handler is added while enabled and removed when disabled, so a disabled
        // or destroyed instance no longer receives callbacks.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    void OnDisable() {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    // called when a new level loaded
    void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode) {
        // timeSinceLevelLoad restarts at 0 on a new scene. Setting the start to -screenShakeTime
        // makes the shake condition 0 < 0, which is false, so no shake carries over into the new
        // level.
        lastScreenShakeTime = -screenShakeTime;
    }

    void Awake() {
        // The object survives scene loads, which keeps the event subscription and the frame state
        // alive.
        DontDestroyOnLoad(gameObject);
    }

    public static float HAxis {
        get {
            // Raw axis values skip input smoothing, so keyboard input gives exactly -1, 0 or 1.
            return Input.GetAxisRaw("Horizontal");
        }
    }

    public static float VAxis {
        get {
            return Input.GetAxisRaw("Vertical");
        }
    }
    // Update is called once per frame
    float screenShakeIntensity;
    float screenShakeTime;
    float lastScreenShakeTime;
    public float freezeAmount;

    public bool freezing;

    Vector2 mousePosition;
	void Update () {
        // Once set, mousePos returns the cached value from this Update instead of computing it
        // again.
        started = true;
        if (Application.platform == RuntimePlatform.Android) {
            if (Input.touchCount > 0) {
                // On Android with no touch, mousePosition keeps the last touch position.
                mousePosition = ScreenPosToWorldPos(Input.GetTouch(0).position);
            }
        } else {
            mousePosition = ScreenPosToWorldPos(Input.mousePosition);
        }


        Vector3 screenShakeVec = default(Vector3);
        if (Time.timeSinceLevelLoad < lastScreenShakeTime + screenShakeTime) {
            // Each axis is random in [-1,1], scaled by the intensity and by a factor that falls
            // linearly from 1 to 0 over screenShakeTime. Halfway through a 0.5 s shake of
            // intensity 0.2, each axis is at most 0.1. The offset is added to the camera position
            // and never subtracted here.
            screenShakeVec = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * screenShakeIntensity * (1f-(Time.timeSinceLevelLoad-lastScreenShakeTime)/screenShakeTime);
            Camera.main.transform.position += screenShakeVec;
        }

        // Taking the shake offset out of the pointer position keeps it in line with the world
        // position from before the camera moved this frame.
        mousePosition -= (Vector2)screenShakeVec;
        
        // Each frame spends one unit while any is left. FreezeFrame(2) gives two frames at
        // timeScale 0, then freezing turns false.
        if (freezeAmount > 0f) {
            Time.timeScale = 0f;
            freezeAmount--;
            if(freezeAmount < 0f) {
                freezeAmount = 0f;
            }
            freezing = true;
        } else {
            freezing = false;
        }
    }

    //returns normalized vector from 2 points
    public static Vector2 GetNormalizedVec(Vector2 from, Vector2 to) {
        return (to - from).normalized;
    }

    public static void ScreenShake(float intensity, float time) {
        // Intensity is only ever raised here, so a weaker shake requested during a stronger one
        // keeps the stronger amplitude. The duration and start time are always replaced.
        if (intensity > Singleton<Helpers>._.screenShakeIntensity) {
            Singleton<Helpers>._.screenShakeIntensity = intensity;
        }
        Singleton<Helpers>._.screenShakeTime = time;
        Singleton<Helpers>._.lastScreenShakeTime = Time.timeSinceLevelLoad;
    }

    //returns mouse position in world coords
    public static Vector2 mousePos {
        get {
            // Before the first Update has run, the position is computed straight from input. On
            // Android with no touch that gives the zero vector.
            if (Singleton<Helpers>._.started) {
                return Singleton<Helpers>._.mousePosition;
            } else {
                if (Application.platform == RuntimePlatform.Android) {
                    if (Input.touchCount > 0) {
                        return ScreenPosToWorldPos(Input.GetTouch(0).position);
                    } else {
                        return default(Vector2);
                    }
                } else {
                    return ScreenPosToWorldPos(Input.mousePosition);
                }
            }
        }
    }

    public static Vector2 ScreenPosToWorldPos(Vector3 pos) {
        // ScreenToWorldPoint uses the main camera, and the z it returns is dropped by the Vector2
        // conversion.
        return Camera.main.ScreenToWorldPoint(pos);
    }

    public static Vector2 GetRandomNormalizedVector() {
        // Normalizing a random point in the square does not give evenly spread directions;
        // diagonals are more likely. A zero sample normalizes to zero.
        return new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
    }

    /// <summary>
    /// By default the vector turns 90 degrees counter-clockwise, so (1,0) becomes (0,1). With right
    /// set it becomes (0,-1).
    /// </summary>
    public static Vector2 GetPerpendicularVector(Vector2 vector, bool right = false) {
        if (right) {
            return new Vector2(vector.y, -vector.x);
        } else {
            return new Vector2(-vector.y, vector.x);
        }
    }

    public static float GetSqrMagnitude(Vector2 vec1, Vector2 vec2){
        return (vec1 - vec2).sqrMagnitude;
    }

    public static float GetMagnitude(Vector2 vec1, Vector2 vec2) {
        return (vec1 - vec2).magnitude;
    }

    public static float GetAngleFromVecRad(Vector2 vec) {
        return Mathf.Atan2(vec.y, vec.x);
    }

    public static Vector2 GetVecOfAngleDegrees(float angle, float length = 1f) {
        angle *= Mathf.Deg2Rad;
        // Sin goes to x and Cos to y, so 0 degrees gives (0,1) and 90 gives (1,0): angles run
        // clockwise from +y. GetAngleFromVecDegree measures counter-clockwise from +x, so the two
        // are not inverses.
        return new Vector2(length * Mathf.Sin(angle), length * Mathf.Cos(angle));
    }
    public static float GetAngleFromVecDegree(Vector2 vec) {
        return Mathf.Rad2Deg * Mathf.Atan2(vec.y, vec.x);
    }

    // gets the amount it needs to add to the diff of the two values based on the constants to make it smoother
    public static void Spring(ref float x, ref float v, float xt, float zeta, float omega, float h) {
        float f = 1.0f + 2.0f * h * zeta * omega;
        float f2 = omega * omega;// hz * hz
        float hrz = h * f2;
        float detInv = 1.0f / (f + h * hrz);

        float x2 = f * x + h * v + h * hrz * xt;
        float v2 = v + hrz * (xt - x);

        x = x2 * detInv;
        v = v2 * detInv;

    }

    /// <summary>
    /// Same step as Spring with the target written as x+diff, so diff is the distance still to go
    /// rather than an absolute target.
    /// </summary>
    public static void DiffSpring(ref float x, ref float v, float diff, float zeta, float omega, float h) {
        float f = 1.0f + 2.0f * h * zeta * omega;
        float f2 = omega * omega;// hz * hz
        float hrz = h * f2;
        float detInv = 1.0f / (f + h * hrz);

        float x2 = f * x + h * v + h * hrz * ( x + diff );
        float v2 = v + hrz * diff;

        x = x2 * detInv;
        v = v2 * detInv;

    }

    /// <summary>
    /// qF is passed by value, so only the velocity in qX is written back; the new angle exists only
    /// as the z of the returned rotation. -DeltaAngle(angle,qF) is the shortest signed turn from qF
    /// to angle: with qF 350 and angle 10 it is +20, so the spring turns through 360 rather than
    /// back 340.
    /// </summary>
    public static Quaternion QuaternionSpring(float qF, ref float qX, float angle, float zeta, float omega, float h) {
        if (qF < 0) {
            qF += 360f;
        }
        
        DiffSpring(ref qF, ref qX, -Mathf.DeltaAngle(angle, qF), zeta, omega, h);
        return Quaternion.Euler(0, 0, qF);
    }

    //easy way to lerp stuff properly in 1 line
    public static void SpringFast(ref float x, ref float velocity, float target) {
        Spring(ref x, ref velocity, target, 0.15f, 20f, Time.deltaTime);
    }

    public static Vector2 VectorSpring(Vector2 vec, ref Vector2 vel, Vector2 target, float zeta, float omega, float h) {
        float x = vec.x;
        float y = vec.y;
        // Each axis is sprung on its own while sharing the same constants; the velocity components
        // are updated in place through vel.
        Spring(ref x, ref vel.x, target.x, zeta, omega, h);
        Spring(ref y, ref vel.y, target.y, zeta, omega, h);
        vec = new Vector2(x, y);
        return vec;
    }

    public static Vector2 VectorSpringFast(Vector2 vec, ref Vector2 vel, Vector2 xt) {
        return VectorSpring(vec, ref vel, xt, 0.02f, 50f, Time.deltaTime);
    }

    public static void Rescale(GameObject targetObj, Vector2 targetSize, bool alwaysPositive = true, float z = 1f) {
        Transform oldParent = null;
        //safety to prevent origin object rescaleing
        if (targetObj) {
            oldParent = targetObj.transform.parent;
            // Detaching makes localScale equal to world scale, and clearing rotation below makes
            // the renderer bounds match the unrotated size.
            targetObj.transform.parent = null;
        }

        Quaternion storedRotation = targetObj.transform.rotation;
        targetObj.transform.rotation = Quaternion.identity;

        Vector2 cSize = new Vector2(targetObj.GetComponent<Renderer>().bounds.size.x, targetObj.GetComponent<Renderer>().bounds.size.y);
        Vector2 scale = targetObj.transform.localScale;
        // New scale is target size times current scale over current bounds size. Bounds 2 wide at
        // scale 1 with a target of 4 gives scale 2.
        scale.x = targetSize.x * scale.x / cSize.x;
        scale.y = targetSize.y * scale.y / cSize.y;

        if (alwaysPositive) {
            scale.x = scale.x < 0 ? -scale.x : scale.x;
            scale.y = scale.y < 0 ? -scale.y : scale.y;
        }
        if (targetObj) {
            targetObj.transform.localScale = new Vector3(scale.x, scale.y, z);

            targetObj.transform.rotation = storedRotation;
            // resets parent to origin object
            targetObj.transform.parent = oldParent;
        }
    }
    public static bool PointInAABB(Vector2 vecPoint,Vector2 boxMin,Vector2 boxMax)
    {
        // Strict comparisons mean a point exactly on an edge counts as outside.
        if (vecPoint.x > boxMin.x && vecPoint.x < boxMax.x && vecPoint.y > boxMin.y && vecPoint.y < boxMax.y)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Intersects segment a1-a2 with segment b1-b2 using 2D cross products. t is the position along
    /// a and u the position along b, each kept strictly inside (0,1), so touching endpoints and
    /// parallel or collinear segments return false. time only ever decreases, so starting it large
    /// and testing many segments leaves the nearest hit along a. Example: a (0,0)-(2,0) and b
    /// (1,-1)-(1,1) give a cross of 4, t = 0.5 and u = 0.5, a hit at (1,0).
    /// </summary>
    public static bool LinevsLine(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, ref float time)
    {
        Vector2 b = a2 - a1;
        Vector2 d = b2 - b1;
        float bDotDPerp = b.x * d.y - b.y * d.x;
        if (bDotDPerp == 0)
        {
            return false;
        }
        Vector2 c = b1 - a1;
        float t = (c.x * d.y - c.y * d.x) / bDotDPerp;
        if (t <= 0 || t >= 1)
        {
            return false;
        }
        float u = (c.x * b.y - c.y * b.x) / bDotDPerp;
        if (u <= 0 || u >= 1)
        {
            return false;
        }
        if (t < time) {
            time = t;
        }
        return true;
    }

    public static Vector2 FlipVectorHorizontally(Vector2 vec) {
        return new Vector2(-vec.x, vec.y);
    }

    public static Vector3 GetQuadraticBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
        // Nested lerps (de Casteljau) give the quadratic Bezier point: t=0 returns p0, t=1 returns
        // p2, and p1 pulls the curve without lying on it.
        return Vector3.Lerp(Vector3.Lerp(p0, p1, t), Vector3.Lerp(p1, p2, t), t);
    }

    public static void FreezeFrame(float _freezeAmount = 1f) {
        // Requests add up, and Update spends one unit per frame.
        Singleton<Helpers>._.freezeAmount += _freezeAmount;
    }
}
