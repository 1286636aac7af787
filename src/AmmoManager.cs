using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the gathered rounds, newest last, and the vacuum grenades left to throw.
/// </summary>
public class AmmoManager : MonoBehaviour {
    public GameObject ammoPrefab;
    public List<GameObject> ammoPool;
    public int grenadeCurrentAmount;

    // Called once for each rock gathered by the hoover or a grenade.
    public void UpdateAmmo() {
        ammoPool.Add( ammoPrefab );
    }

    // Called after a shot, which spawned a copy of the newest round.
    public void DecreaseAmmo() {
        ammoPool.RemoveAt( ammoPool.Count - 1 );
    }

    public void DecreaseGrenadeAmmo() {
        grenadeCurrentAmount -= 1;
    }
}
