/*
 * Wanders the owner between random NavMesh points within wanderRadius of its current position and
 * counts how many points it reaches. Enter sets the first destination and clears searchCount.
 * Execute picks a new point and raises the count each time the agent gets within 0.5 units of its
 * destination.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class LostTargetSearch : IState
{
    private GameObject ownerGameObject;
    private GameObject chaseTarget;
    private float VeiwDistance;

    private NavMeshAgent navMeshAgent;

    private float timer;

    private float searchCount;

    private Action onSeePlayer;

    private Action Patrol;

    private float wanderRadius;

    public LostTargetSearch(GameObject ownerGameObject, GameObject chaseTarget,
        float VeiwDistance, NavMeshAgent navMeshAgent, float wanderRadius)
    {
        this.ownerGameObject = ownerGameObject;
        this.chaseTarget = chaseTarget;
        this.VeiwDistance = VeiwDistance;
        this.navMeshAgent = navMeshAgent;
        this.wanderRadius = wanderRadius;
    }

    public void Enter()
    {
        Vector3 randomPosition = RandomNavSphere(ownerGameObject.transform.position, wanderRadius, -1);
        
        
        navMeshAgent.SetDestination(randomPosition);

        searchCount = 0;
    }
    public void Execute()
    {
        if(navMeshAgent.remainingDistance < 0.5f)
        {
            Vector3 randomPosition = RandomNavSphere(ownerGameObject.transform.position, wanderRadius, -1);
        
            
            navMeshAgent.SetDestination(randomPosition);
            Debug.Log("wander is false");
            // searchCount rises once per reached point, so it reads 3 after three arrivals since
            // Enter.
            searchCount++;
        }
    }
    
    /// <summary>
    /// Same sampling as in the FlyWave states: a random point within dist of origin, snapped to the
    /// NavMesh within dist, with all areas allowed for -1.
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
