/*
 * Drives a rigidbody player. Input read in Update picks a walk, sprint or crouch speed and
 * triggers jumps, and FixedUpdate turns the stored axes into a velocity relative to the camera. A
 * stamina timer limits sprinting, crouching shrinks the capsule and lowers the camera, and each
 * frame a head-bob pattern goes to cameraShake according to moving and sprinting state. Other
 * components call Sprinting(false) to cancel a sprint.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour {
    #region Start References
   [Header("Movement Values")]
   float horInput;
   float verInput;
   public float speed;
   public float walkSpeed;
   public float sprintSpeed;
   public float sprintDuration;
   public float sprintCoolDown;
   public PhysicMaterial phyMat;
   bool isMoving;
   bool isSprint;

   /// <summary>
   /// Sprint time used so far, from 0 to sprintDuration; Sprinting fills it and Update drains it.
   /// </summary>
   public float timer;

   [Header("CrouchValues")]
   public float crouchSpeed;
   public LayerMask ignoreLayer;
   Collider col;
   Vector3 boxSize;
   Vector3 boxCenter;
   public Rigidbody rb;
   RaycastHit hitInfo;

   public float crouchAmount = 0.4f;

   [Header("CameraValues")]
   public Camera cameraForward;
   GameObject mCamera;

   float idleCounter;
   [Header("CameraShake")]
   public CameraShake cameraShake;

   [Range(0, 0.5f)]
   public float idleXIntensity;
   [Range(0, 0.5f)]
   public float idleYIntensity;

   public float idleLerpSpeed;

   float walkCounter;
   [Range(0, 0.5f)]
   public float walkXIntensity;
   [Range(0, 0.5f)]
   public float walkYIntensity;

   public float walkLerpSpeed;
   public float walkBobSpeed;

   float runCounter;
   [Range(0, 1)]
   public float runXIntensity;
   [Range(0, 1)]
   public float runYIntensity;

   public float runLerpSpeed;
   public float runBobSpeed;

   public bool sprintKey;
   public bool crouchKey;
   public bool jumpKey;

   [Header("JumpValues")]
   public float JHeight = 500f;
   public float GravityStrength = -20f;

   [Header("GroundedValues")]
   public float distanceToGround = 0.1f;

   public Animator anim;

   [SerializeField]
   private float desiredRotationSpeed = 0.3f;
   #endregion

    void Start() {
        col = GetComponent< Collider >();
        rb = GetComponent< Rigidbody >();
        // Freezing rotation stops collisions from tipping the body over; movement direction comes
        // from the camera instead.
        rb.constraints = RigidbodyConstraints.FreezeRotation;

        // This sets gravity for the whole physics scene, not just for this body.
        Physics.gravity = new Vector3( 0, GravityStrength, 0 );
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        cameraForward = Camera.main;
        mCamera = Camera.main.gameObject;
        speed = walkSpeed;
    }

    void FixedUpdate() {
        Physics.IgnoreLayerCollision( 11, 9, true );
        Movement();
    }

    void Update() {
        horInput = Input.GetAxis( "Horizontal" );
        verInput = Input.GetAxis( "Vertical" );
        sprintKey = Input.GetKey( KeyCode.LeftShift );
        crouchKey = Input.GetKey( KeyCode.LeftControl );
        jumpKey = Input.GetKeyDown( KeyCode.Space );

        if ( sprintKey ) {
            Sprinting( true );
        } else {
            // Stamina refills at 1/sprintDuration of real time, so with sprintDuration 3, three
            // seconds of sprint take nine seconds to recover.
            if ( timer >= 0 ) {
                timer -= Time.deltaTime / sprintDuration;
            } else {
                timer = 0;
            }
        }

      if ( Input.GetKeyUp( KeyCode.LeftShift ) ) {
          Sprinting( false );
      }

        if ( jumpKey ) {
            Jump();
        }

        if ( crouchKey ) {
            Crouch( true );
        }

        if ( Input.GetKeyUp( KeyCode.LeftControl ) ) {
            Crouch( false );
        } else {
            // When not crouching, the camera eases back up to local height 1.47 at 3 units per
            // second, and the comparison skips the move once it is there.
            if ( !crouchKey ) {
                if ( mCamera.transform.localPosition
                    != new Vector3(
                     mCamera.transform.localPosition.x,
                     1.47f,
                     mCamera.transform.localPosition.z
                    ) ) {
                    mCamera.transform.localPosition = Vector3.MoveTowards(
                        mCamera.transform.localPosition,
                        new Vector3(
                            mCamera.transform.localPosition.x,
                            1.47f,
                            mCamera.transform.localPosition.z ),
                        Time.deltaTime * 3 );
                }
            }
        }

        if ( Input.GetKeyDown( "l" ) ) {
            SceneManager.LoadScene( 0 );
        }

        SetCameraShakeValues();
    }

    /// <summary>
    /// Stamina: timer grows by deltaTime while sprinting; sprint speed applies only while timer is
    /// below sprintDuration, and walking speed once it runs out.
    /// </summary>
    public void Sprinting( bool isSprinting ) {
        // isSprint follows the request rather than the stamina, so head-bob uses the run pattern
        // while Shift is held even after speed has fallen back to walkSpeed.
        isSprint = isSprinting;
        if ( isSprinting && timer < sprintDuration ) {
            timer += Time.deltaTime;
            speed = sprintSpeed;
        } else {
            speed = walkSpeed;
            if ( timer > sprintDuration ) {
                timer = sprintDuration;
            }
        }
    }

    void Movement() {
        Vector3 moveDir = new Vector3( horInput, 0, verInput );
        // Forward includes the camera's pitch and its vertical part is dropped next, so looking 60
        // degrees down keeps half the forward speed.
        Vector3 velocity = horInput * speed * cameraForward.transform.right.normalized
            + verInput * speed * cameraForward.transform.forward.normalized;
        // Keeping the body's own vertical velocity lets gravity and jumps act while input sets
        // only the horizontal motion.
        velocity.y = rb.velocity.y;
        rb.velocity = velocity;
        // isMoving updates only on the ground, so in the air the bob pattern stays as it was at
        // takeoff.
        if ( IsGrounded() ) {
            if ( verInput != 0 || horInput != 0 ) {
                isMoving = true;
            } else {
                isMoving = false;
            }
        }
    }

    void SetCameraShakeValues() {
        // All three counters advance every frame whichever pattern is shown, so switching patterns
        // can jump to a different bob phase.
        idleCounter += Time.deltaTime;
        walkCounter += Time.deltaTime * walkBobSpeed;
        runCounter += Time.deltaTime * runBobSpeed;

        if ( !isMoving ) {
            cameraShake.Headbob( idleCounter, idleXIntensity, idleYIntensity );
            cameraShake.lerpSpeed = idleLerpSpeed;
            print( "!moving" );
        } else if ( !isSprint ) {
            cameraShake.Headbob( walkCounter, walkXIntensity, walkYIntensity );
            cameraShake.lerpSpeed = walkLerpSpeed;
            print( "!sprinting" );
        } else {
            cameraShake.Headbob( runCounter, runXIntensity, runYIntensity );
            cameraShake.lerpSpeed = runLerpSpeed;
            print( "speeed boi" );
        }
    }

    void Jump() {
        if ( IsGrounded() ) {
            // ForceMode.Impulse adds JHeight divided by the body's mass to its upward velocity in
            // one step.
            rb.AddForce( Vector3.up * JHeight, ForceMode.Impulse );
        }
    }

    void Crouch( bool crouch ) {
        // While sprinting, crouch requests change neither collider height nor speed.
        if ( isSprint ) return;
        if ( crouch ) {
            GetComponent< CapsuleCollider >().height = 1;
            mCamera.transform.localPosition = Vector3.MoveTowards(
                mCamera.transform.localPosition,
                new Vector3( mCamera.transform.localPosition.x,
                    0.7f,
                    mCamera.transform.localPosition.z ),
                Time.deltaTime * 3 );
            speed = crouchSpeed;
        };
        if ( !crouch ) {
            GetComponent< CapsuleCollider >().height = 2;
            speed = walkSpeed;
        }
    }

  protected bool IsGrounded() {
      // Everything except ignoreLayer is tested. With a collider 2 high and distanceToGround 0.1,
      // the half-extents are 0.3 of the width and 0.03 high, centred 1.015 below the transform. If
      // the transform sits at the collider's centre, the box straddles the capsule's bottom.
      int layerMask = ~ignoreLayer;
      Vector3 colSize = col.bounds.size;
      boxSize = new Vector3( colSize.x, distanceToGround, colSize.z ) * .3f;
      boxCenter = transform.position + Vector3.down * (colSize.y + boxSize.y) * .5f;
      return Physics.OverlapBox( boxCenter, boxSize, transform.rotation, layerMask,
            QueryTriggerInteraction.Ignore
            ).Length > 0;
  }
}
