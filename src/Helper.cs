/*
 * canSeeTarget is true only when to is closer than searchRadius, lies under 60 degrees off from's
 * forward, and is the first collider hit by a ray toward it; hitting any other object, a child of
 * the target included, counts as blocked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Helper
{
    public static bool canSeeTarget(GameObject from, GameObject to, float searchRadius)
    {
        
        Vector3 dirToTarget = to.transform.position - from.transform.position;
        
        if (dirToTarget.magnitude >= searchRadius)
        {
            return false;
        }

        if (Vector3.Angle(from.transform.forward, dirToTarget) >= 60f)
        {
            return false;
        }
        
        RaycastHit hitInfo;

        if (Physics.Raycast(from.transform.position, dirToTarget.normalized, out hitInfo, searchRadius))
        {
            if (hitInfo.collider.gameObject != to) return false;
        }
        else
        {
            return false;
        }
        
        
        return true;
    }
}
