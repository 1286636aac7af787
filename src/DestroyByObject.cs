using UnityEngine;

public class DestroyByObject : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Boundary" || other.gameObject.tag == "Ground")
        {

            // Bullets are deactivated, not destroyed, so they stay in the scene for reuse; every
            // other object is destroyed.
            if (gameObject.tag == "Bullet")
            {
                gameObject.SetActive(false);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
