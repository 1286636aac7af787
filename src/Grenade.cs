/*
 * Runs a timed vacuum effect from a coroutine started in Start. After grenadeStarttime the grenade
 * is frozen in place. After grenadeLifetime a particle object appears 2 units above it, and
 * Pullable-tagged objects within grenadeRadius are gathered. For grenadeCountdown seconds those
 * objects are pulled toward the particles with gravity off. After grenadeEndtime each remaining
 * one adds ammo through AmmoManager and is destroyed, along with the particles and the grenade.
 * With the 10-second defaults, the pull starts 20 seconds after spawn and everything is gone about
 * 40 seconds after spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grenade : MonoBehaviour
{
       
    public float grenadeStarttime = 10f;
    public float grenadeLifetime = 10f;
    public float grenadeEndtime = 10f;

    public float forceSpeed;

    public float grenadeCountdown = 10f;

    [Space]

    public float grenadeRadius = 10f;
    public float dist;
    public int maxRange;
    private Rigidbody rb;

    [Space]

    public GameObject Particles;
    /// <summary>
    /// Public and serialized, so entries already in the list are pulled and counted along with
    /// those found by DetectPullable.
    /// </summary>
    public List<GameObject> pullableItems;
    public AmmoManager ammoManager;

    private bool isPullable;
    private GameObject Player;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        Player = GameObject.FindGameObjectWithTag("Player");
        ammoManager = GameObject.FindGameObjectWithTag("AmmoManager").GetComponent<AmmoManager>();
        StartCoroutine(VacuumGrenade());
    }

    // Update is called once per frame
    void Update()
    {

    }
    public IEnumerator VacuumGrenade()
    {
        yield return new WaitForSeconds(grenadeStarttime);
        // Freezing position and X/Z rotation still leaves rotation about Y free.
        rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        yield return new WaitForSeconds(grenadeLifetime);
        GameObject Clone = Instantiate(Particles, new Vector3(transform.position.x, transform.position.y+2, transform.position.z), transform.rotation);
        //detect all objects within the range, and add the to the list of objects;
        DetectPullable(gameObject.transform.position, grenadeRadius);
        float timeRemaining = grenadeCountdown;
        // The loop yields one frame per pass, so the pull lasts about grenadeCountdown seconds of
        // game time.
        while (timeRemaining >= 0)
        {
            timeRemaining -= Time.deltaTime;
            // An item hoovered up meanwhile is gone, and is neither pulled nor counted.
            pullableItems.RemoveAll(item => item == null);
            foreach(GameObject Items in pullableItems)
            {
                Items.GetComponent<Rigidbody>().useGravity = false;
                // Each item moves at most forceSpeed units per second toward the particle clone
                // and stops exactly on it.
                Items.transform.position = Vector3.MoveTowards(Items.transform.position, Clone.transform.position, forceSpeed*Time.deltaTime);
            }
            yield return null;
            
        }
        Debug.Log("Grenade attack");
        yield return new WaitForSeconds(grenadeEndtime);
        pullableItems.RemoveAll(item => item == null);
        // UpdateAmmo is called once for each pulled object still present.
        foreach(GameObject Ammo in pullableItems)
        {
            ammoManager.UpdateAmmo();
        }
        
        Destroy(Clone);
        foreach(GameObject PullableObjects in pullableItems)
        {
            Destroy(PullableObjects);
        }
        pullableItems.RemoveRange(0, pullableItems.Count);
        Destroy(gameObject);
    }
    void DetectPullable(Vector3 center, float radius)
    {
        Collider[] overlaps = Physics.OverlapSphere(center, radius);
        for (int i = 0; i < overlaps.Length; i++)
        {
            
            if (overlaps[i].gameObject.tag == "Pullable")
            {
                pullableItems.Add(overlaps[i].gameObject);
            }
        }
    }

}
