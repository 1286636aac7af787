/*
 * Tests the state classes driven by StateMachines, as well as Helper.canSeeTarget, in a scene that
 * holds only a NavMesh area. Open swaps Engine.buildList for that single entry and loads it, At
 * places named markers on the ground, and Frames calls the machine's update before each engine
 * step. The patrol test checks arrival and the pause at each point, the bounded destinations of
 * LostTargetSearch, and that SwitchToPreviousState restores the earlier state object itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class StateTests {
    // A small scene of its own: a 20 by 20 NavMesh and nothing else, since no arena object uses these states.
    static GameObject Open() {
        // Replacing buildList makes Load( 0 ) build only this scene; the area spans -10 to 10 in x
        // and z, which the search bounds check relies on.
        Engine.buildList = new List<(string, Action)> { ( "States", () => NavMesh.area = new Bounds( Vector3.zero, new Vector3( 20, 0, 20 ) ) ) };
        Engine.Load( 0 );
        return new GameObject( "Guard" );
    }

    static GameObject At( float x, float z, string name = "Point" ) {
        var go = new GameObject( name );
        go.transform.position = new Vector3( x, 0, z );
        return go;
    }

    static void Frames( StateMachines machine, int count ) {
        for ( int i = 0; i < count; i++ ) {
            machine.ExecuteStateUpdate();
            Engine.Step();
        }
    }

    [Fact]
    public void J12_PatrolPausesAtEachPointSearchWandersAndTheMachineGoesBack() {
        var guard = Open();
        var agent = guard.AddComponent<NavMeshAgent>();
        agent.speed = 5;
        var points = new[] { At( 5, 0 ).transform, At( 5, 5 ).transform, At( 0, 5 ).transform };
        var machine = new StateMachines();
        var patrol = new Patrol( guard, 10, null, agent, 1, points );
        machine.ChangeState( patrol );
        // The guard must stand exactly on the second point after 80 frames, stay there for 25
        // more, and reach the third after another 75.
        Frames( machine, 80 );
        Assert.Equal( points[ 1 ].position, guard.transform.position );
        Frames( machine, 25 );
        Assert.Equal( points[ 1 ].position, guard.transform.position ); // the pause
        Frames( machine, 75 );
        Assert.Equal( points[ 2 ].position, guard.transform.position );

        var search = new LostTargetSearch( guard, null, 10, agent, 6 );
        machine.ChangeState( search );
        var visited = new HashSet<Vector3>();
        // Each of 300 frames records the destination the search has picked; there must be at least
        // three distinct ones, all inside the area and on the ground.
        for ( int i = 0; i < 300; i++ ) {
            Frames( machine, 1 );
            visited.Add( agent.destination );
        }
        Assert.True( visited.Count >= 3 );
        Assert.All( visited, p => Assert.True( Math.Abs( p.x ) <= 10 && Math.Abs( p.z ) <= 10 && p.y == 0 ) );

        machine.ChangeState( new Chase() );
        Vector3 last = agent.destination;
        Frames( machine, 100 );
        Assert.Equal( last, agent.destination ); // Chase does nothing of its own
        // The previous state is the same search object, not a new one.
        machine.SwitchToPreviousState();
        Assert.Same( search, machine.currentlyRunningState );
    }

    [Fact]
    public void CanSeeTargetNeedsRangeTheSixtyDegreeConeAndAClearLine() {
        Open();
        var eye = At( 0, 0, "Eye" );
        var target = At( 0, 5, "Target" );
        target.AddComponent<BoxCollider>();
        Assert.True( Helper.canSeeTarget( eye, target, 10 ) );
        Assert.False( Helper.canSeeTarget( eye, target, 5 ) ); // at the range is out of range
        target.transform.position = new Vector3( 5, 0, 2 );
        Assert.False( Helper.canSeeTarget( eye, target, 10 ) ); // 68 degrees off forward
        target.transform.position = new Vector3( 0, 0, 5 );
        // A box halfway between the eye and the target blocks the line even though the range and
        // angle checks pass.
        At( 0, 2.5f, "Wall" ).AddComponent<BoxCollider>();
        Assert.False( Helper.canSeeTarget( eye, target, 10 ) );
    }
}
