using UnityEngine;

/// <summary>
/// Adds a knockback impulse on layer 12 hits after the base damage.
/// </summary>
public class RockProjectile : ProjectileDamage
{
    public float knockbackForce;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    protected override void OnTriggerEnter(Collider other) 
    {
        // Destroy is deferred to frame end, so the knockback below still runs.
        base.OnTriggerEnter(other);
        
        if(other.gameObject.layer == 12)
        {
            // Assumes a layer 12 collider has an attached Rigidbody; attachedRigidbody is null
            // otherwise.
            Vector3 awayFromRock = other.attachedRigidbody.transform.position - this.transform.position;
            // The away vector pushes the target away from the rock's position, plus an upward kick,
            // both scaled by knockbackForce.
            other.attachedRigidbody.AddForce((awayFromRock + this.transform.up) * knockbackForce, ForceMode.Impulse);
        }
    }
}
