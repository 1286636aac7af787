/*
 * Runs a fire-then-wander cycle for the flying boss. While countPerRound is below
 * bulletsFiredPerRound, Execute fires at the player. Otherwise it wanders to random NavMesh points
 * and counts time until reloadTimer, then resets the count to start the next round. Animation and
 * the projectile itself come from callbacks supplied by AI.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class FlyWave1 : IState
{
    [Header("OwnerOBJReferences")] public GameObject ownerGameObject;
    public GameObject miniGun;
    public GameObject player;
    public NavMeshAgent navMeshAgent;

    private Action flyingAnim;
    private Action flyingShootingAnim;

    private Action fireBullet;

    private Action flyWaveInbetween;
    
    [Header("Movement")]
    public float wanderRadius = 5f;

    [Header("ShootingValues")] 
    public float bulletsFiredPerRound = 1;
    private float countPerRound = 0;
    
    public float fireRate = 1f;
    private float nextFire = 0f;

    private float reloadTimer;

    private float timer = 0f;
    
    public FlyWave1(GameObject ownerGameObject, GameObject miniGun, GameObject player, float fireRate,
        float bulletsFiredPerRound, float reloadTimer, float wanderRadius, NavMeshAgent navMeshAgent,
        Action flyingAnim, Action flyingShootingAnim, Action fireBullet, Action flyWaveInbetween)
    {
        this.ownerGameObject = ownerGameObject;
        this.miniGun = miniGun;
        this.player = player;
        this.fireRate = fireRate;
        this.bulletsFiredPerRound = bulletsFiredPerRound;
        this.reloadTimer = reloadTimer;
        this.wanderRadius = wanderRadius;
        this.navMeshAgent = navMeshAgent;
        this.flyingAnim = flyingAnim;
        this.flyingShootingAnim = flyingShootingAnim;
        this.fireBullet = fireBullet;
        this.flyWaveInbetween = flyWaveInbetween;
    }
    public void Enter()
    {
        // Starting with the count already full makes the state open with a wander period rather
        // than a round of shots.
        countPerRound = bulletsFiredPerRound;
        
        flyingAnim();
    }
    
    
    public void Execute()
    {
        if (countPerRound < bulletsFiredPerRound)
        {
            FireBullets();
        }
        else
        {
            // Move around 
            if (navMeshAgent.remainingDistance < 0.1f && timer <= reloadTimer)
            {
                // A new random destination is picked only when the previous one is reached and the
                // reload period is still running.
                Vector3 randomPosition = RandomNavSphere(ownerGameObject.transform.position, wanderRadius, -1);
                
                navMeshAgent.SetDestination(randomPosition);
            }
            
            flyingAnim();
            timer += Time.deltaTime;

            // When the reload period ends, the agent is told to stay where it is and the count
            // resets; with bulletsFiredPerRound 3 and fireRate 1, the next round is three shots at
            // least one second apart.
            if (timer >= reloadTimer)
            {
                navMeshAgent.SetDestination(ownerGameObject.transform.position);
                countPerRound = 0;
                timer = 0;
            }   
        }
    }

    public void FireBullets()
    {
        // The body turns gradually, moving Time.deltaTime * 0.9 of the remaining angle toward the
        // player each frame, while the minigun aims at the player at once.
        ownerGameObject.transform.rotation = Quaternion.Lerp(ownerGameObject.transform.rotation,
            Quaternion.LookRotation(player.transform.position - ownerGameObject.transform.position),
            Time.deltaTime * 0.9f);
        
        miniGun.transform.LookAt(player.transform.position, Vector3.up);

        // nextFire keeps shots at least fireRate seconds apart, however often this is called.
        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            flyingShootingAnim();
            fireBullet();
            countPerRound++;
        }
    }

    /// <summary>
    /// Picks a random point within dist of origin and snaps it to the nearest NavMesh point within
    /// dist; a layerMask of -1 allows all areas.
    /// </summary>
    public static Vector3 RandomNavSphere(Vector3 origin, float dist, int layerMask) 
    {
        Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * dist;
        
        randomDirection += origin;

        NavMeshHit navHit;
        
        NavMesh.SamplePosition(randomDirection, out navHit, dist, layerMask); 
        
        return navHit.position;
    }
 
    public void Exit()
    {
        
    }

}
