/*
 * Holding the left mouse button plays the suction particles and drags the aimed object toward
 * HooverPos. When the object reaches HooverPos it is destroyed and ammoManager.UpdateAmmo is
 * called. Targets are picked every frame by a sphere cast from the main camera and marked with an
 * outline. Moving out of range, switching targets or releasing the button gives the target its
 * gravity back and clears it.
 */
using UnityEngine;

public class Hoover : MonoBehaviour {
    private bool isHoovering;
    public float suckSpeed;
    public float HooverSuckLength;
    public float hooverSuckRange;
    public Transform HooverPos;
    private AmmoManager ammoManager;
    public ParticleSystem[] particleSystems;
    private PlayerController playerController;
    private GameObject currentPullable;
    private GameObject lastPullable;
    private RaycastHit hitInfo;

    private void Start() {
        ammoManager = GameObject
            .FindGameObjectWithTag( "AmmoManager" )
            .GetComponent< AmmoManager >();
        playerController = GetComponent< PlayerController >();
    }

    private void Update() {
        if ( Input.GetKey( KeyCode.Mouse0 ) ) {
            HooverUp();
            isHoovering = true;
        }
        // This runs after HooverUp, so on the first held frame a new target is found here and
        // loses gravity, and it only starts moving on the next frame.
        DetectObj( HooverSuckLength );

        if ( Input.GetKeyUp( KeyCode.Mouse0 ) ) {
            if ( currentPullable != null ) {
                DropObj();
            }
            foreach ( var particle in particleSystems ) {
                particle.Stop();
            }

            isHoovering = false;
        }
    }

    public void HooverUp() {
        if ( playerController.sprintKey ) {
            playerController.Sprinting( false );
        }
        foreach ( var particle in particleSystems ) {
            particle.Play();
        }
        if ( currentPullable == null ) {
            return;
        }

        // Distance is measured before the move, so the 0.1 capture check below uses last frame's
        // position.
        Vector3 direction = currentPullable.transform.position - HooverPos.transform.position;
        float distance = direction.magnitude;

        if ( distance >= hooverSuckRange ) {
            DropObj();
        } else {
            currentPullable.transform.position = Vector3.MoveTowards(
                currentPullable.transform.position,
                HooverPos.transform.position,
                suckSpeed * Time.deltaTime );
        }

        // DropObj above clears currentPullable, and this return keeps the capture check from using
        // it afterwards.
        if ( currentPullable == null ) {
            return;
        }

        if ( distance <= 0.1 ) {
            Destroy( currentPullable );
            currentPullable = null;
            ammoManager.UpdateAmmo();
        }
    }

    private void DetectObj( float length ) {
        Ray detectRay = Camera.main.ViewportPointToRay( new Vector3( 0.5f, 0.5f, 0 ) );

        // A sphere cast of radius 0.1 along the ray through the centre of the viewport, limited to
        // HooverSuckLength, finds the aimed object.
        if ( Physics.SphereCast( detectRay, 0.1f, out hitInfo, length ) ) {
            if ( hitInfo.collider.CompareTag( "Pullable" ) ) {
                // Objects are compared themselves, since every spawned rock shares its prefab's name.
                if ( currentPullable != null && currentPullable != hitInfo.collider.gameObject ) {
                    Material previousMaterial = currentPullable.GetComponent< Renderer >().material;
                    previousMaterial.SetFloat( "_OutlineWidth", 0.00f );
                    print( "OutlineWidth 0" );

                    DropObj();
                }
                currentPullable = hitInfo.collider.gameObject;
                // Renderer.material gives this renderer its own material instance, so the outline
                // width changes only on this object.
                Material currentMaterial = currentPullable.GetComponent< Renderer >().material;
                currentMaterial.SetFloat( "_OutlineWidth", 1.07f );
                if ( isHoovering ) {
                    currentPullable.GetComponent< Rigidbody >().useGravity = false;
                }
            }
        }
    }

    private void DropObj() {
        currentPullable.GetComponent< Rigidbody >().useGravity = true;
        currentPullable = null;
        print( "Dropping" );
    }
}
