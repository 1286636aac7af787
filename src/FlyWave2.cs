/*
 * Flies the boss to centerPoint, climbs to baseOffsetHighest, and then fires at the player with no
 * pause between rounds, limited only by fireRate. Enter sets the destination. Each frame, Execute
 * handles the phases in order: still travelling, then rising, then firing. It stays in the firing
 * phase until AI replaces the state.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class FlyWave2 : IState
{
    [Header("OwnerOBJReferences")] 
    public GameObject ownerGameObject;
    public GameObject miniGun;
    public GameObject player;
    public NavMeshAgent navMeshAgent;
    public GameObject centerPoint;

    public float ownerGOSpeed;
    public float baseOffsetHighest;
    public float baseOffsetLowest;
    
    private Action flyingAnim;
    private Action flyingShootingAnim;

    private Action fireBullet;

    private Action flyWaveInbetween;

    [Header("ShootingValues")] 
    public float bulletsFiredPerRound = 1;
    private float countPerRound = 0;
    
    public float fireRate = 1f;
    private float nextFire = 0f;

    private float reloadTimer;

    private float timer = 0f;
    
    public FlyWave2(GameObject ownerGameObject, GameObject miniGun, GameObject player, GameObject centerPoint,
        float fireRate, float bulletsFiredPerRound, float reloadTimer, float ownerGOSpeed, float baseOffsetHighest,
        float baseOffsetLowest, NavMeshAgent navMeshAgent, Action flyingAnim, Action flyingShootingAnim, Action fireBullet,
        Action flyWaveInbetween)
    {
        this.ownerGameObject = ownerGameObject;
        this.miniGun = miniGun;
        this.player = player;
        this.centerPoint = centerPoint;
        this.fireRate = fireRate;
        this.bulletsFiredPerRound = bulletsFiredPerRound;
        this.reloadTimer = reloadTimer;
        this.ownerGOSpeed = ownerGOSpeed;
        this.baseOffsetHighest = baseOffsetHighest;
        this.baseOffsetLowest = baseOffsetLowest;
        this.navMeshAgent = navMeshAgent;
        this.flyingAnim = flyingAnim;
        this.flyingShootingAnim = flyingShootingAnim;
        this.fireBullet = fireBullet;
        this.flyWaveInbetween = flyWaveInbetween;
    }
    
    public void Enter()
    {
        navMeshAgent.SetDestination(centerPoint.transform.position);
        flyingAnim();
    }
    
    
    public void Execute()
    {
        // Nothing happens until the agent is within 0.001 units of centerPoint.
        if (navMeshAgent.remainingDistance > 0.001f)
        {
            return;
        }

        // baseOffset rises by ownerGOSpeed per second; from 0 to a highest of 6 at speed 2 takes
        // about 3 seconds, and the final step can pass the limit slightly because the check comes
        // before the add.
        if (navMeshAgent.baseOffset < baseOffsetHighest)
        {
            navMeshAgent.baseOffset += Time.deltaTime * ownerGOSpeed;
        }
        else
        {
            FireBullets();
        }


    }

    public void FireBullets()
    {
        // Same aiming as FlyWave1: a gradual body turn plus a direct minigun LookAt.
        ownerGameObject.transform.rotation = Quaternion.Lerp(ownerGameObject.transform.rotation,
            Quaternion.LookRotation(player.transform.position - ownerGameObject.transform.position),
            Time.deltaTime * 0.9f);
        
        miniGun.transform.LookAt(player.transform.position, Vector3.up);

        // Shots are spaced at least fireRate seconds apart.
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            flyingShootingAnim();
            fireBullet();
            countPerRound++;
        }
    }
    
    /// <summary>
    /// Exit leaves baseOffset at its raised height for whichever state follows.
    /// </summary>
    public void Exit()
    {
        
    }
}
