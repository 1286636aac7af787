/*
 * While a configured fire key is held and the shared AmmoManager pool is not empty, this spawns a
 * copy of the pool's last entry at SpawnPoint and pushes it forward. It then tells AmmoManager to
 * decrease ammo, at most once per fireRate seconds. Holding fire also cancels the PlayerController
 * sprint.
 */
using UnityEngine;

public class FireBullet : MonoBehaviour {
    public GameObject SpawnPoint;
    [SerializeField] private KeyCode[] Fire;

    private float nextFire;
    private AmmoManager ammoManager;
    private PlayerController playerController;
    public ParticleSystem[] particleSystem;

    public float speed = 100f;
    public float fireRate = 1f;

    void Start() {
        ammoManager = GameObject.FindGameObjectWithTag("AmmoManager").GetComponent<AmmoManager>();
        playerController = this.GetComponent<PlayerController>();
    }

    void Update() {
        for ( int i = 0; i < Fire.Length; i += 1 ) {
            if ( Input.GetKey( Fire[ i ] ) && ammoManager.ammoPool.Count > 0 ) {
                if ( playerController.sprintKey ) {
                    playerController.Sprinting( false );
                }
                // nextFire moves forward before Trigger, so when two fire keys are held in the
                // same frame only the first one passes this check.
                if ( Time.time > nextFire ) {
                    nextFire = Time.time + fireRate;
                    Trigger();
                }
            }
        }
    }

    public void Trigger() {
        Physics.IgnoreLayerCollision( 10, 11, true );
        GameObject spawnedObj = Instantiate(
                ammoManager.ammoPool[ ammoManager.ammoPool.Count - 1 ],
                SpawnPoint.transform.position,
                SpawnPoint.transform.rotation );
            
        spawnedObj.GetComponent< Rigidbody >()
            .AddForce( SpawnPoint.transform.forward * speed, ForceMode.Force );

        ammoManager.DecreaseAmmo();
    }
}
