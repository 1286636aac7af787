/*
 * Walks the NavMeshAgent through the Points transforms in order, looping back to the first, and
 * waits at each point until timer reaches wanderTimer. Execute re-sends the current point every
 * frame. Once the agent is within 0.5 units, Execute calls GoToNextPoint and adds the frame time
 * to timer.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Patrol : IState
{
    private GameObject ownerGameObject;
    private GameObject Player;
    private float VeiwDistance;
    private NavMeshAgent navMeshAgent;
    
    private float timer;

    private float wanderTimer;
    private float wanderRadius;
    private Transform[] Points;
    private int destPoint = 0;

    private Action onSeePlayer;

    private bool seenPlayer = false;


    public Patrol(GameObject ownerGameObject, float VeiwDistance, GameObject Player, NavMeshAgent navMeshAgent, float wonderTimer,
        Transform[] Points)
    {
        this.ownerGameObject = ownerGameObject;
        this.VeiwDistance = VeiwDistance;
        this.Player = Player;
        this.navMeshAgent = navMeshAgent;
        this.Points = Points;
    }

    public void Enter()
    {
        
        // On the first Enter, GoToNextPoint runs before wanderTimer is set to 1, while both it and
        // timer are 0, so destPoint advances straight away.
        GoToNextPoint();
        
        wanderTimer = 1;
    }
    public void Execute()
    {
        navMeshAgent.SetDestination(Points[destPoint].position);
        
        if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance <= 0.5f)
        {
            Debug.Log("Here");
            GoToNextPoint();

            timer += Time.deltaTime;
        }
    }
    public void GoToNextPoint()
    {
        Debug.Log("GoHere");
        // Returns if no points have been set up
        if (Points.Length == 0)
        {
            return;
        }
        
        if (timer >= wanderTimer)
        {
            Debug.Log("Triggering Nexr");
            navMeshAgent.destination = Points[destPoint].position;
            // Modulo wraps the index; with 3 points destPoint goes 0, 1, 2, 0.
            destPoint = (destPoint + 1) % Points.Length;
            timer = 0;
        }

    }
    public void Exit()
    {
        
    }
}
