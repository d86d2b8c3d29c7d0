/*
 * Controls the player character: each physics step it checks ground contact with a downward ray,
 * applies gravity, reads the on-screen joystick to move a CharacterController, and drives the walk
 * animations and footstep audio. Collisions with tagged objects kill the player, finish the level,
 * slow it, drop floors, cut the scan range, or open doors and gates. Deaths, upgrade points and
 * shrink and scan upgrades persist in PlayerPrefs. The visible robot is a swapped child model
 * whose Animator and AudioSource are rebound on every switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerMovement : MonoBehaviour
{
    private CharacterController cc;
    // current move vector
    private Vector3 moveVec;
    private Vector3 fallVec;
    private Vector3 position;
    /// <summary>
    /// Walking speed in units per second. SetSpeed and Void hits change it, and ResetPose restores
    /// the value copied into initialspeed in Start.
    /// </summary>
    private float speed = 5.0f;
    private float minspeed = 3.0f;
    private float rotateSpeed = 4.0f;
    private Vector3 originalPos;
    private int hitNum;
    private float initialspeed;

    /// <summary>
    /// Time.time at Start. For animationDuration seconds after it, the player walks forward on its
    /// own and input is ignored.
    /// </summary>
    private float startTime;
    private float animationDuration = 1.0f;

    private float zpos;
    private float left;

    //Joystick
    private float h;
    private float v;
    private bool moved;

    //Gravity
    private float gravity = 12f;
    private bool IsGrounded;
    /// <summary>
    /// Bounds of the random percentage shown on the death menu. PlayerDeath narrows them as
    /// deathCount rises, and reaching an exit resets them.
    /// </summary>
    private float RangeCountMax = 100;
    private float RangeCountMin = 80;
    private float verticalVelocity;
    public bool isDead;
    public bool isMoving;

    private bool pressed;
    /// <summary>
    /// Deaths since the last exit, used to pick the death menu variant and the percentage band.
    /// deaths is the persisted count that wraps after three.
    /// </summary>
    public int deathCount;
    public int deaths;

    //Shrink
    public int points;
    public int shrink_charges;
    private float shrinkBack;
    private bool shrinked;
    public float shrink_power;
    public float shrink_time;
    public float scan_time;
    public float max_shrink_power = 0.7f;
    public float max_shrink_time = 3.0f;
    public float max_scan_time = 4.0f;

    //Animator
    Animator animator;
    public ScannerEffectDemo scanner;
    private Scene m_Scene;
    private string sceneName;

    private float initial_shrink_power;
    private float initial_shrink_time;
    private float initial_scan_time;

    //Robot objects
    [SerializeField] private GameObject Robot1;

    AudioSource audioData;
    public int activerobot;
    [SerializeField] private GameObject Robot2;
    [SerializeField] public CameraMotor camera;

    public Image shrinkTimeImage;
    public Image shrinkPowerImage;
    public Image scanTimeImage;

    [SerializeField] private LevelManager levelmanager;
    [SerializeField] private DeathMenu dm;
    private Vector3 movePosition;
    private Rigidbody myRigidbody;
    GameObject[] gate;
    GameObject[] door;
    GameObject character;
    [SerializeField] private Text ShrinkButtonText;
    [SerializeField] private SoundManager soundManager;

    //UNITY ADS
    public UnityAdsScript UnityAds;

    void Start()
    {
        m_Scene = SceneManager.GetActiveScene();
        sceneName = m_Scene.name;

        // Each attempt starts with one shrink charge, and ResetPose refills it.
        shrink_charges = 1;
        cc = GetComponent<CharacterController>();
        startTime = Time.time;
        originalPos = transform.position;
        initialspeed = speed;
        // SwitchRobot runs before any physics step, so animator and audioData, which FixedUpdate
        // uses, are already set.
        if (PlayerPrefs.HasKey("robot"))
        {
            SwitchRobot(PlayerPrefs.GetInt("robot"));
        } else
        {
            SwitchRobot(1);
        }

        // Camera, scanner and button text are wired only in the scene named "scene".
        if (sceneName == "scene")
        {
            camera.lookAt = cc.transform;
            scanner.ScannerOrigin = cc.transform;
            ShrinkButtonText.text = shrink_charges.ToString() + " LEFT";
        }

        shrinked = false;
        initial_shrink_power = 0.1f;
        initial_shrink_time = 1f;
        initial_scan_time = 2f;

        // Saved upgrades override the defaults just set, and a missing key falls back to them;
        // e.g. with no saves, shrink power is 0.1.
        if (PlayerPrefs.HasKey("shrink_pw"))
        {
           shrink_power = PlayerPrefs.GetFloat("shrink_pw");
        } else
        {
           shrink_power = initial_shrink_power;
        }

        if (PlayerPrefs.HasKey("shrink_tm"))
        {
           shrink_time = PlayerPrefs.GetFloat("shrink_tm");
        } else
        {
           shrink_time = initial_shrink_time;
        }

        if (PlayerPrefs.HasKey("scan_tm"))
        {
           scan_time = PlayerPrefs.GetFloat("scan_tm");
        } else
        {
           scan_time = initial_scan_time;
        }

        if (PlayerPrefs.HasKey("points"))
        {
            points = PlayerPrefs.GetInt("points");
        } else
        {
            points = 0;
        }

        // With no saved key, deaths keeps its serialized value.
        if (PlayerPrefs.HasKey("deaths"))
        {
            deaths = PlayerPrefs.GetInt("deaths");
        }
    }


    void FixedUpdate()
    {
        float deltaTime = Time.fixedDeltaTime;
        // In the menu scene the robot walks forward at speed with no joystick input or pause
        // check.
        if (sceneName == "menu")
        {
            moveVec = Vector3.zero;
            moveVec.x = 0;
            moveVec.y = 0;
            moveVec.z = speed;
            // Apply gravity
            if (cc.isGrounded)
            {
                verticalVelocity = -0.5f;
            }
            else
            {
                verticalVelocity -= gravity * deltaTime;
            }
            cc.Move(moveVec * deltaTime);
            animator.SetBool("Walk Forward", true);

            if (!audioData.isPlaying)
            {
                StartCoroutine(PlaySound());
            }
        } else
        {
            // The ray is 1 unit long from the pivot. It runs before the dead and pause returns, so
            // ground state stays current and vertical velocity is zeroed as soon as ground is
            // found.
            if (Physics.Raycast(transform.position, Vector3.down, 1f))
            {
                IsGrounded = true;
                verticalVelocity = 0f;
            }
            else
            {
                IsGrounded = false;
            }

            if (isDead == true)
            {
                return;
            }

            if (levelmanager.pause == true)
            {
                return;
            }

            // Intro walk: forward at 2 units per second for the first second after Start, before
            // any input or gravity handling.
            if (Time.time - startTime < animationDuration)
            {
                cc.Move(Vector3.forward * 2 * deltaTime);

                return;
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                DeleteSaves();
            }

            if (Input.GetKeyDown(KeyCode.E))
            {
                Shrink();
            }

            // Counts seconds since the shrink. Once past shrink_time, the scale returns to 1 on
            // every axis.
            if (shrinked)
            {
                shrinkBack += deltaTime;
                if (shrinkBack > shrink_time)
                {
                    gameObject.transform.localScale = new Vector3(1, 1, 1);
                    shrinkBack = 0f;
                    shrinked = false;
                }
            }

            // Falling speed grows by 12 units per second each second; e.g. after half a second in
            // the air, verticalVelocity is about -6.
            if (IsGrounded == false)
            {
                verticalVelocity -= gravity * deltaTime;
                fallVec.y = verticalVelocity;
                cc.Move(fallVec * deltaTime);
            }
            

            // reset motion vector
            moveVec = Vector3.zero;
            v = UltimateJoystick.GetVerticalAxis("Movement");
            // The horizontal axis is negated and used as local z, while the vertical axis becomes
            // local x. TransformDirection then turns both into world space by the player's
            // rotation.
            h = UltimateJoystick.GetHorizontalAxis("Movement") * -1;

            // On the tutorial level, input is zeroed until the second step is reached. The first
            // joystick touch after that marks the third step.
            if (levelmanager.currentLevel == 0)
            {

                if (levelmanager.tutorialsecondStep && !levelmanager.tutorialsthirdStep)
                {
                    if (UltimateJoystick.GetJoystickState("Movement"))
                    {
                        levelmanager.tutorialsthirdStep = true;
                    }
                }

                if (!(levelmanager.tutorialsecondStep))
                {
                    h = 0;
                    v = 0;
                }
            }

            if (h != 0 || v != 0)
            {
                moveVec = new Vector3(v, 0, h);
                moveVec = transform.TransformDirection(moveVec);
                moveVec.x = moveVec.x * speed;
                moveVec.z = moveVec.z * speed;
                // On grounded steps the ray check has set verticalVelocity to 0, so this adds no
                // vertical motion.
                moveVec.y = verticalVelocity;
                isMoving = true;
                cc.Move(moveVec * deltaTime);

                // The backward animation plays only for negative vertical input; any sideways
                // input plays the forward walk. The sound coroutine starts only when no clip is
                // playing, so steps do not restart it.
                if (v > 0.1f)
                {
                    animator.SetBool("Walk Forward", true);

                    if (!audioData.isPlaying)
                    {
                        StartCoroutine(PlaySound());
                    }
                }

                if (v < -0.1f)
                {
                    animator.SetBool("Walk Backward", true);
                    if (!audioData.isPlaying)
                    {
                        StartCoroutine(PlaySound());
                    }
                }

                if (h > 0.1f)
                {
                    animator.SetBool("Walk Forward", true);
                    if (!audioData.isPlaying)
                    {
                        StartCoroutine(PlaySound());
                    }
                }

                if (h < -0.1f)
                {
                    animator.SetBool("Walk Forward", true);
                    if (!audioData.isPlaying)
                    {
                        StartCoroutine(PlaySound());
                    }
                }
            }

            // Both walk flags clear only when both axes are exactly zero.
            if (h == 0 && v == 0)
            {
                animator.SetBool("Walk Forward", false);
                animator.SetBool("Walk Backward", false);
            }
        }

        // Checked in every scene; a fall below -1.5 is one death, as a hit is.
        if (transform.position.y < -1.5 && isDead == false)
        {
            soundManager.HitEnemy();
            PlayerDeath("fall");
        }


    }

    public void SetSpeed(float modifier)
    {
        // Sets speed from a base of 5, not from the current value; e.g. modifier 2 gives 7 however
        // often it is called.
        speed = 5f + modifier;
    }

    private void OnControllerColliderHit(ControllerColliderHit hit)
    {

        string tag = hit.gameObject.tag;
        // Death triggers only once while alive. Objects tagged Enemy are then made visible, and
        // the hit sound plays, which SoundManager limits to once until ResetHits.
        if (tag == "Enemy" || tag == "MovingEnemy")
        {
            if (isDead == false)
            {
               PlayerDeath("enemy");
            }
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject i in enemies)
            {
                i.GetComponent<MeshRenderer>().enabled = true;
            }
            soundManager.HitEnemy();
        }

        // Reaching an exit resets the death streak and percentage band, and awards a point only
        // while the saved level is below the next one. With currentLevel 3 and saved level 3, next
        // level 4 is higher and a point is added; with saved level 5, none is.
        if (tag == "Exit" || tag == "GateDisabled")
        {
            deathCount = 0;
            RangeCountMax = 100;
            RangeCountMin = 90;

            int nextlevel = levelmanager.currentLevel + 1;

            if (PlayerPrefs.GetInt("level") < nextlevel || !PlayerPrefs.HasKey("level"))
            {
                points = points + 1;
            }
            levelmanager.exited = true;
            levelmanager.pause = true;
            levelmanager.ShowInfo();
            soundManager.LevelEnd();
        }

        if (tag == "Void")
        {
            // Void contact drops speed to minspeed once. Further hits while already at 3 change
            // nothing.
            if (speed > minspeed)
            {
                hitNum = hitNum + 1;

                speed = minspeed;
            }
        }

        if (tag == "FallingFloor")
        {
            StartCoroutine(FallingFloor(hit.gameObject));
            // Retagging stops later contacts with the same floor from starting more coroutines.
            hit.gameObject.tag = "Untagged";
        }

        if (tag == "Blind")
        {
            scanner.ScanRange = 5f;
            soundManager.HitBlinder();
        }

        if (tag == "Opener")
        {
            door = GameObject.FindGameObjectsWithTag("DoorClosed");
            // sharedMaterial is changed, so every object using that material turns green, not only
            // this opener.
            hit.gameObject.GetComponent<Renderer>().sharedMaterial.color = Color.green;
            foreach (GameObject i in door)
            {
                // Closed doors are lifted to height 5 rather than disabled.
                i.transform.position = new Vector3(i.transform.position.x, 5f, i.transform.position.z);
            }
            soundManager.HitOpener();
        }

        if (tag == "ExitActivator")
        {
            gate = GameObject.FindGameObjectsWithTag("GateDisabled");
            hit.gameObject.GetComponent<Renderer>().sharedMaterial.color = Color.green;
            // Only the first GateDisabled object is activated, and it must have at least three
            // children. With no such object, gate[0] throws.
            gate[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
            gate[0].transform.GetChild(1).gameObject.SetActive(true);
            gate[0].transform.GetChild(0).gameObject.GetComponent<Renderer>().sharedMaterial.color = new Color32(255, 146, 146, 255);
            gate[0].transform.GetChild(2).gameObject.GetComponent<Renderer>().sharedMaterial.color = new Color32(255, 146, 146, 255);
            soundManager.OpenGates();
        }
    }

    public void PlayerDeath(string reason)
    {
        isDead = true;
        deathCount += 1;
        deaths = deaths + 1;
        // deaths is saved before the wrap, so the third death stores 3 and then deletes the key,
        // leaving 0.
        PlayerPrefs.SetInt("deaths", deaths);

        if (deaths >= 3)
        {
            deaths = 0;
            PlayerPrefs.DeleteKey("deaths");
        }

        scanner.ScanRange = 55f;
        levelmanager.pause = true;
        // The first death in a streak shows the nooffer menu; later ones show offer.
        if (deathCount > 1)
        {
            dm.ShowMenu("offer");

        } else
        {
            dm.ShowMenu("nooffer");
        }

        // A reason other than these three leaves deathReason.text as it was, and the sentence
        // below is appended to it.
        switch (reason)
        {
            case "enemy":
                dm.deathReason.text = "You were hit.";
                break;
            case "notime":
                dm.deathReason.text = "Your time is gone.";
                break;
            case "fall":
                dm.deathReason.text = "You have fallen.";
                break;
        }
        // Bands overwrite in order, so the last threshold passed wins: deathCount 6 passes 1, 2
        // and 5 and ends with 40 to 60.
        if (deathCount > 1)
        {
            RangeCountMin = 80;
            RangeCountMax = 85;
        }

        if (deathCount > 2)
        {
            RangeCountMin = 60;
            RangeCountMax = 80;
        }
        if (deathCount > 5)
        {
            RangeCountMin = 40;
            RangeCountMax = 60;
        }
        if (deathCount > 7)
        {
            RangeCountMin = 20;
            RangeCountMax = 40;
        }
        if (deathCount > 10)
        {
            RangeCountMin = 10;
            RangeCountMax = 20;
        }
        if (deathCount > 13)
        {
            RangeCountMin = 5;
            RangeCountMax = 10;
        }

        // Float Random.Range picks a value within the band, printed with two decimals.
        dm.deathReason.text += " You died less than " + Random.Range(RangeCountMin, RangeCountMax).ToString("F2") + "% players, keep trying!";

        animator.SetBool("Walk Forward", false);
        animator.SetBool("Die", true);
    }
    public void ResetPose()
    {
        //Perkrauna po mirties pozicija
        cc.enabled = false;
        transform.position = originalPos;
        transform.rotation = Quaternion.Euler(Vector3.zero);
        cc.enabled = true;
        speed = initialspeed;
        isDead = false;

        shrink_charges = 1;

        animator.SetBool("Walk Forward", false);
        animator.SetBool("Die", false);
        shrinked = false;
        soundManager.ResetHits();
        scanner.ScanRange = 55f;
        ShrinkButtonText.text = "LEFT: " + shrink_charges;
    }
    /// <summary>
    /// The wait only keeps this coroutine alive for the clip length. Callers avoid overlap by
    /// checking isPlaying first.
    /// </summary>
    IEnumerator PlaySound()
    {
        audioData.Play();
        yield return new WaitForSeconds(audioData.clip.length);
    }

    IEnumerator FallingFloor(GameObject g)
    {

        // The floor drops 10 units two seconds after contact, unless it is already at or below
        // -10.
        yield return new WaitForSeconds(2);
        if (g.transform.position.y > -10f)
        {
            g.transform.position = new Vector3(g.transform.position.x, g.transform.position.y - 10f, g.transform.position.z);
        }


    }

    public void Shrink()
    {
        // Shrinking needs no active shrink and a spare charge. With shrink power 0.1, each axis of
        // scale goes from 1 to 0.9 until FixedUpdate restores it.
        if (shrinked == false)
        {
            if (shrink_charges > 0)
            {
                soundManager.ShrinkSound();
                Vector3 shrinkAmount = new Vector3(shrink_power, shrink_power, shrink_power);
                gameObject.transform.localScale -= shrinkAmount;
                shrinked = true;
                shrink_charges -= 1;
                ShrinkButtonText.text = shrink_charges.ToString() + " LEFT";
            }

        }

    }
    public void IncShrink_Power(float pw)
    {
        // Each upgrade costs one point and is refused at or above its cap. The cap is checked
        // before adding, so shrink power 0.65 plus 0.1 ends at 0.75.
        if (points > 0)
        {
            if (shrink_power < max_shrink_power)
            {
                shrink_power += pw;
                points -= 1;
                levelmanager.SetFills();
            }
        }
    }

    public void IncShrink_Time(float time)
    {
        if (points > 0)
        {
            if (shrink_time < max_shrink_time)
            {
                shrink_time += time;
                points -= 1;
                levelmanager.SetFills();
            }
        }
    }

    public void IncScan_Time(float scanTime)
    {
        if (points > 0)
        {
            if (scan_time < max_scan_time)
            {
                scan_time += scanTime;
                points -= 1;
                levelmanager.SetFills();
            }
        }
    }


    public void ResetStats()
    {
        // Refunds as many points as the saved level, or 1 with none, and restores the defaults set
        // in Start, so it relies on Start having run.
        if (PlayerPrefs.HasKey("level"))
        {
            points = PlayerPrefs.GetInt("level");
        }
        else
        {
            points = 1;
        }

        scan_time = initial_scan_time;
        shrink_power = initial_shrink_power;
        shrink_time = initial_shrink_time;
        levelmanager.SetFills();

    }

    public void SwitchRobot(int n)
    {
        // The old model is destroyed and a new one is parented under the player at its position.
        // Any n other than 1 or 2 instantiates no model.
        if (character != null)
        {
            Destroy(character);
        }
        activerobot = n;
        if (n == 1)
        {
            character = Instantiate(Robot1, this.transform.position, Quaternion.identity);
        }

        if (n == 2)
        {
            character = Instantiate(Robot2, this.transform.position, Quaternion.identity);
        }

        // Animator, Rigidbody and AudioSource come from the new model, so the previous robot's
        // references are replaced here.
        animator = character.GetComponent<Animator>();
        character.transform.parent = gameObject.transform;
        myRigidbody = character.GetComponent<Rigidbody>();
        audioData = character.GetComponent<AudioSource>();
    }

    public void DeleteSaves()
    {
        // Clears every saved key, including robot, points, upgrades, deaths and level.
        PlayerPrefs.DeleteAll();
    }
}
