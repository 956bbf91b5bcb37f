/*
 * Drives the camera. setDrag accumulates drag input, FixedUpdate turns it into a smoothed
 * velocity, and Update moves by that velocity and then clamps the view inside limits. moveToPos
 * switches to a locked mode that steers toward a target without clamping until unlockMove is
 * called. Awake stores the instance in a static field that every static method uses, so most
 * static calls require Awake to have run first.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    public float sensitivity;

    /// <summary>
    /// Summed across frames by setDrag and cleared at the end of each FixedUpdate.
    /// </summary>
    [HideInInspector]
    public Vector2 drag;

    public float dragSmooth;

    public float moveSmooth;

    public Renderer visibleArea;

    static MainCamera c;

    /// <summary>
    /// World box the view is kept inside; it is zero-sized until set is called.
    /// </summary>
    Bounds limits;

    /// <summary>
    /// Velocity in world units per second, applied in Update.
    /// </summary>
    Vector2 speed;
    float startSize;

    Vector2 moveTo;

    bool lockMove;

    void Awake()
    {
        c = this;

        startSize = GetComponent<Camera>().orthographicSize;
    }

    void Update()
    {
        // The velocity still applies in locked mode; only the clamping below is skipped.
        transform.position += (Vector3)speed * Time.deltaTime;

        if (!lockMove)
        {
            Camera cam = GetComponent<Camera>();
            Bounds limits = this.limits;

            // Visible width and height at the depth of the limits' centre, measured between
            // viewport corners.
            float viewWidth = Mathf.Abs(cam.ViewportToWorldPoint(Vector3.forward * (limits.center.z - transform.position.z)).x - cam.ViewportToWorldPoint(Vector3.right + Vector3.forward * (limits.center.z - transform.position.z)).x);
            float viewHeight = Mathf.Abs(cam.ViewportToWorldPoint(Vector3.forward * (limits.center.z - transform.position.z)).y - cam.ViewportToWorldPoint(Vector3.up + Vector3.forward * (limits.center.z - transform.position.z)).y);

            // When the view overhangs both edges it is centred on the box, because clamping to one
            // edge would push it past the other.
            if (transform.position.x - viewWidth * 0.5f < limits.min.x && transform.position.x + viewWidth * 0.5f > limits.max.x)
            {
                transform.position = Vector3.right * limits.center.x + transform.position.y * Vector3.up + transform.position.z * Vector3.forward;
            }
            else
            {
                // Otherwise pushes the view back inside: with min.x 0, a view width of 10 and
                // camera x 3, the camera moves to x 5.
                if (transform.position.x - viewWidth * 0.5f < limits.min.x)
                {
                    transform.position = Vector3.right * (limits.min.x + viewWidth * 0.5f) + transform.position.y * Vector3.up + transform.position.z * Vector3.forward;
                }
                if (transform.position.x + viewWidth * 0.5f > limits.max.x)
                {
                    transform.position = Vector3.right * (limits.max.x - viewWidth * 0.5f) + transform.position.y * Vector3.up + transform.position.z * Vector3.forward;
                }
            }
            if (transform.position.y - viewHeight * 0.5f < limits.min.y && transform.position.y + viewHeight * 0.5f > limits.max.y)
            {
                transform.position = Vector3.up * limits.center.y + transform.position.x * Vector3.right + transform.position.z * Vector3.forward;
            }
            else
            {
                if (transform.position.y - viewHeight * 0.5f < limits.min.y)
                {
                    transform.position = transform.position.x * Vector3.right + Vector3.up * (limits.min.y + viewHeight * 0.5f) + transform.position.z * Vector3.forward;
                }
                if (transform.position.y + viewHeight * 0.5f > limits.max.y)
                {
                    transform.position = transform.position.x * Vector3.right + Vector3.up * (limits.max.y - viewHeight * 0.5f) + transform.position.z * Vector3.forward;
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (!lockMove)
        {
            // Moves speed 1/dragSmooth of the way toward −drag × sensitivity each step, so the
            // camera moves opposite to the drag and coasts to a stop once drag is zero; with
            // dragSmooth 4 it closes a quarter of the gap per step.
            speed += (((-drag * sensitivity) - speed) / dragSmooth);
        }
        else
        {
            // Velocity that would cover the remaining distance in moveSmooth seconds; recomputed
            // every step, it slows as the target nears.
            speed = (moveTo - (Vector2)c.transform.position) / moveSmooth;
        }

        // Drag is consumed once per physics step.
        drag = Vector2.zero;
    }

    /// <summary>
    /// Replaces the limits, optionally jumps to their centre while keeping z, and stops motion;
    /// does nothing if no camera is registered.
    /// </summary>
    public static void set(Bounds l, bool teleport = true)
    {
        if (c != null)
        {
            c.limits = l;

            if (teleport)
            {
                c.transform.position = new Vector3(l.center.x, l.center.y, c.transform.position.z);
            }

            c.speed = Vector2.zero;
        }
    }

    public static void setSize(float s)
    {
        c.GetComponent<Camera>().orthographicSize = s;
    }

    public static void resetSize()
    {
        if (c != null)
        {
            c.GetComponent<Camera>().orthographicSize = c.startSize;
        }
    }

    public static void setDrag(Vector2 v)
    {
        c.drag += v;
    }

    public static Bounds getVisibleArea()
    {
        return c.visibleArea.bounds;
    }

    /// <summary>
    /// Disables drag and clamping until unlockMove is called; the camera keeps heading toward p.
    /// </summary>
    public static void moveToPos(Vector2 p)
    {
        c.lockMove = true;
        c.moveTo = p;
    }

    public static void unlockMove()
    {
        c.lockMove = false;
    }

    public static void teleport(Vector3 pos)
    {
        c.transform.position = new Vector3(pos.x, pos.y, c.transform.position.z);
    }

    public static MainCamera get()
    {
        return c;
    }
}
