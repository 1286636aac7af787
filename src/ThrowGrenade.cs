/*
 * On release of any key listed in Throw, spawns a grenade at SpawnPoint with this object's
 * rotation and gives it velocity along SpawnPoint's forward times throwSpeed in world space. It
 * then spends one grenade through AmmoManager. Ammo is checked per key, so releasing two listed
 * keys in one frame throws two while ammo lasts.
 */
using UnityEngine;

public class ThrowGrenade : MonoBehaviour
{
    [SerializeField]
    private KeyCode[] Throw;
    public GameObject SpawnPoint;
    public Rigidbody PrefabVacuumGrenade;
    [Space]
    public float throwSpeed = 10f;

    private AmmoManager ammoManager;

    // Start is called before the first frame update
    void Start()
    {
        ammoManager = GameObject.FindGameObjectWithTag("AmmoManager").GetComponent<AmmoManager>();
    }


    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < Throw.Length; i++)
        {
            if (Input.GetKeyUp(Throw[i]) && ammoManager.grenadeCurrentAmount > 0)
            {
                Rigidbody clone = Instantiate(PrefabVacuumGrenade, SpawnPoint.transform.position, transform.rotation);
                clone.velocity = SpawnPoint.transform.TransformDirection(Vector3.forward * throwSpeed);
                ammoManager.DecreaseGrenadeAmmo();
                Debug.Log("GrenadeThrow");
            }
        }

    }
}
