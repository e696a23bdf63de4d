/*
 * Detects a keyboard double-tap dash. Each Update compares whether any WASD key is held now with
 * the previous frame. When all keys are released, it remembers the last pressed direction. If keys
 * are pressed again within 0.1 seconds, in a direction within 45 degrees of that one, it sets the
 * public dash flag, which then stays true until every key is released. Instance returns the
 * component found in the scene, or creates a persistent one.
 */
using UnityEngine;

public class KeyboardDashDetecter : MonoBehaviour
{
    private enum Status { NONE, TAP, MOVE }
    public bool dash = false;
    bool preDash = false;
    float preDashTime = 0f;
    Vector2 preDashDir;

    Vector2 oldDir;
    Status curStatus;
    Status oldStatus;

    void Awake() { }
    void Start() { }

    // Update is called once per frame
    public void Update()
    {
        Vector2 dir2D = Input.GetAxisRaw("Horizontal") * Vector2.right + Input.GetAxisRaw("Vertical") * Vector2.up;

        if (!Input.GetKey("w") && !Input.GetKey("a") && !Input.GetKey("s") && !Input.GetKey("d"))
            curStatus = Status.NONE;
        else
            curStatus = Status.TAP;

        if (oldStatus == Status.TAP || oldStatus == Status.MOVE)
        {
            if (curStatus == Status.NONE)
            {
                preDash = true;
                preDashTime = Time.time;
                // Uses oldDir because dir2D is already zero on the frame the keys go up.
                preDashDir = oldDir;
            }
        }
        // Keys held across two frames cancel a pending tap, so only a release followed by a fresh
        // press can start a dash.
        if (oldStatus != 0 && curStatus != 0)
        {
            preDash = false;
        }

        if (oldStatus == Status.NONE)
        {
            if (curStatus == Status.TAP || curStatus == Status.MOVE)
            {
                // Example: W released at 1.00 s and pressed again at 1.05 s gives 0.05 < 0.1 and
                // an angle of 0, so dash is set. Pressing D instead gives 90 degrees, so no dash.
                if (preDash && Time.time - preDashTime < 0.1f)
                {
                    float angle = Vector2.Angle(preDashDir, dir2D);
                    if (angle < 45)
                    {
                        dash = true;
                    }
                }
            }
        }
        if (curStatus == Status.NONE)
            dash = false;

        oldStatus = curStatus;
        oldDir = dir2D;
    }
 
    private static KeyboardDashDetecter instance = null;
    public static KeyboardDashDetecter Instance
    {
        get
        {
            if (null == instance)
            {
                instance = GameObject.FindObjectOfType(typeof(KeyboardDashDetecter)) as KeyboardDashDetecter;
                if (instance == null)
                {
                    // The new object survives scene loads, so later lookups keep finding the same
                    // instance.
                    GameObject container = new GameObject("_KeyboardDashDetecter");
                    DontDestroyOnLoad(container);
                    instance = container.AddComponent<KeyboardDashDetecter>();
                }
            }
            return instance;
        }
    }
}
