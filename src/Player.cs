/*
 * Drives a first-person player in Unity. Each frame, Update refreshes the HUD and derived values,
 * culls distant walls and ceilings, applies the current status effect, reads look and jump input,
 * and casts rays for ground, ladders and interactable objects. FixedUpdate moves the body and
 * applies any jump queued during Update. The order inside Update matters: UpdateVariables resets
 * curSpeed and camSpeedMultiplier before StatusEffects scales them for that frame. The state field
 * (normal, climbing, stunned, god, dead) and the status field (one active effect) are read across
 * the movement, jumping, camera and raycasting code, and decide which of them act. Ladder
 * mounting, dismounting and grounding all toggle the same Rigidbody flags, and status effects end
 * through Invoke by method name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// PlayFootSteps plays its clips through GetComponent&lt;AudioSource&gt;(), so this attribute makes
/// Unity add an AudioSource whenever the component is added.
/// </summary>
[RequireComponent(typeof(AudioSource))]

public class Player : MonoBehaviour
{
    /// <summary>
    /// Current movement mode. UpdateVariables sets dead when health reaches zero, LadderRaycasting
    /// sets climbing, DismountLadder and GroundRaycasting return it to normal, and InflictStun
    /// switches to stunned and back. In god mode Movement switches to free flight and jumping is
    /// disabled.
    /// </summary>
    public States state;
    /// <summary>
    /// Per-frame factor applied to shakeAmount while it stays above 0.2, and GetShake overwrites
    /// it. At 0.925 a shake of 1 falls below 0.2 after 21 frames (0.925^21 ≈ 0.19) and is then cut
    /// to zero.
    /// </summary>
    private float shakeDecrement = 0.925f;
    /// <summary>
    /// The camera rests playerheight / 2 above the transform. The value also sets the length of
    /// Movement's downward probe ray and the vertical offsets of the ladder rays.
    /// </summary>
    [Range(0.0f, 3.0f)]
    public float playerheight;
    /// <summary>
    /// Jumping requests a jump in Update, and JumpingInPhysicsFrame carries it out in FixedUpdate
    /// and resets it to none, so one request gives one impulse however many frames pass between
    /// physics steps.
    /// </summary>
    private enum typesOfJump { none, groundJump, midairJump }
    private typesOfJump jumpNextPhysicsFrame = typesOfJump.none;

    /// <summary>
    /// Base move speed. curSpeed is recomputed from it every frame as speed * multiplier[5] from
    /// PlayerStats.
    /// </summary>
    public float speed;
    /// <summary>
    /// Multiplies the per-frame camera axis values in CameraLook. It is not scaled by
    /// Time.deltaTime.
    /// </summary>
    public float mouseSensitivity;
    [Header("Sounds")]
    public AudioClip[] footsteps;

    /// <summary>
    /// Set every frame while webbed and cleared when webbing ends. FixedUpdate skips Movement while
    /// it is true.
    /// </summary>
    [HideInInspector]
    public bool prohibitMovement;
    /// <summary>
    /// While true, Update stops calling CameraLook and Jumping and pins the camera to
    /// lockCameraRotation each frame.
    /// </summary>
    [HideInInspector]
    public bool prohibitCam;

    /// <summary>
    /// Held true every frame by the slow effect and cleared by RevertStatusEffect when the slow
    /// ends.
    /// </summary>
    [HideInInspector]
    public bool prohibitAttack;

    /// <summary>
    /// Raised by TriggerFoV. While it is set, UpdateVariables widens the field of view toward 70,
    /// clears the flag on reaching 70, and afterwards narrows the view back to 60.
    /// </summary>
    [HideInInspector]
    public bool triggerFov;

    /// <summary>
    /// Written by GroundRaycasting. It chooses between a ground jump and a midair jump, gates
    /// footsteps and refills extra jumps.
    /// </summary>
    [HideInInspector]
    public bool isGrounded;

    /// <summary>
    /// Derived from input in Movement rather than from actual displacement, so it stays true when a
    /// wall blocks the step. Slow and webbed force it false each frame.
    /// </summary>
    [HideInInspector]
    public bool isMoving;
    /// <summary>
    /// True while a PlayFootSteps coroutine is waiting, so only one footstep coroutine runs at a
    /// time.
    /// </summary>
    private bool steppingFoot;

    [HideInInspector]
    public bool dynamicCameraMovement;

    /// <summary>
    /// The "PlayerCam" child, found in Start. It carries the player Animator and the "WeaponCam"
    /// and "StatusOverlay" children.
    /// </summary>
    [HideInInspector]
    public GameObject cam;

    /// <summary>
    /// Speed actually used this frame. UpdateVariables resets it from speed, then StatusEffects
    /// divides it by 3 when slowed or doubles it when burned.
    /// </summary>
    private float curSpeed;
    /// <summary>
    /// Accumulated camera angles in degrees. pitch is clamped on every CameraLook, and yaw only
    /// while climbing.
    /// </summary>
    private float pitch;
    private float yaw;
    /// <summary>
    /// Reset to 1 each frame and cut to 0.33 by the webbed effect, which slows turning to a third.
    /// </summary>
    private float camSpeedMultiplier;
    /// <summary>
    /// Current shake strength. GetShake adds to it and UpdateVariables decays it.
    /// </summary>
    private float shakeAmount;

    /// <summary>
    /// Input differences (right minus left, forward minus back) taken from the remappable axis
    /// table. LadderRaycasting also rewrites verVal for climbing.
    /// </summary>
    private float horVal;
    private float verVal;

    [HideInInspector]
    public float shakeVal;

    private Rigidbody rb;
    private Transform tf;

    /// <summary>
    /// Used as a set of the ability names present at this refresh. The stored value is always 1,
    /// and only the presence of a key is read.
    /// </summary>
    private Dictionary<string,float> abilityDictionary = new Dictionary<string, float>();
    /// <summary>
    /// Direction of the last Movement step, clamped to length 1 outside god mode. Jumps also push
    /// along it at 7 velocity units per unit of length.
    /// </summary>
    private Vector3 movementVector;

    private Text InteractText;
    private Text txt;
    private Text txtChild;
    private Text txtAbility;

    private Text hudHealthText;
    private Slider hudHealthSlider;

    private GameObject inspectBox;

    /// <summary>
    /// Euler angles written to the camera every frame while camera control is prohibited or the
    /// player is dead. They are captured on death and when an NPC dialogue starts.
    /// </summary>
    [HideInInspector]
    public Vector3 lockCameraRotation;

    /// <summary>
    /// Normal of the ladder face hit on mounting. The ladder rays aim against it while climbing,
    /// the hands face along it, and a jump off the ladder pushes along it.
    /// </summary>
    [HideInInspector]
    public Vector3 ladderHitNormal;

    /// <summary>
    /// Active effect, at most one at a time. ApplyStatusEffect sets it and RevertStatusEffect
    /// returns it to normal.
    /// </summary>
    [HideInInspector]
    public Effects status;
    private GameObject statusObject;
    private ItemDatabase idb;
    private Animator cursorAnim;
    private Animator playerAnim;
    /// <summary>
    /// Frames left before a ladder can be grabbed again. UpdateVariables lowers it by one every
    /// frame, and jumping off a ladder sets it to 22.
    /// </summary>
    private float laddercd;

    /// <summary>
    /// Yaw limits 120 degrees either side of the yaw held when a ladder is mounted. They apply only
    /// in the climbing state.
    /// </summary>
    private float yawClampMin;
    private float yawClampMax;

    private PlayerStats stats;
    /// <summary>
    /// Midair jumps left. It is refilled from stats.extJumps on every Jumping call while grounded
    /// and drops by one per midair jump.
    /// </summary>
    private int tempExtJumps;

    private PossibleRooms mappr;

    /// <summary>
    /// Detached from the player in Start and shown only while climbing, placed on the rungs nearest
    /// the camera.
    /// </summary>
    [HideInInspector]
    public GameObject ladderHandLeft;
    [HideInInspector]
    public GameObject ladderHandRight;

    /// <summary>
    /// Supplies the allWalls and allCeilings lists that OptimizationSpecifics culls.
    /// </summary>
    private GenerateMap GM;
    /// <summary>
    /// stats must be cached before RevertStatusEffect runs, and statusObject must be found first
    /// because that call hides it. The call also leaves status at normal.
    /// </summary>
    void Start()
    {
        state = States.normal;
        stats = GetComponent<PlayerStats>();
        // Locks and hides the cursor so mouse movement drives CameraLook.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        tf = GetComponent<Transform>();
        rb = GetComponent<Rigidbody>();
        cam = tf.Find("PlayerCam").gameObject;
        statusObject = cam.transform.Find("StatusOverlay").gameObject;
        RevertStatusEffect();
        curSpeed = speed;

        // Only the interact label is optional, and SetInteractText checks it for null. The other
        // HUD lookups below expect their objects to exist.
        if (GameObject.Find("InteractText") != null)
        {
            InteractText = GameObject.Find("InteractText").GetComponent<Text>();
        }

        GM = FindObjectOfType<GenerateMap>();
        idb = GameObject.Find("MainControl").GetComponent<ItemDatabase>();

        txt = GameObject.Find("Canvas").transform.Find("Hud").Find("Text").GetComponent<Text>();
        txtChild = txt.transform.Find("Text Percents").GetComponent<Text>();
        txtAbility = txt.transform.parent.Find("StatBox (1)").Find("Ability Text").GetComponent<Text>();

        hudHealthText = GameObject.Find("Canvas").transform.Find("PlayerHud").Find("HealthText").GetComponent<Text>();

        hudHealthSlider = GameObject.Find("Canvas").transform.Find("PlayerHud").Find("Slider").GetComponent<Slider>();
        inspectBox = GameObject.Find("Canvas").transform.Find("PlayerHud").Find("InspectBox").gameObject;

        GameObject cursor = GameObject.Find("Canvas").transform.Find("Cursor").gameObject;
        cursorAnim = cursor.GetComponent<Animator>();
        playerAnim = cam.GetComponent<Animator>();

        //Ladder
        ladderHandLeft  = GameObject.Find("LadderHandL").gameObject;
        ladderHandRight = GameObject.Find("LadderHandR").gameObject;
        // Unparented so the hands stay where LadderRaycasting places them in world space instead
        // of following the player's turning.
        ladderHandLeft.transform.parent = null;
        ladderHandRight.transform.parent = null;
        ladderHandLeft.SetActive(false);
        ladderHandRight.SetActive(false);
    }
    /// <summary>
    /// UpdateVariables runs before StatusEffects, so effects scale freshly reset speed values
    /// instead of compounding. Camera and jump input are read only when camera control is allowed
    /// and the player is alive, while Raycasting runs in every state.
    /// </summary>
    void Update()
    {
        UpdateVariables();
        OptimizationSpecifics();
        StatusEffects();

        if (!prohibitCam && state != States.dead)
        {
            // Camera look waits for the static GenerateMap.haltAllGeneration flag. FixedUpdate
            // gates Movement on the same flag.
            if (GenerateMap.haltAllGeneration)
            {
                CameraLook();
            }
            // The same slow, webbed and god exclusions guard JumpingInPhysicsFrame in FixedUpdate.
            if (status != Effects.slow && status != Effects.webbed && state != States.god)
            {
                Jumping();
            }
        }
        else
        {
            // Covers both a prohibited camera and death, holding the view at the stored angles.
            cam.transform.eulerAngles = lockCameraRotation;
        }

        Raycasting();
    }

    /// <summary>
    /// Movement runs only in the normal and god states, so climbing, stunned and dead players do
    /// not walk. Inside FixedUpdate, Time.deltaTime returns the fixed step.
    /// </summary>
    void FixedUpdate()
    {
        if (!prohibitMovement && GenerateMap.haltAllGeneration)
        {
            if (state == States.normal || state == States.god)
            {
                Movement();
            }
        }
        if (status != Effects.slow && status != Effects.webbed && state != States.god)
        {
            JumpingInPhysicsFrame();
        }
    }

    /// <summary>
    /// Recomputes per-frame values and the HUD, handles death, decays the shake and eases the field
    /// of view.
    /// </summary>
    void UpdateVariables()
    {
        // Reset every frame so StatusEffects can scale it without compounding. The ladder cooldown
        // is counted down in the same pass.
        camSpeedMultiplier = 1;

        //states
        laddercd--;

        PlayerStats plrstats = GetComponent<PlayerStats>();

        //update ui
        curSpeed = speed * plrstats.multiplier[5];
        // final[1] is shown over final[0] and feeds the death check below, and final[2] to
        // final[4] are the other stats. The speed line shows curSpeed before StatusEffects scales
        // it this frame, and the 0.14224 factor is applied only to the displayed figure.
        txt.text = "-Player Stats-" +
            "\nHealth: " + plrstats.final[1].ToString() + " / " + plrstats.final[0].ToString() +
            "\nAttack: " + plrstats.final[2].ToString() +
            "\nDefense: " + plrstats.final[3].ToString() +
            "\nSpeed: " + (curSpeed * .14224F).ToString("F2") + " m/s" + 
            "\nLuck: " + plrstats.final[4].ToString()
            ;
        // The bonus entries follow the row order of the stat lines above: indices 0, 2, 3, 5 and 4
        // for health, attack, defense, speed and luck.
        txtChild.text = "-Items-\n(" + plrstats.bonus[0] + "%)\n(" + plrstats.bonus[2] + "%)\n(" + plrstats.bonus[3] + "%)\n(" + plrstats.bonus[5] + "%)\n(" + plrstats.bonus[4] + "%)";
        // The ability list is rebuilt only on every fifth frame.
        if (Time.frameCount % 5 == 0)
        {
            txtAbility.text = CreateSpecialAbilitiesString();
        }

        // Death stores the camera angle that Update then holds, makes the rigidbody kinematic
        // without gravity, plays Die with root motion and opens the statistics screen. The block
        // runs on every frame that health stays at or below zero.
        if (plrstats.final[1] <= 0)
        {
            lockCameraRotation = cam.transform.eulerAngles;
            state = States.dead;
            cam.transform.Find("WeaponCam").GetComponent<Camera>().enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Collider>().enabled = true;
            playerAnim.SetTrigger("Die");
            playerAnim.applyRootMotion = true;
            DreamStatistics.ShowStats(false, false);
        }

        // Above 0.2 the shake decays by shakeDecrement per frame. Below it the shake stops and the
        // camera is put back at its rest height.
        if (shakeAmount > 0.2F)
        {
            shakeAmount *= shakeDecrement;
        }
        else
        {
            shakeAmount = 0F;
            cam.transform.position = tf.position + new Vector3(0f, playerheight / 2, 0f);
        }
        // A random offset within ±shakeAmount, applied to the camera in CameraLook.
        shakeVal = Random.Range(-shakeAmount, shakeAmount);

        // The field-of-view easing runs only once Timer.totalSeconds is positive. At 200 degrees
        // per second the swing from 60 to 70 takes about 0.05 s, and the first frame at or below
        // 60 snaps the view to exactly 60.
        if (Timer.totalSeconds > 0)
        {
            if (triggerFov)
            {
                if (cam.GetComponent<Camera>().fieldOfView < 70)
                {
                    cam.GetComponent<Camera>().fieldOfView += 200 * Time.deltaTime;
                }
                else
                {
                    triggerFov = false;
                }
            }
            else
            {
                if (cam.GetComponent<Camera>().fieldOfView > 60)
                {
                    cam.GetComponent<Camera>().fieldOfView -= 200 * Time.deltaTime;
                }
                else
                {
                    cam.GetComponent<Camera>().fieldOfView = 60;
                }
            }
        }

        // Slowed and webbed players count as not moving for footsteps and for any other reader of
        // isMoving.
        if (status == Effects.slow || status == Effects.webbed)
        {
            isMoving = false;
        }
    }

    /// <summary>
    /// Every 30th frame, Wall components are enabled only within 125 units of the player. Every
    /// 40th frame the same is done for Ceiling components within 75 units, together with the Wall
    /// on the same object. Only the components are toggled and the objects stay active. Null
    /// entries are skipped, and each ceiling must also carry a Wall component.
    /// </summary>
    void OptimizationSpecifics()
    {
        int currentFrame = Time.frameCount;
        if (currentFrame % 30 == 0)
        {
            foreach (Wall w in GM.allWalls)
            {
                if (w != null)
                {
                    if (Vector3.Distance(this.transform.position, w.transform.position) > 125)
                    {
                        w.enabled = false;
                    }
                    else
                    {
                        w.enabled = true;
                    }
                }
            }
        }
        if (currentFrame % 40 == 0)
        {
            foreach (Ceiling c in GM.allCeilings)
            {
                if (c != null)
                {
                    if (Vector3.Distance(this.transform.position, c.transform.position) > 75)
                    {
                        c.enabled = false;
                        c.GetComponent<Wall>().enabled = false;
                    }
                    else
                    {
                        c.enabled = true;
                        c.GetComponent<Wall>().enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the movement axes, moves the transform directly rather than through the rigidbody, and
    /// starts footsteps. Outside god mode a step is taken unless a forward ray hits something named
    /// with "Wall" or a downward probe ahead hits something named with "Land".
    /// </summary>
    void Movement()
    {
        horVal = MenuCreation.controlDictionaryAxisValues["Right"] - MenuCreation.controlDictionaryAxisValues["Left"];
        verVal = MenuCreation.controlDictionaryAxisValues["Forward"] - MenuCreation.controlDictionaryAxisValues["Down"];
        // While item 31 is held, input is replaced by a forced forward walk, and each physics step
        // re-adds a shake of 1 with a decrement of 0.1. Each frame then cuts the shake to a tenth,
        // so it does not build up.
        if (PlayerSpecialAbilities.CheckItem(31))
        {
            horVal = 0;
            verVal = 1;
            GetShake(1f, .1f);
        }

        Vector3 frontMovement;
        Vector3 sideMovement;
        if (state != States.god)
        {
            frontMovement = tf.forward * verVal;
            sideMovement = tf.right * horVal;
            // Clamping keeps diagonal input from being faster: forward plus right has length 1.414
            // and is cut to 1.
            movementVector = Vector3.ClampMagnitude(frontMovement + sideMovement, 1);
            // The ray's length equals the unclamped input length, so with no input it has length
            // zero.
            Ray checkerRay = new Ray(this.transform.position, movementVector);
            // The probe starts 2.2 units ahead of the camera along the move and 1.5 units up, then
            // casts down playerheight * 1.5. With playerheight 2 and no shake it starts 2.5 above
            // the transform and reaches 0.5 below it.
            Ray sideRay = new Ray(cam.transform.position + movementVector * 2.2F + this.transform.up * 1.5f, Vector3.down);
            RaycastHit hitInfo;
            RaycastHit hitInfo2;
            if (!Physics.Raycast(checkerRay, out hitInfo, (frontMovement + sideMovement).magnitude * 1))
            {
                if (!Physics.Raycast(sideRay, out hitInfo2, playerheight * 1.5f))
                {
                    tf.position += movementVector * (curSpeed * Time.deltaTime);
                }
                else
                {
                    if (!hitInfo2.collider.name.Contains("Land"))
                    {
                        if (!hitInfo2.collider.name.Contains("Ceiling"))
                        {
                            tf.position += movementVector * (curSpeed * Time.deltaTime);
                        }
                        else
                        {
                            tf.position += movementVector * (curSpeed * Time.deltaTime);
                        }
                    }
                }
            }
            else
            {
                // A forward hit blocks the step only if the collider's name contains "Wall".
                if (!hitInfo.collider.name.Contains("Wall"))
                {
                    tf.position += movementVector * (curSpeed * Time.deltaTime);
                }
            }

        }
        else
        {
            // God mode flies along the camera's own axes, so looking up while walking forward
            // climbs. The infinite clamp below leaves the vector unchanged, so diagonal input is
            // about 1.41 times faster.
            frontMovement = cam.transform.forward * verVal;
            sideMovement = cam.transform.right * horVal;
            // In god mode the Jump key and LeftControl fly straight up and down, independent of
            // where the camera faces.
            if (Input.GetKey(MenuCreation.kbKey["Jump"]))
            {
                tf.position += Vector3.up * curSpeed * Time.deltaTime;
            }
            if (Input.GetKey(KeyCode.LeftControl))
            {
                tf.position -= Vector3.up * curSpeed * Time.deltaTime;
            }
            movementVector = Vector3.ClampMagnitude(frontMovement + sideMovement, float.PositiveInfinity);
            tf.position += movementVector * (curSpeed * Time.deltaTime);
        }

        isMoving = (frontMovement != Vector3.zero || sideMovement != Vector3.zero);
        // A footstep coroutine starts only on the ground and only when none is already waiting.
        if (isMoving && isGrounded && !steppingFoot)
        {
            StartCoroutine(PlayFootSteps());
        }

    }

    /// <summary>
    /// Called from Update and again from LadderRaycasting while on a ladder. On the ground it
    /// refills extra jumps and queues a ground jump. In the air it adds 13.75 units/s² of downward
    /// acceleration per call, and a jump press either leaves a ladder or queues a midair jump.
    /// </summary>
    void Jumping()
    {
        float jumpMultiplier = 15 * stats.jumpHeightMultiplier;
        bool isJumping = MenuCreation.controlDictionary["Jump"];
        if (isGrounded)
        {
            tempExtJumps = stats.extJumps;
            if (isJumping)
            {
                jumpNextPhysicsFrame = typesOfJump.groundJump;
            }
        }
        else
        {
            float extraGravity = 13.75f;
            rb.AddForce(Vector3.down * extraGravity, ForceMode.Acceleration);
            if (isJumping)
            {
                // DismountLadder makes the rigidbody non-kinematic first, which the two velocity
                // changes need. They push 10 units away from the ladder face and 10 up, and
                // laddercd then blocks regrabbing for 22 frames.
                if (state == States.climbing)
                {
                    DismountLadder();
                    rb.AddForce(ladderHitNormal * 10 * 1, ForceMode.VelocityChange);
                    rb.AddForce(Vector3.up * 10, ForceMode.VelocityChange);
                    laddercd = 22;
                }
                else
                {
                    //mid air jump
                    if (tempExtJumps > 0)
                    {
                        // Queued only while a midair jump is left. The count drops when the jump
                        // is applied in the physics step.
                        jumpNextPhysicsFrame = typesOfJump.midairJump;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Velocity is zeroed before each jump, so jump height does not depend on falling speed. The
    /// upward change is 15 * jumpHeightMultiplier, times 1.25 for a midair jump: a multiplier of
    /// 1.2 gives 18 from the ground and 22.5 in the air. Both add 7 per unit of movementVector
    /// horizontally, and only one jump type can be queued at once.
    /// </summary>
    void JumpingInPhysicsFrame()
    {
        float jumpMultiplier = 15 * stats.jumpHeightMultiplier;

        if (jumpNextPhysicsFrame == typesOfJump.groundJump)
        {
            rb.velocity = Vector3.zero;
            rb.AddForce(Vector3.up * jumpMultiplier, ForceMode.VelocityChange);
            rb.AddForce(movementVector * 7, ForceMode.VelocityChange);
            jumpNextPhysicsFrame = typesOfJump.none;
        }
        if(jumpNextPhysicsFrame == typesOfJump.midairJump)
        {
            rb.velocity = Vector3.zero;
            rb.AddForce(Vector3.up * jumpMultiplier * 1.25f, ForceMode.VelocityChange);
            rb.AddForce(movementVector * 7, ForceMode.VelocityChange);
            tempExtJumps--;
            jumpNextPhysicsFrame = typesOfJump.none;
        }
    }

    /// <summary>
    /// Turns the body by yaw only and the camera by pitch and yaw, then places the camera at half
    /// player height plus the shake offset. This position write overrides the rest position set
    /// earlier in the same frame by UpdateVariables.
    /// </summary>
    void CameraLook()
    {
        float mouseXInput = 0f;
        float mouseYInput = 0f;

        if (state != States.dead)
        {
            // Each direction's value comes from its bindings in the Controls menu.
            mouseXInput = MenuCreation.controlDictionaryAxisValues["Camera Right"] - MenuCreation.controlDictionaryAxisValues["Camera Left"];
            // Camera Down minus Camera Up makes downward input raise pitch, which in Unity's Euler
            // angles tilts the view down.
            mouseYInput = MenuCreation.controlDictionaryAxisValues["Camera Down"] - MenuCreation.controlDictionaryAxisValues["Camera Up"];
        }

        pitch += mouseYInput * (mouseSensitivity * camSpeedMultiplier);
        yaw += mouseXInput * (mouseSensitivity * camSpeedMultiplier);
        // Looking up can go past vertical (to -105) but looking down stops at 85.
        pitch = Mathf.Clamp(pitch, -105f, 85f);

        // While climbing, the body can only turn 120 degrees either side of the facing it had on
        // mounting.
        if (state == States.climbing)
        {
            yaw = Mathf.Clamp(yaw, yawClampMin, yawClampMax);
        }

        tf.eulerAngles = new Vector3(0, yaw, 0);

        Vector3 cameraPos = tf.position + new Vector3(0f, playerheight / 2, 0f);
        // The same random shakeVal moves the camera along both the body's right and up axes, so
        // the offset is diagonal.
        cameraPos += tf.right * shakeVal;
        cameraPos += tf.up * shakeVal;
        cam.transform.eulerAngles = new Vector3(pitch, yaw, 0);
        cam.transform.position = cameraPos;
    }

    IEnumerator CameraLookAt(Vector3 EulerLookAt)
    {
        prohibitCam = true;
        Vector3 currentEuler = cam.transform.eulerAngles;
        Quaternion currentRotation = Quaternion.Euler(cam.transform.eulerAngles);
        Quaternion targetRotation = Quaternion.Euler(EulerLookAt);
        float t = 0;
        while (t < 1)
        {
            cam.transform.rotation = Quaternion.Lerp(currentRotation, targetRotation, t);
            t += .1f;
        }
        yield return null;
    }

    /// <summary>
    /// Handles screen shake
    /// </summary>
    /// <param name="intensity"></param>
    /// <param name="overwriteShakeDecrement"></param>
    public void GetShake(float intensity, float overwriteShakeDecrement = .925f)
    {
        // Intensities add up, so two calls with 1 give a shake of 2. The decrement override stays
        // in force for all later decay until the next call, and the default 0.925 returns only
        // with a call that omits it.
        shakeAmount += intensity;

        shakeDecrement = overwriteShakeDecrement;
    }

    /// <summary>
    /// Starts the field-of-view widening handled in UpdateVariables.
    /// </summary>
    public void TriggerFoV()
    {
        triggerFov = true;
    }

    void Raycasting()
    {
        //interact ray
        GroundRaycasting();
        // Ground is checked before ladders, so near a ladder LadderRaycasting has the last word
        // over the state and rigidbody flags that GroundRaycasting sets. A 5.5-unit ray from the
        // camera then picks the object in view by its exact collider name and shows the prompt.
        // Interact is called as well and acts only when the Interact binding is pressed.
        LadderRaycasting();
        float rayLength = 5.5F;
        Ray rayToUse = new Ray(cam.transform.position, cam.transform.forward);
        RaycastHit hitInfo;
        string methodOfActivationInLetter = string.Empty;
        // The prompt letter follows ControlScheme.scheme, and every scheme other than the keyboard
        // shows 'A'.
        if (ControlScheme.scheme == Controls.keyboard)
        {
            methodOfActivationInLetter = "'E'";
        }
        else
        {
            methodOfActivationInLetter = "'A'";
        }
        if (Physics.Raycast(rayToUse, out hitInfo, rayLength))
        {
            switch (hitInfo.collider.name)
            {
                case "Lamp":
                case "Item":
                    cursorAnim.SetBool("Enabled", true);
                    SetInteractText(methodOfActivationInLetter + " to interact with " + hitInfo.collider.name, hitInfo); Interact(hitInfo);
                    break;
                case "NPC":
                    NPCValues npcValues = hitInfo.collider.GetComponent<NPCValues>();
                    cursorAnim.SetBool("Enabled", true);
                    if (npcValues.name == "journal")
                    {
                        SetInteractText(methodOfActivationInLetter + " to read your " + npcValues.name, hitInfo); Interact(hitInfo);
                    }
                    else
                    {
                        SetInteractText(methodOfActivationInLetter + " to interact with " + npcValues.name, hitInfo); Interact(hitInfo);
                    }
                    break;
                case "Weapon":
                    cursorAnim.SetBool("Enabled", true);
                    //automatic replacing of items
                    if (WeaponDatabase.weaponIdEquipped != -1)
                    {
                        SetInteractText(methodOfActivationInLetter + " to replace your weapon", hitInfo);
                        Interact(hitInfo);
                    }
                    else
                    {
                        SetInteractText(methodOfActivationInLetter + " to pick up weapon", hitInfo); Interact(hitInfo);
                    }
                    break;
                case "Bed":
                    cursorAnim.SetBool("Enabled", true);
                    SetInteractText(methodOfActivationInLetter + " to dream", hitInfo); Interact(hitInfo);
                    break;
                case "Treasure":
                    TreasureChest tc = hitInfo.collider.gameObject.GetComponent<TreasureChest>();
                    // A treasure prompt appears for an unopened TreasureChest or for any object
                    // with an AIMimic.
                    if (tc != null && !tc.opened || hitInfo.transform.GetComponent<AIMimic>())
                    {
                        cursorAnim.SetBool("Enabled", true);
                        SetInteractText(methodOfActivationInLetter + " to open " + hitInfo.collider.name, hitInfo); Interact(hitInfo);
                    }
                    else
                    {
                        cursorAnim.SetBool("Enabled", false);
                        SetInteractText(string.Empty, hitInfo);
                    }
                    break;
                case "Enemy":
                    // Eating needs at least one of item 7, which the ability panel lists as
                    // ConsumeEnemies, and an enemy flagged canBeEaten.
                    if (idb.itemStacks[7] > 0 && hitInfo.collider.GetComponent<Enemy>().canBeEaten)
                    {
                        cursorAnim.SetBool("Enabled", true);
                        SetInteractText(methodOfActivationInLetter + " to consume " + hitInfo.collider.name.ToLower(), hitInfo);
                        Interact(hitInfo);
                    }
                    break;
                case "WallEngravement":
                    // Engravings react only within 1.5 units of height difference and only until
                    // activated.
                    if(Mathf.Abs(this.transform.position.y - hitInfo.transform.position.y) < 1.5F)
                    {
                        if (!hitInfo.collider.GetComponent<WallEngravement>().activated)
                        {
                            cursorAnim.SetBool("Enabled", true);
                            SetInteractText(methodOfActivationInLetter + " to examine the marking", hitInfo);
                            Interact(hitInfo);
                        }
                    }
                    break;
                default:
                    cursorAnim.SetBool("Enabled", false);
                    SetInteractText(string.Empty, hitInfo);
                    break;
            }
        }
        else
        {
            cursorAnim.SetBool("Enabled", false);
            SetInteractText(string.Empty, hitInfo);
        }
    }
    /// <summary>
    /// Does nothing while a dialogue runs or the pause menu is open, and clears the prompt instead.
    /// Otherwise, when Interact is pressed, it acts on the hit object according to its collider
    /// name.
    /// </summary>
    void Interact(RaycastHit hit)
    {
        // The Interact binding interacts, whatever the shown prompt letter.
        bool pressInteract = MenuCreation.controlDictionary["Interact"];
        GameObject mc = GameObject.Find("MainControl");
        var mco = mc.GetComponent<MainControl>();
        if (!mco.inConversation && !mco.PauseObject.activeInHierarchy)
        {
            if (pressInteract)
            {
                GameObject obj = hit.collider.gameObject;
                Collider collider = hit.collider;
                OverlayImageController overlay = GameObject.Find("Canvas").transform.Find("FullScreenOverlay").gameObject.GetComponent<OverlayImageController>();
                switch (hit.collider.name)
                {
                    case "Lamp":
                        // A lamp toggles its own Light, or the Light on a child named "Light" when
                        // it has none.
                        if (obj.GetComponent<Light>() != null)
                        {
                            obj.GetComponent<Light>().enabled = !obj.GetComponent<Light>().enabled;
                        }
                        else
                        {
                            obj.transform.Find("Light").gameObject.GetComponent<Light>().enabled = !obj.transform.Find("Light").gameObject.GetComponent<Light>().enabled;
                        }
                        break;
                    case "Treasure":
                        if (obj.GetComponent<TreasureChest>() != null)
                        {
                            TreasureChest tc = obj.GetComponent<TreasureChest>();
                            if (!tc.opened)
                            {
                                tc.OpenChest(true);
                            }
                        }
                        // A mimic is triggered as well as, or instead of, a chest being opened.
                        if (hit.transform.GetComponent<AIMimic>())
                        {
                            hit.transform.GetComponent<AIMimic>().TriggerMimic();
                        }
                        break;
                    case "NPC":
                        if (obj.GetComponent<NPCValues>() != null)
                        {
                            // Stops the body and stores the camera angle before the dialogue
                            // starts, for use while the camera is locked.
                            GetComponent<Rigidbody>().velocity = Vector3.zero;
                            lockCameraRotation = cam.transform.eulerAngles;
                            NPCValues npcv = obj.GetComponent<NPCValues>();
                            mco.InitiateDialogue(npcv.npcValue);
                        }
                        break;
                    case "Bed":
                        overlay.FadeToBlack = true;
                        // The scene switch waits 1.25 s for the fade. Invoke finds LoadScene by
                        // name, so renaming the method breaks this call.
                        Invoke("LoadScene", 1.25f);
                        break;
                    case "Weapon":
                        if (obj.GetComponent<WeaponValues>() != null)
                        {
                            int weaponId = obj.GetComponent<WeaponValues>().weaponID;
                            // Weapons are children of "Weapon Placement" in weapon-ID order, and
                            // SetInteractText reads their stats by the same index.
                            GameObject weapons = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").gameObject;

                            WeaponDatabase wd = weapons.GetComponent<WeaponDatabase>();
                            wd.AssignNewWeapon(weaponId);

                            GameObject childW = weapons.transform.GetChild(weaponId).gameObject;
                            // Item ability 26, listed as WeaponPickup in the panel, runs on every
                            // weapon pickup before the pickup object is destroyed.
                            PlayerSpecialAbilities.ExecuteAbility(26, null, null, true);
                            DreamStatistics.weaponsFound++;
                            Destroy(obj);
                        }
                        break;
                    case "Item":
                        if (obj.GetComponent<ItemValues>() != null)
                        {
                            int itemValue = obj.GetComponent<ItemValues>().ItemID;
                            ItemDatabase idbInternal = mc.GetComponent<ItemDatabase>();
                            //sprite of item that player will recieve
                            Sprite itemSprite = obj.GetComponent<ItemValues>().ItemSprites[itemValue];
                            // The stack count rises first. Slots are then scanned in order, and
                            // the first slot that either already holds this item or is empty (-1)
                            // takes it. With inventory [4, 9, -1], picking up 9 updates the count
                            // on slot 1 and picking up 5 fills slot 2. With no matching or empty
                            // slot, no box changes.
                            idbInternal.itemStacks[itemValue]++;

                            int value = 0;
                            for (int i = 0; i < mco.InventoryBoxList.Count; i++)
                            {
                                //if there is already copy inside of pouch
                                if (idbInternal.inventory[i] == itemValue)
                                {
                                    mco.controllerBoxSelected = i;
                                    mco.InventoryBoxList[i].GetComponent<InventoryBox>().childTextQuantity.text = "x" + idbInternal.itemStacks[itemValue];
                                    break;
                                }
                                else if (idbInternal.inventory[i] == -1)
                                {
                                    value = i;
                                    idbInternal.inventory[value] = itemValue;
                                    mco.InventoryBoxList[value].GetComponent<InventoryBox>().boxItemID = itemValue;
                                    mco.InventoryBoxList[value].GetComponent<InventoryBox>().childTextQuantity.text = "x" + idbInternal.itemStacks[itemValue];
                                    mco.controllerBoxSelected = value;

                                    // Falls back to the pickup's DefaultSprite when no sprite is
                                    // set for this item.
                                    if (itemSprite != null)
                                    {
                                        mco.InventoryBoxList[value].GetComponent<Image>().sprite = itemSprite;
                                    }
                                    else
                                    {
                                        mco.InventoryBoxList[value].GetComponent<Image>().sprite = obj.GetComponent<ItemValues>().DefaultSprite;
                                    }
                                    break;
                                }
                            }
                            // The notification, the item's effect and the found counter follow
                            // whether or not a slot was updated, and the pickup is then destroyed.
                            string acquiredItemString = idbInternal.items[itemValue].name;
                            string desc = idbInternal.items[itemValue].description;
                            mco.InitiateNotification("-Acquired '" + acquiredItemString + "'-", desc, true);
                            GetComponent<PlayerItemManager>().ExecuteItemByID(itemValue);
                            DreamStatistics.itemsFound++;
                            Destroy(obj);
                        }
                        break;
                    case "Enemy":
                        collider.GetComponent<Enemy>().FeastedUpon();
                        break;
                    case "WallEngravement":
                        collider.GetComponent<WallEngravement>().ActivateMark(true, true);
                        break;
                }
            }
        }
        else
        {
            SetInteractText(string.Empty, hit);
        }
    }

    /// <summary>
    /// An empty text closes the inspect box. A non-empty text opens it for items, filled from the
    /// ItemDatabase entry, and for weapons, filled from the matching WeaponControl. Any other
    /// target closes it.
    /// </summary>
    void SetInteractText(string text, RaycastHit hitInfo)
    {
        if (text == string.Empty && inspectBox != null && inspectBox.GetComponent<Animator>() != null)
        {
            inspectBox.GetComponent<Animator>().SetBool("Interact", false);
        }
        if (InteractText != null)
        {
            InteractText.text = text;
        }
        if (inspectBox != null && text != string.Empty)
        {
            if (hitInfo.collider.name == "Item")
            {
                inspectBox.GetComponent<Animator>().SetBool("Interact", true);
                int itemID = hitInfo.collider.GetComponent<ItemValues>().ItemID;
                inspectBox.transform.GetChild(0).GetComponent<Text>().text = idb.items[itemID].name;
                inspectBox.transform.GetChild(1).GetComponent<Image>().sprite = hitInfo.collider.GetComponent<ItemValues>().ItemSprites[itemID];
                inspectBox.transform.GetChild(2).GetComponent<Text>().text = idb.items[itemID].description;
            }
            else if(hitInfo.collider.name == "Weapon")
            {
                inspectBox.GetComponent<Animator>().SetBool("Interact", true);
                int weaponID = hitInfo.collider.GetComponent<WeaponValues>().weaponID;
                WeaponControl wpCtrl = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").GetChild(weaponID).GetComponent<WeaponControl>();
                inspectBox.transform.GetChild(0).GetComponent<Text>().text = wpCtrl.weaponName;
                inspectBox.transform.GetChild(1).GetComponent<Image>().sprite = wpCtrl.weaponSprite;
                string colorDmg = "<color=white>";
                string colorKn = "<color=white>";
                string colorRCh = "<color=white>";
                string colorAC = "<color=white>";
                // Each stat of the weapon in view is coloured lime if it beats the equipped
                // weapon's, red if it is lower, and white if equal or if nothing is equipped.
                // Higher counts as better for all four stats.
                if (WeaponDatabase.weaponIdEquipped != -1)
                {
                    float damageMain = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").GetChild(WeaponDatabase.weaponIdEquipped).GetComponent<WeaponControl>().damage;
                    float knockbackMain = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").GetChild(WeaponDatabase.weaponIdEquipped).GetComponent<WeaponControl>().knockback;
                    float reachMain = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").GetChild(WeaponDatabase.weaponIdEquipped).GetComponent<WeaponControl>().reach;
                    float maxAtkMain = transform.Find("PlayerCam").Find("WeaponCam").Find("Weapon Placement").GetChild(WeaponDatabase.weaponIdEquipped).GetComponent<WeaponControl>().maxCombo;

                    if (damageMain < wpCtrl.damage)
                    {
                        colorDmg = "<color=lime>";
                    }
                    else if (damageMain > wpCtrl.damage)
                    {
                        colorDmg = "<color=red>";
                    }
                    if (knockbackMain < wpCtrl.knockback)
                    {
                        colorKn = "<color=lime>";
                    }
                    else if (knockbackMain > wpCtrl.knockback)
                    {
                        colorKn = "<color=red>";
                    }
                    if (reachMain < wpCtrl.reach)
                    {
                        colorRCh = "<color=lime>";
                    }
                    else if (reachMain > wpCtrl.reach)
                    {
                        colorRCh = "<color=red>";
                    }
                    if (maxAtkMain < wpCtrl.maxCombo)
                    {
                        colorAC = "<color=lime>";
                    }
                    else if (maxAtkMain > wpCtrl.maxCombo)
                    {
                        colorAC = "<color=red>";
                    }
                }
                // The colour tags are Unity rich text, each closed by </color>, so the description
                // Text needs rich text enabled.
                inspectBox.transform.GetChild(2).GetComponent<Text>().text = "Type: " + wpCtrl.type + "\n\n" +
                         "Combo: " + colorAC + wpCtrl.maxCombo + "</color>\n" +
                         "Damage: " + colorDmg + wpCtrl.damage + "</color>\n" +
                         "Knockback: " + colorKn + wpCtrl.knockback + "</color>\n" +
                         "Reach: " + colorRCh + wpCtrl.reach + "</color>";
            }
            else if (inspectBox.GetComponent<Animator>() != null)
            {
                inspectBox.GetComponent<Animator>().SetBool("Interact", false);
            }
        }

    }

    /// <summary>
    /// Casts 3.85 units down from the centre and from one transform unit in front, behind, left and
    /// right. The || chain stops at the first hit in that order, so hitInfo describes that ray's
    /// hit, which then drives grounding, standing effects, stomping and the wall flag.
    /// </summary>
    void GroundRaycasting()
    {
        Ray rayCenter = new Ray(transform.position, Vector3.down);
        Ray rayBack = new Ray(transform.position - transform.forward, Vector3.down);
        Ray rayFront = new Ray(transform.position + transform.forward, Vector3.down);
        Ray rayLeft = new Ray(transform.position - transform.right, Vector3.down);
        Ray rayRight = new Ray(transform.position + transform.right, Vector3.down);
        float rayDistance = 3.85F;
        RaycastHit hitInfo;

        if (Physics.Raycast(rayCenter, out hitInfo, rayDistance) || Physics.Raycast(rayBack, out hitInfo, rayDistance) ||
            Physics.Raycast(rayFront, out hitInfo, rayDistance) || Physics.Raycast(rayLeft, out hitInfo, rayDistance) ||
            Physics.Raycast(rayRight, out hitInfo, rayDistance))
        {
            // Items, enemies and fire mines do not count as ground, and dead, stunned or god
            // players are not changed here. Landing returns the state to normal and re-enables
            // physics, which ends climbing until LadderRaycasting runs next.
            if (!hitInfo.collider.name.Contains("Item") && !hitInfo.collider.name.Contains("Enemy") && !hitInfo.collider.name.Contains("FireMine") &&
                state != States.dead && state != States.stunned && state != States.god)
            {
                isGrounded = true;
                state = States.normal;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().useGravity = true;
            }

            if (hitInfo.collider.GetComponent<SpecialEffectWhileStanding>() != null)
            {
                SpecialEffectWhileStanding _set = hitInfo.collider.GetComponent<SpecialEffectWhileStanding>();
                // The slide runs along world X and Z, not the player's axes. It is skipped when
                // anything lies within 4.5 units in that direction from a point 1.5 below the
                // transform.
                Ray slide = new Ray(transform.position - Vector3.up * 1.5F, new Vector3(_set.xMove, 0, _set.zMove));

                if (!(Physics.Raycast(slide, 4.50F)))
                {
                    transform.position += Vector3.forward * _set.zMove * Time.deltaTime;
                    transform.position += Vector3.right * _set.xMove * Time.deltaTime;
                }

                PlayerStats ps = GetComponent<PlayerStats>();

                //if damages
                if (_set.damage > 0 && _set.obj != null && ps.cooldowns[3] <= 0)
                {
                    // When the floor names a damage source and cooldown slot 3 has run out,
                    // EchoBarrier runs with the player and that source before the damage is taken.
                    PlayerSpecialAbilities.ExecuteAbility((int)SpecialAbilityID.EchoBarrier, new int[] { },
                        new GameObject[] { this.gameObject, _set.obj }, true);
                    ps.TakeDamage(Mathf.RoundToInt(_set.damage), 3, 1.0F, true, _set.nameOfObject);
                }

                // A floor without damage (a conveyor, the flesh once the Terror is dead) hurts no one.
                if (_set.damage > 0)
                    ps.TakeDamage(Mathf.RoundToInt(_set.damage), 3, 1.0F, true, _set.nameOfObject);

                // Fire floors burn for 1.5 s and ice floors slow for 3 s. ApplyStatusEffect
                // ignores requests while an effect is active, except a burn replacing a slow, so
                // standing on them does not extend the effect every frame.
                if (_set.nameOfObject.Contains("Fire"))
                {
                    ApplyStatusEffect(Effects.burned, 1.5F);
                }
                if (_set.nameOfObject.Contains("Ice"))
                {
                    ApplyStatusEffect(Effects.slow, 3);
                }
            }

            // A stomp needs item 29, the one listed as Stomp, and a living enemy. Damage is
            // velocity / 2 * abilityValues[13, 0], truncated: at 10 units/s and a value of 1 that
            // is 5, matching the panel's "50% of your velocity". The player gets 2 s of
            // invincibility and bounces up 12, the enemy is pushed down 8, and a slime stops
            // chasing.
            if (hitInfo.collider.tag == "Enemy" && Enemy.GetEnemyScript(hitInfo.collider).health > 0 && PlayerSpecialAbilities.CheckItem(29))
            {
                PlayerItemManager piManager = GetComponent<PlayerItemManager>();
                WeaponDatabase wd = GameObject.Find("Weapon Placement").GetComponent<WeaponDatabase>();
                float velocity = GetComponent<Rigidbody>().velocity.magnitude;
                if (velocity > 1)
                {
                    stats.invincibilityTimer = 2F;


                    wd.SendExternalForceDamage(hitInfo.collider, (int)(velocity / 2f * piManager.abilityValues[13, 0]), false, "player");
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                    GetComponent<Rigidbody>().AddForce(Vector3.up * 12, ForceMode.VelocityChange);
                    if (hitInfo.collider.GetComponent<Rigidbody>())
                    {
                        hitInfo.collider.GetComponent<Rigidbody>().AddForce(Vector3.down * 8, ForceMode.VelocityChange);
                    }
                    if (hitInfo.collider.GetComponent<AISlime>())
                    {
                        hitInfo.collider.GetComponent<AISlime>().moveTowardsPlayer = false;
                    }
                }
            }

            // Standing on a wall marks it as stood on and clears its physics material.
            if (hitInfo.collider.name.Contains("Wall") && hitInfo.collider.GetComponent<Wall>() != null)
            {
                hitInfo.collider.GetComponent<Wall>().playerOnTop = true;
                hitInfo.collider.GetComponent<Collider>().material = null;
            }
        }
        else
        {
            isGrounded = false;
        }
    }

    /// <summary>
    /// Casts two 2-unit rays, one from half player height above the transform and one from 0.75
    /// player height below it. While climbing they aim against the ladder normal, so looking around
    /// does not lose the ladder. A ladder hit outside the cooldown mounts or keeps climbing, and
    /// anything else ends climbing except for dead or god players.
    /// </summary>
    void LadderRaycasting()
    {
        Vector3 offset = new Vector3(0f, playerheight / 2, 0f);
        Ray rayFront;
        Ray rayBack;
        RaycastHit hitInfo;
        Rigidbody rb = GetComponent<Rigidbody>();

        rayFront = new Ray(this.transform.position + offset, this.transform.forward);
        rayBack = new Ray(this.transform.position - offset * 1.5F, this.transform.forward);

        if (state == States.climbing && this.ladderHitNormal != Vector3.zero)
        {
            rayFront = new Ray(this.transform.position + offset, -this.ladderHitNormal);
            rayBack = new Ray(this.transform.position - offset * 1.5F, -this.ladderHitNormal);
        }


        bool didReachLadder = Physics.Raycast(rayFront, out hitInfo, 2) || Physics.Raycast(rayBack, out hitInfo, 2);

        if (didReachLadder && (laddercd <= 0))
        {
            if (hitInfo.collider.name.Contains("Ladder") && state != States.dead)
            {
                // Setup of the normal, yaw limits and hands runs only while gravity is on: on the
                // mounting frame, or after GroundRaycasting re-enabled gravity this frame.
                if (rb.useGravity) // you are not on the ladder
                {
                    ladderHitNormal = hitInfo.normal;

                    yawClampMin = yaw - 120F;
                    yawClampMax = yaw + 120F;

                    //calculate steps and hands
                    GameObject ladder = hitInfo.collider.gameObject;
                    // Rungs are the children of the ladder's "Steps" child, in order. The ladder
                    // needs at least one, because the first and last are read below.
                    float stepCount = ladder.transform.Find("Steps").childCount;
                    List<GameObject> stepList = new List<GameObject>();

                    for (int i = 0; i < stepCount; i++)
                    {
                        stepList.Add(ladder.transform.Find("Steps").GetChild(i).gameObject);
                    }

                    //determine extents
                    GameObject stepUp = stepList[stepList.Count - 1];
                    GameObject stepDown = stepList[0];

                    float camY = cam.transform.position.y;

                    // Starting from the first and last rung, the loop (which skips the last rung)
                    // keeps the highest rung below the camera for the right hand and the lowest
                    // rung above it for the left. With rungs at y 0, 1, 2 and 3 and the camera at
                    // 1.5, the right hand targets rung 1 and the left hand rung 2.
                    for (int i = 0; i < stepList.Count - 1; i++)
                    {
                        float currentStepY = stepList[i].transform.position.y;
                        if (currentStepY < camY)
                        {
                            if (currentStepY > stepDown.transform.position.y)
                            {
                                stepDown = stepList[i];
                                ladderHandRight.GetComponent<PlayerLadderHand>().targetID = i;
                            }
                        }
                        if (currentStepY > camY)
                        {
                            if (currentStepY < stepUp.transform.position.y)
                            {
                                stepUp = stepList[i];
                                ladderHandLeft.GetComponent<PlayerLadderHand>().targetID = i;
                            }
                        }
                    }

                    ladderHandLeft.SetActive(true);
                    ladderHandRight.SetActive(true);
                    ladderHandLeft.transform.rotation = Quaternion.LookRotation(ladderHitNormal, Vector3.up);
                    ladderHandRight.transform.rotation = Quaternion.LookRotation(ladderHitNormal, Vector3.up);
                    // The hands sit 0.6 units out from the ladder face, shifted to opposite sides
                    // along their own right axis.
                    ladderHandLeft.transform.position = stepUp.transform.position + ladderHitNormal * .6F + ladderHandLeft.transform.right;
                    ladderHandRight.transform.position = stepDown.transform.position + ladderHitNormal * .6F - ladderHandRight.transform.right;
                    ladderHandLeft.GetComponent<PlayerLadderHand>().stepList = stepList;
                    ladderHandRight.GetComponent<PlayerLadderHand>().stepList = stepList;
                }
                state = States.climbing;
                cam.transform.Find("WeaponCam").GetComponent<Camera>().enabled = false;
                rb.useGravity = false;
                rb.isKinematic = true;
                // Climbing reuses the forward and back axes: the body moves along its up axis at
                // curSpeed / 1.5, so a speed of 9 climbs 6 units per second.
                verVal = MenuCreation.controlDictionaryAxisValues["Forward"] - MenuCreation.controlDictionaryAxisValues["Down"];
                if (verVal != 0)
                {
                    tf.position += tf.up * verVal * Time.deltaTime * curSpeed / 1.5F;
                }

                // Lets a jump press leave the ladder on the same frame.
                Jumping();

            }
            else
            {
                if (state == States.climbing)
                {
                    DismountLadder();
                }
            }
        }
        else
        {
            // With no ladder in reach or the cooldown running, this runs every frame, so the
            // weapon camera, hands and rigidbody flags keep being reset. Dead and god states keep
            // their own setup.
            if(state != States.dead && state != States.god)
            {
                DismountLadder();
            }
        }
    }

    /// <summary>
    /// Returns to the normal state and undoes what mounting set: weapon camera on, hands hidden,
    /// gravity on and rigidbody non-kinematic.
    /// </summary>
    void DismountLadder()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        state = States.normal;
        cam.transform.Find("WeaponCam").GetComponent<Camera>().enabled = true;
        ladderHandLeft.SetActive(false);
        ladderHandRight.SetActive(false);
        rb.useGravity = true;
        rb.isKinematic = false;
    }

    /// <summary>
    /// Build index 1 leads to scene 2, and every other scene leads to 1. It is invoked by name from
    /// the Bed interaction.
    /// </summary>
    public void LoadScene()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1) //if present scene is main
        {
            SceneManager.LoadScene(2);
        }
        else
        {
            SceneManager.LoadScene(1);
        }
    }

    /// <summary>
    /// Returns a zero offset unless dynamicCameraMovement is set and the player is grounded.
    /// Standing still then gives a bob of up to 0.25 along the camera's up axis, and moving gives a
    /// sway of up to 3 sideways and 1.5 up.
    /// </summary>
    Vector3 DynamicCamera()
    {
        Vector3 offset = Vector3.zero;
        if (dynamicCameraMovement && isGrounded)
        {
            if (!isMoving)
            {
                return cam.transform.up * Mathf.Sin(Time.time * 2) / 4;
            }
            else
            {
                offset += cam.transform.right * Mathf.Sin(Time.time) * 3;
                offset += Vector3.up * Mathf.Sin(Time.time) * 1.5F;
            }
        }
        return offset;
    }

    /// <summary>
    /// Accepts a new effect only when none is active, or when a burn replaces a slow, and never for
    /// a dead player. A repeated request for the active effect neither restarts nor extends it. The
    /// old effect is reverted first, so a slow's attack block is lifted before the burn starts, and
    /// shadowed also thins the fog to an end distance of 15.
    /// </summary>
    public void ApplyStatusEffect(Effects newStatus, float duration)
    {
        bool isStatusNormal = (status == Effects.normal);
        bool isStatusSlowAndSwitchingToBurn = (status == Effects.slow && newStatus == Effects.burned);
        if ((isStatusNormal || isStatusSlowAndSwitchingToBurn) && state != States.dead)
        {
            RevertStatusEffect();
            status = newStatus;

            // The end of the effect is scheduled with Invoke, after duration seconds; the end of
            // an effect a burn replaced is dropped first.
            CancelInvoke("RevertStatusEffect");
            // Invoke finds RevertStatusEffect by name, so that method must keep its name.
            Invoke("RevertStatusEffect", duration);

            StatusEffectOverlayOptions seo = statusObject.GetComponent<StatusEffectOverlayOptions>();
            switch (newStatus)
            {
                case Effects.poison:
                    seo.ChangeMaterial(seo.poisonMaterial);
                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager").GetComponent<AudioManagerScript>().poisoned);
                    PlayerSpecialAbilities.showNotification(-1, true, "Poisoned!");
                    break;
                case Effects.burned:
                    seo.ChangeMaterial(seo.burnMaterial);
                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager").GetComponent<AudioManagerScript>().burned);
                    PlayerSpecialAbilities.showNotification(-1, true, "Burned!");
                    break;
                case Effects.slow:
                    seo.ChangeMaterial(seo.frozenSlowMaterial);
                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager").GetComponent<AudioManagerScript>().frozenSlow);
                    PlayerSpecialAbilities.showNotification(-1, true, "Frozen!");
                    break;
                case Effects.webbed:
                    seo.ChangeMaterial(seo.webbedMaterial);
                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager").GetComponent<AudioManagerScript>().webbed);
                    PlayerSpecialAbilities.showNotification(-1, true, "Webbed!");
                    break;
                case Effects.shadowed:
                    seo.ChangeMaterial(seo.shadowedMaterial);
                    AudioManagerScript.PlaySound(GameObject.Find("AudioManager").GetComponent<AudioManagerScript>().shadowed);
                    PlayerSpecialAbilities.showNotification(-1, true, "Cursed!");
                    StartCoroutine(FogChange(15));
                    break;
            }

            statusObject.SetActive(true);
        }
    }

    /// <summary>
    /// executed when the status effect ends.
    /// </summary>
    void RevertStatusEffect()
    {
        // Each effect undoes what it holds: poison and burn reset cooldown 2, slow lifts the
        // attack block, webbing lifts the movement block, and shadowed resets cooldown 2 and eases
        // the fog back to 200. It is called from Start, on replacement, and by Invoke when an
        // effect's time runs out.
        switch (status)
        {
            case Effects.poison:
            case Effects.burned:
                stats.ResetCooldownID(2);
                break;
            case Effects.slow:
                prohibitAttack = false;
                break;
            case Effects.webbed:
                prohibitMovement = false;
                break;
            case Effects.shadowed:
                stats.ResetCooldownID(2);
                StartCoroutine(FogChange(200));
                break;
        }
        status = Effects.normal;
        statusObject.SetActive(false);
    }

    /// <summary>
    /// Runs every frame, and the speed and camera changes last one frame because UpdateVariables
    /// resets them first. With curSpeed 9, slow gives 3 and burn gives 18. Poison, burn and shadow
    /// call TakeDamage every frame, each with its own amount, factor and source name.
    /// </summary>
    void StatusEffects()
    {
        switch (status)
        {
            case Effects.normal:
                break;
            case Effects.poison:
                stats.TakeDamage(14, 2, 1.0F, false, "Poison");
                break;
            case Effects.slow:
                curSpeed = curSpeed / 3;
                prohibitAttack = true;
                break;
            case Effects.burned:
                stats.TakeDamage(14, 2, .25F, false, "Burn");
                curSpeed *= 2;
                break;
            case Effects.webbed:
                camSpeedMultiplier *= .33F;
                prohibitMovement = true;
                break;
            case Effects.shadowed:
                stats.TakeDamage(11, 2, .75F, false, "Curse");
                break;
        }
    }

    /// <summary>
    /// Waits 0.4 s, then plays a random clip from footsteps at a volume between 0.825 and 1. The
    /// array needs at least one clip.
    /// </summary>
    IEnumerator PlayFootSteps()
    {
        steppingFoot = true;
        yield return new WaitForSeconds(.4F);
        AudioSource source = GetComponent<AudioSource>();
        int chosenStep = Random.Range(0, footsteps.Length);
        source.PlayOneShot(footsteps[chosenStep], 1 - Random.Range(0F, .175f));
        steppingFoot = false;
    }

        /// <summary>
        /// Moves RenderSettings.fogEndDistance from its current value toward the target in steps of
        /// 0.015, waiting at least 0.01 s between them, about 67 steps in all. It is skipped if the
        /// player is dead.
        /// </summary>
        IEnumerator FogChange(float targetFogEndDistance)
    {
        if (state == States.dead)
        {
            yield break;
        }
        float progress = 0;
        float startingEndDist = RenderSettings.fogEndDistance;
        while (progress < 1)
        {
            RenderSettings.fogEndDistance = Mathf.Lerp(startingEndDist, targetFogEndDistance, progress);
            progress += .015F;
            yield return new WaitForSeconds(.01F);
        }
        yield return null;
    }

    /// <summary>
    /// Must be started as a coroutine. It stores the current state, sets stunned for stunLength
    /// seconds, then restores the stored state. It does nothing if the player is already stunned or
    /// dead.
    /// </summary>
    public IEnumerator InflictStun(float stunLength = 1)
    {
        if (state != States.stunned && state != States.dead)
        {
            States prevState = state;
            state = States.stunned;
            yield return new WaitForSeconds(stunLength);
            state = prevState;
        }
        yield return null;
    }

    /// <summary>
    /// Rebuilds the ability panel text. Each item with a stack of at least one adds its ability
    /// name to abilityDictionary, so items 13 and 21 share AttackSpeedPlus, and 8 and 23 share
    /// KnockbackPlus, each appearing once. The four section headings are always written, and an
    /// ability line is added only if its name is present.
    /// </summary>
    string CreateSpecialAbilitiesString()
    {
        //dictonary is used so abilities of the same time aren't stated twice

        //store important references
        PlayerItemManager piManager = GetComponent<PlayerItemManager>();
        // Percentages are derived from the stat multipliers: a jumpHeightMultiplier of 1.25 shows
        // +25%.
        PlayerStats ps = GetComponent<PlayerStats>();

        string abilitiesString = "-Abilities-";

        abilityDictionary.Clear();
        for (int i = 0; i < idb.itemStacks.Length; i++)
        {
            if (idb.itemStacks[i] >= 1)
            {
                switch (i)
                {
                    case 3:
                        StoreAbilityAndDictionary("ComboPlus", new float[] { 1 });
                        break;
                    case 6:
                        StoreAbilityAndDictionary("HealOnHit");
                        break;
                    case 7:
                        StoreAbilityAndDictionary("ConsumeEnemies");
                        break;
                    case 8:
                        StoreAbilityAndDictionary("KnockbackPlus");
                        break;
                    case 9:
                        StoreAbilityAndDictionary("ReflectDamage");
                        break;
                    case 12:
                        StoreAbilityAndDictionary("EnemyExplodeOnDeath");
                        break;
                    case 13:
                        StoreAbilityAndDictionary("AttackSpeedPlus");
                        break;
                    case 15:
                        StoreAbilityAndDictionary("TreasureDetect");
                        break;
                    case 17:
                        StoreAbilityAndDictionary("HealthRegenEvery10Seconds");
                        break;
                    case 18:
                        StoreAbilityAndDictionary("WispVision");
                        break;
                    case 19:
                        StoreAbilityAndDictionary("JumpHeight");
                        break;
                    case 20:
                        StoreAbilityAndDictionary("HealthRegenEvery2Seconds");
                        break;
                    case 21:
                        StoreAbilityAndDictionary("AttackSpeedPlus");
                        break;
                    case 23:
                        StoreAbilityAndDictionary("KnockbackPlus");
                        break;
                    case 26:
                        StoreAbilityAndDictionary("WeaponPickup");
                        break;
                    case 28:
                        StoreAbilityAndDictionary("ExtraJumps");
                        break;
                    case 29:
                        StoreAbilityAndDictionary("Stomp");
                        break;
                    case 30:
                        StoreAbilityAndDictionary("Aura");
                        break;
                    case 32:
                        StoreAbilityAndDictionary("Spider");
                        break;
                    case 33:
                        StoreAbilityAndDictionary("KillBoost");
                        break;
                }
            }
        }

        //passive
        abilitiesString += "\n" + "<color=#000000ff><b>Passive</b></color>";
        abilitiesString += SetAbilityText("ExtraJumps", "+" + piManager.abilityValues[12, 0] + " midair jumps");
        abilitiesString += SetAbilityText("JumpHeight", "+" + Mathf.Round(((ps.jumpHeightMultiplier - 1) * 100)) + "% jump height");
        abilitiesString += SetAbilityText("HealthRegenEvery2Seconds", "Health Regen +" + 
            piManager.abilityValues[1, 0] + "% every 2 seconds");
        abilitiesString += SetAbilityText("HealthRegenEvery10Seconds", "Health Regen +" +
            piManager.abilityValues[2, 0] + "% every 10 seconds");
        abilitiesString += SetAbilityText("AttackSpeedPlus", "Attack speed +" + Mathf.Round(((ps.atkSpeedMultiplier - 1) * 100)) + "%");
        abilitiesString += SetAbilityText("Stomp", "Stomp on enemies for " + Mathf.Round(piManager.abilityValues[13, 0] * 50F) + "% of your velocity");
        abilitiesString += SetAbilityText("WeaponPickup", "Attack stat increases by +" + piManager.abilityValues[11, 0] + "% for new weapons");
        abilitiesString += SetAbilityText("ConsumeEnemies", "You are able to consume dead enemies to recover " + piManager.abilityValues[4, 0] + "% of their max health");

        abilitiesString += "\n" + "<color=#000000ff><b>On Hit</b></color>";
        abilitiesString += SetAbilityText("KnockbackPlus", "Knockback you inflict is increased by " + Mathf.Round(((ps.knockbackMultiplier - 1) * 100)) + "%");
        abilitiesString += SetAbilityText("HealOnHit", "You have a " + piManager.abilityValues[6, 0] + "% chance to siphon " + 
            piManager.abilityValues[6, 1] + "% of inflicted damage");
        abilitiesString += SetAbilityText("Aura", "Deal " + piManager.abilityValues[15, 0] + "% of inflicted damage towards nearby foes");

        abilitiesString += "\n" + "<color=#000000ff><b>On Kill</b></color>";
        abilitiesString += SetAbilityText("EnemyExplodeOnDeath", "Enemies explode on death");
        abilitiesString += SetAbilityText("Spider", piManager.abilityValues[16, 0] + " spiders crawl out of enemies corpses");
        abilitiesString += SetAbilityText("KillBoost", "You become " + piManager.abilityValues[17, 0] + "% stronger upon killing");

        abilitiesString += "\n" + "<color=#000000ff><b>On Hurt</b></color>";
        abilitiesString += SetAbilityText("ReflectDamage", "Upon being hit you have a " + piManager.abilityValues[8, 0] + "% chance to reflect damage back at the enemy");

        return abilitiesString;
    }

    /// <summary>
    /// Adds the name once and ignores duplicates.
    /// </summary>
    void StoreAbilityAndDictionary(string abilityName, float[] values = null)
    {
        if (!abilityDictionary.ContainsKey(abilityName))
        {
            abilityDictionary.Add(abilityName, 1);
        }
    }

    /// <summary>
    /// Returns the text on a new line when the ability is present, otherwise an empty string.
    /// </summary>
    string SetAbilityText(string keyToCheck, string infoToDisplay)
    {
        if (abilityDictionary.ContainsKey(keyToCheck))
        {
            return "\n" + ">" + infoToDisplay;
        }
        return string.Empty;
    }

    /// <summary>
    /// Freezes the player as death does, but opens the statistics with true as the first argument,
    /// clears the shake, and moves the body to y = -500 with the camera at its local origin.
    /// GetShake(1, 0) leaves a shake of 1, which the next UpdateVariables multiplies by 0 and the
    /// one after snaps to rest.
    /// </summary>
    void LoadEndGameScene()
    {
        cam.transform.Find("WeaponCam").GetComponent<Camera>().enabled = false;
        state = States.dead;
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Collider>().enabled = true;
        DreamStatistics.ShowStats(true, false);
        shakeVal = 0;
        shakeAmount = 0;
        GetShake(1, 0);
        transform.position = new Vector3(0, -500, 0);
        cam.transform.localPosition = Vector3.zero;
    }

}
