/*
 * Drives a level object each physics step along one of several scripted paths chosen by the moveTo
 * string: back-and-forth sweeps between two bounds, a one-way slide that snaps back to its start,
 * stepwise quarter turns about the vertical axis, or orbits and oscillations around its starting
 * local position. Start records that starting position and finds the object tagged LevelManager.
 * FixedUpdate reads that object's pause flag on every step, so every path freezes while the level
 * is paused. An unrecognised moveTo value leaves the object still.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MovingObject : MonoBehaviour
{
    [SerializeField] GameObject cylinder;
    bool created = false;
    /// <summary>
    /// Seconds accumulated only on unpaused steps. The circle and up paths use it as an angle in
    /// radians, so they resume from the same phase after a pause.
    /// </summary>
    private float TimeCounter;
    /// <summary>
    /// Elapsed time within the current quarter turn for the clock paths. It is reset to zero each
    /// time a new target angle is set.
    /// </summary>
    private float timer;

    [SerializeField] private Vector3 cylpose;
    [SerializeField] private string moveTo;
    /// <summary>
    /// Local position captured in Start; every bound and orbit centre is measured from it.
    /// </summary>
    private Vector3 origPos;
    /// <summary>
    /// True while a sweep is on its return leg. All three sweep cases share this one field, so an
    /// object follows a single sweep path.
    /// </summary>
    private bool reached_a;
    private bool reached_b;
    /// <summary>
    /// Half-width of a sweep, slide distance for avoid_z and orbit radius. The left and right
    /// sweeps also use it as their speed.
    /// </summary>
    [SerializeField] private float moveValue;
    [SerializeField] private float timerSwitch;
    [SerializeField] private float speed;
    /// <summary>
    /// Target yaw in degrees for clock, starting at 90 and growing by 90 each turn; angle_rotate2
    /// plays the same role for clock2 but shrinks.
    /// </summary>
    float angle_rotate = 90.0f;
    float angle_rotate2 = 90.0f;
    private GameObject levelmanager;
    private static Dictionary<string, int> bb;

    // Start is called before the first frame update
    void Start()
    {
        // Taken before any movement, so the bounds stay fixed however far the object later
        // travels.
        origPos = transform.localPosition;
        levelmanager = GameObject.FindGameObjectWithTag("LevelManager");
    }
    private void FixedUpdate()
    {
        // The component is fetched from the stored object on every step, so Start must have found
        // a tagged object that carries a LevelManager.
        if (levelmanager.GetComponent<LevelManager>().pause == true){
            return;
        }
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this advances by one
        // physics step per call.
        TimeCounter += Time.deltaTime;

        switch (moveTo)
        {
            case "forward":
                // Heads forward first, then turns back after passing the forward bound, as "right"
                // does on x.
                if (transform.localPosition.z > origPos.z + moveValue)
                {
                    reached_a = true;
                }
                if (transform.localPosition.z < origPos.z - moveValue && reached_a)
                {
                    reached_b = true;
                    reached_a = false;
                }
                if (reached_a)
                {
                    transform.position += Vector3.back * speed * Time.deltaTime;
                }
                else
                {
                    transform.position += Vector3.forward * speed * Time.deltaTime;
                }
                break;
            case "avoid_z":
                // Slides back at speed until it is more than moveValue behind the start, then
                // jumps to origPos and repeats; e.g. moveValue 4 and speed 2 give a 2-second
                // cycle.
                if (transform.localPosition.z < origPos.z - moveValue )
                {
                    transform.localPosition = origPos;
                } else
                {
                    transform.localPosition += Vector3.back * speed * Time.deltaTime;
                }
                break;
            case "left":
                // Trace with origPos.x 0 and moveValue 2: the object moves left until x drops
                // below -2, which sets reached_a. It then moves right until x passes 2, which
                // clears it, so it sweeps between about -2 and 2.
                if (transform.localPosition.x < origPos.x - moveValue)
                {
                    reached_a = true;
                }
                if (transform.localPosition.x > origPos.x + moveValue && reached_a)
                {
                    reached_b = true;
                    reached_a = false;
                }
                if (reached_a)
                {
                    // The step is moveValue units per second rather than speed, so a wider sweep
                    // also moves faster.
                    transform.position += Vector3.right * moveValue * Time.deltaTime;
                }
                else
                {
                    transform.position += Vector3.left * moveValue * Time.deltaTime;
                }
                break;
            case "right":
                if (transform.localPosition.x > origPos.x + moveValue) // Right
                {
                    reached_a = true;
                }
                if (transform.localPosition.x < origPos.x - moveValue && reached_a) // Left
                {
                    reached_b = true;
                    reached_a = false;
                }
                if (reached_a)
                {
                    transform.position += Vector3.left * moveValue * Time.deltaTime;
                }
                else
                {
                    transform.position += Vector3.right * moveValue * Time.deltaTime;
                }
                break;
            case "clock":
                // With timerSwitch 2, the Lerp factor timer/2 climbs from 0 to 1 over the two
                // seconds, so the object eases toward the target and reaches it by the end. The
                // target then advances by 90 degrees.
                if (timer < timerSwitch)
                {
                    timer += Time.deltaTime;
                    Quaternion rotation = Quaternion.AngleAxis(angle_rotate, Vector3.up);
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotation, timer / 2f);
                }
                else
                {
                    angle_rotate += 90;
                    timer = 0;
                }
                break;
            case "clock2":
                if (timer < timerSwitch)
                {
                    timer += Time.deltaTime;
                    Quaternion rotation = Quaternion.AngleAxis(angle_rotate2, Vector3.up);
                    transform.rotation = Quaternion.Lerp(transform.rotation, rotation, timer / 2f);
                }
                else
                {
                    // Mirrors clock with targets 90, 0, -90 and so on, turning the other way.
                    angle_rotate2 -= 90;
                    timer = 0;
                }
                break;
            case "circle1":
                // Orbit of radius moveValue in the x-z plane. At TimeCounter 0 the offset is
                // (moveValue, 0, 0), and a full circle takes about 6.28 seconds.
                float x = Mathf.Cos(TimeCounter);
                float y = 0f;
                float z = Mathf.Sin(TimeCounter);

                transform.localPosition = origPos + new Vector3(x * moveValue, y, z * moveValue);
                break;
            case "circle2":
                float x2 = Mathf.Sin(TimeCounter);
                float y2 = 0f;
                float z2 = Mathf.Cos(TimeCounter);

                // Starts on the opposite phase to circle1.
                transform.localPosition = origPos + new Vector3(x2 * moveValue, y2, z2 * moveValue);
                break;
            case "up":
                // x and y follow the same sine, so the object moves back and forth along a
                // diagonal. The y offset is not scaled and stays within -1 to 1.
                float x3 = Mathf.Sin(TimeCounter);
                float y3 = Mathf.Sin(TimeCounter);
                float z3 = 0f;

                transform.localPosition = origPos + new Vector3(x3 * moveValue, y3, z3 * moveValue);
                break;
            case "up2":
                // Traces an ellipse in the x-y plane with x radius moveValue and y radius 1. At
                // TimeCounter 0 it sits 1 unit above origPos.
                float x4 = Mathf.Sin(TimeCounter);
                float y4 = Mathf.Cos(TimeCounter);
                float z4 = 0f;

                transform.localPosition = origPos + new Vector3(x4 * moveValue, y4, z4 * moveValue);
                break;

        }
    }
}
