/*
 * Keeps the boss moving between random NavMesh points near itself while it drifts to random
 * heights and fires at the player without stopping. Enter chooses the first destination and a
 * target baseOffset between baseOffsetLowest and baseOffsetHighest. Each Execute eases the height
 * toward that target and picks a new point and a new height whenever the agent arrives. It then
 * fires, so movement and shooting happen together rather than in turns.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class FlyWave3 : IState
{
    [Header("OwnerOBJReferences")] 
    public GameObject ownerGameObject;
    public GameObject miniGun;
    public GameObject player;
    public NavMeshAgent navMeshAgent;
    public GameObject centerPoint;

    public float ownerGOSpeed;
    public float wanderRadius;
    public float baseOffsetHighest;
    public float baseOffsetLowest;

    /// <summary>
    /// Target baseOffset for the current leg; replaced each time a destination is reached.
    /// </summary>
    private float randomNum;
    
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
    
    public FlyWave3(GameObject ownerGameObject, GameObject miniGun, GameObject player, GameObject centerPoint,
        float fireRate, float bulletsFiredPerRound, float reloadTimer, float ownerGOSpeed, float baseOffsetHighest,
        float baseOffsetLowest, float wanderRadius, NavMeshAgent navMeshAgent, Action flyingAnim,
        Action flyingShootingAnim, Action fireBullet, Action flyWaveInbetween)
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
        this.wanderRadius = wanderRadius;
        this.navMeshAgent = navMeshAgent;
        this.flyingAnim = flyingAnim;
        this.flyingShootingAnim = flyingShootingAnim;
        this.fireBullet = fireBullet;
        this.flyWaveInbetween = flyWaveInbetween;
    }
    
    public void Enter()
    {
        Vector3 randomPosition = RandomNavSphere(ownerGameObject.transform.position, wanderRadius, -1);

        navMeshAgent.SetDestination(randomPosition);
        
        // Random.Range with floats gives any value between the two bounds; with 2 and 8 it could
        // give 5.3.
        randomNum = UnityEngine.Random.Range(baseOffsetLowest, baseOffsetHighest);
    }
    
    
    public void Execute()
    {

        if (navMeshAgent.baseOffset != randomNum)
        {
            // MoveTowards never passes randomNum, so the height settles exactly on it; at
            // ownerGOSpeed 2, a change from 3 to 6 takes 1.5 seconds.
            navMeshAgent.baseOffset = Mathf.MoveTowards(navMeshAgent.baseOffset, randomNum,
                Time.deltaTime * ownerGOSpeed);
        }

        // If the destination is reached before the height target, the new height target replaces
        // the old one mid-climb.
        if (navMeshAgent.remainingDistance < 0.1f)
        {
            Vector3 newPosition = RandomNavSphere(ownerGameObject.transform.position, wanderRadius, -1);
                
            navMeshAgent.SetDestination(newPosition);
            randomNum = UnityEngine.Random.Range(baseOffsetLowest, baseOffsetHighest);   
        }

        // Firing is attempted every frame; the fireRate check inside decides whether a shot goes
        // out.
        FireBullets();
    }

    
    
    /// <summary>
    /// Same sampling as FlyWave1.RandomNavSphere: a random point within dist of origin, snapped to
    /// the NavMesh within dist.
    /// </summary>
    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layerMask) 
    {
        Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * dist;
        
        randomDirection += origin;

        NavMeshHit navHit;
        
        NavMesh.SamplePosition(randomDirection, out navHit, dist, layerMask); 
        
        return navHit.position;
    }

    public void FireBullets()
    {
        ownerGameObject.transform.rotation = Quaternion.Lerp(ownerGameObject.transform.rotation,
            Quaternion.LookRotation(player.transform.position - ownerGameObject.transform.position),
            Time.deltaTime * 0.9f);
        
        miniGun.transform.LookAt(player.transform.position, Vector3.up);

        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            flyingShootingAnim();
            fireBullet();
            countPerRound++;
        }
    }
    
    public void Exit()
    {
        
    }
}
