/*
 * On entering any trigger, sends DecreaseHealth with projectileDamage to objects on layers 12 or
 * 11, then destroys itself.
 */
using UnityEngine;

public class ProjectileDamage : MonoBehaviour
{
    public int projectileDamage;
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 12 || other.gameObject.layer == 11)
        {
            other.gameObject.SendMessage("DecreaseHealth", projectileDamage);
        }
        
        Destroy(this.gameObject);
    }
}
