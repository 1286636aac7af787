/*
 * Runs the interlude between boss phases. The boss flies to centerPoint with its box collider off,
 * parks there with the agent disabled, waits 4 seconds, then spins and fires rapidly while
 * triggering spawn effects. After 50 shots it sets the AI's setState flag, which AI takes as the
 * signal to switch to the next wave. Exit restores the collider and the agent.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class FlyWaveInbetween : IState
{
    [Header("OwnerOBJReferences")] 
    public GameObject ownerGameObject;
    public GameObject miniGun;
    public GameObject player;
    public NavMeshAgent navMeshAgent;
    public GameObject centerPoint;

    public float ownerGOSpeed;
    
    private Action flyingAnim;
    private Action flyingShootingAnim;

    private Action fireBullet;

    private Action inbetweenEffects;

    [Header("ShootingValues")] 
    public float bulletsFiredPerRound = 1;
    private float countPerRound = 0;
    
    public float fireRate = 1f;
    private float nextFire = 0f;

    private float reloadTimer;

    private float timer = 0f;

    private bool hasReached = false;
    
    public FlyWaveInbetween(GameObject ownerGameObject, GameObject miniGun, GameObject player, GameObject centerPoint,
        float fireRate, float bulletsFiredPerRound, float reloadTimer, float ownerGOSpeed, NavMeshAgent navMeshAgent,
        Action flyingAnim, Action flyingShootingAnim, Action fireBullet, Action inbetweenEffects)
    {
        this.ownerGameObject = ownerGameObject;
        this.miniGun = miniGun;
        this.player = player;
        this.centerPoint = centerPoint;
        // The passed fireRate is not used; shots in this state are spaced 0.3 seconds apart.
        this.fireRate = 0.3f;
        this.bulletsFiredPerRound = bulletsFiredPerRound;
        this.reloadTimer = reloadTimer;
        this.ownerGOSpeed = ownerGOSpeed;
        this.navMeshAgent = navMeshAgent;
        this.flyingAnim = flyingAnim;
        this.flyingShootingAnim = flyingShootingAnim;
        this.fireBullet = fireBullet;
        this.inbetweenEffects = inbetweenEffects;
    }
    
    public void Enter()
    {
        ownerGameObject.GetComponent<BoxCollider>().enabled = false;
        navMeshAgent.SetDestination(centerPoint.transform.position);
    }
    
    
    public void Execute()
    {
        
        // Arrival is checked only while the agent is active; disabling it here makes later checks
        // fail, so this block runs once.
        if (navMeshAgent.isActiveAndEnabled && !navMeshAgent.pathPending && navMeshAgent.remainingDistance < 0.001f)
        {
            navMeshAgent.isStopped = true;
            navMeshAgent.enabled = false;
        }

        if (navMeshAgent.isActiveAndEnabled)
        {
            return;
        }

        // timer counts only after the agent is disabled, so the 4-second wait begins on arrival.
        timer += Time.deltaTime;

        if (timer < 4)
        {
            return;
        }

        // The check comes before firing, so the flag is set on the frame after the 50th shot, and
        // firing goes on until AI switches state.
        if (countPerRound >= 50f)
        {
            ownerGameObject.GetComponent<AI>().setState = true;
        }

        FireBullets();

    }

    public void FireBullets()
    {
        Vector3 eulerAngles = ownerGameObject.transform.eulerAngles;
        
        // Yaw grows by 500 degrees per second (5 × 100 × deltaTime), while pitch eases toward -18
        // degrees.
        eulerAngles.y += 5f * (Time.deltaTime * 100);
        
        eulerAngles.x = Mathf.LerpAngle(eulerAngles.x, -18f, Time.deltaTime);
        
        ownerGameObject.transform.eulerAngles = eulerAngles;

        if (Time.time > nextFire)
        {
            nextFire = Time.time + fireRate;
            flyingShootingAnim();
            fireBullet();
            countPerRound++;

            // Effects are triggered on every even shot count: 2, 4, 6 and so on.
            if (countPerRound % 2 == 0)
            {
                inbetweenEffects();
            }
        }
    }
    
    public void Exit()
    {
        ownerGameObject.GetComponent<BoxCollider>().enabled = true;
        navMeshAgent.enabled = true;
    }
}
