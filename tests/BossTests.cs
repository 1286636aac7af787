/*
 * Tests of the boss's behaviour. Each test opens a fresh game through Play, steps it a frame or a
 * batch at a time, and checks bullets, health, phase names and components. Watch steps one frame
 * at a time and records the frame at which each object tagged Bullet is first seen. Its static
 * seen set spans every call, so an object counts only once, even if it lingers across several
 * Watch calls. Phase reads the boss AI's state name through Program.Phase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class BossTests {
    static readonly HashSet<GameObject> seen = new HashSet<GameObject>();

    // Runs frames until done() or the limit; gives the frame of each new boss bullet (a frame is 0.02 s).
    static List<int> Watch( int frames, Func<bool> done = null ) {
        var times = new List<int>();
        // done is checked before each frame, so a condition that is already true runs no frames at
        // all; with no done, every one of the given frames is run.
        for ( int i = 0; i < frames && !( done?.Invoke() ?? false ); i++ ) {
            Play.Run( "1" );
            // Time.frameCount is read after the frame has run, so the gaps between entries are in
            // frames; for example, 25 frames make 0.5 s.
            foreach ( var b in GameObject.FindGameObjectsWithTag( "Bullet" ) ) if ( seen.Add( b ) ) times.Add( Time.frameCount );
        }
        return times;
    }

    static string Phase => Program.Phase( Play.Boss.GetComponent<AI>() );

    [Fact]
    public void J8_BulletsFlyFromTheMuzzleHurtThePlayerAndGoAfterTwoSeconds() {
        Play.Open();
        var ai = Play.Boss.GetComponent<AI>();
        var health = Play.Player.GetComponent<Health_Controller>();
        Watch( 500, () => Play.Tagged( "Bullet" ) != null );
        var first = Play.Tagged( "Bullet" );
        Transform muzzle = ai.bulletSpawn.transform;
        // The first bullet must appear exactly one unit ahead of the muzzle along its forward axis
        // and must fly within one degree of the line to the player.
        Assert.Equal( muzzle.position + muzzle.forward, first.transform.position );
        Vector3 toPlayer = Play.Player.transform.position - first.transform.position;
        Assert.True( Vector3.Angle( first.GetComponent<Rigidbody>().velocity, toPlayer ) < 1 );

        first.transform.position = new Vector3( 0, 15, 0 ); // out of everyone's way
        first.GetComponent<Rigidbody>().velocity = Vector3.zero;
        // Parked and stilled, the first bullet can only be removed by its lifetime: it must still
        // exist after 99 more frames and be gone after the 100th, which is 2 s at 0.02 s a frame.
        Play.Run( "99" );
        Assert.True( first != null );
        Assert.True( health.currentHealth < 100 ); // the next bullet of the round hit
        Play.Run( "1" );
        Assert.True( first == null );

        // A projectile spawned at height 0 must be switched off within one frame, so touching the
        // ground puts a bullet out.
        var grounded = UnityEngine.Object.Instantiate( ai.projectile, new Vector3( 5, 0, 5 ), Quaternion.identity );
        Play.Run( "1" );
        Assert.False( grounded.gameObject.activeSelf );
    }

    [Fact]
    public void J9_HealthBandsLeadTheBossThroughItsPhasesToItsFall() {
        Play.Open();
        var boss = Play.Boss;
        var ai = boss.GetComponent<AI>();
        Play.Run( "1 U" );
        Play.Run( "20" );
        Assert.True( ai.aiUI.activeSelf );
        Assert.StartsWith( "MALFUN", ai.uiText.text );
        Play.Run( "300" );
        Assert.False( ai.aiUI.activeSelf );

        // Lines with Q alternate with plain frames, so Q is released between uses; after four of
        // them, the boss must be in FlyWaveInbetween with its box collider off.
        foreach ( var line in new[] { "1 Q", "1", "1 Q", "1", "1 Q", "1", "1 Q", "1" } ) Play.Run( line );
        Assert.Equal( "FlyWaveInbetween", Phase );
        Assert.False( boss.GetComponent<BoxCollider>().enabled );
        Play.Run( "100" );
        Assert.Equal( "MALFUN ... mALFunctiONing", ai.uiText.text.Substring( 0, 25 ) );
        Assert.Equal( ai.centerPoint.transform.position.z, boss.transform.position.z, 2 );
        Watch( 2000, () => Phase == "FlyWave2" );
        Assert.True( boss.GetComponent<BoxCollider>().enabled );
        Play.Run( "200" );
        Assert.True( boss.GetComponent<NavMeshAgent>().baseOffset >= ai.baseOffsetHighest );

        foreach ( var line in new[] { "1 Q", "1", "1 Q", "1", "1 Q", "1" } ) Play.Run( line );
        Assert.Equal( "FlyWaveInbetween", Phase );
        Watch( 2000, () => Phase == "FlyWave3" );
        Assert.Equal( "FlyWave3", Phase );
        Assert.NotEmpty( Watch( 100 ) ); // the last wave fires while it roams

        foreach ( var line in new[] { "1 Q", "1", "1 Q", "1", "1 Q", "1" } ) Play.Run( line );
        Assert.False( boss.GetComponent<NavMeshAgent>().enabled );
        Assert.False( boss.GetComponent<Animator>().enabled );
        Play.Run( "150" );
        Assert.Equal( 1, boss.transform.position.y, 2 ); // resting on the ground
    }

    [Fact]
    public void HealthBandsChooseTheWaveAndAWaveStartsOnlyOnceSetStateIsRaised() {
        Play.Open();
        var ai = Play.Boss.GetComponent<AI>();
        var health = Play.Boss.GetComponent<Health_Controller>();
        // 7.1 keeps the first wave and 6.9 ends it, so the band edge lies between them; in the
        // same way, 4 keeps the second wave and 3.9 ends it.
        health.currentHealth = 7.1f;
        Play.Run( "2" );
        Assert.Equal( "FlyWave1", Phase );
        health.currentHealth = 6.9f;
        Play.Run( "50" );
        Assert.Equal( "FlyWaveInbetween", Phase );
        // The in-between phase holds until setState is raised; one frame later, the next wave must
        // have begun and the flag must be cleared.
        ai.setState = true;
        Play.Run( "1" );
        Assert.Equal( "FlyWave2", Phase );
        Assert.False( ai.setState );
        health.currentHealth = 4;
        Play.Run( "2" );
        Assert.Equal( "FlyWave2", Phase );
        health.currentHealth = 3.9f;
        Play.Run( "50" );
        Assert.Equal( "FlyWaveInbetween", Phase );
        ai.setState = true;
        Play.Run( "1" );
        Assert.Equal( "FlyWave3", Phase );
        health.currentHealth = 0.5f; // below every band but alive
        Play.Run( "2" );
        Assert.True( Play.Boss.GetComponent<NavMeshAgent>().enabled );
        // Health of 0.5 leaves the agent on, while exactly 0 turns it off and clears every
        // Rigidbody constraint, so the fall begins only at zero.
        health.currentHealth = 0;
        Play.Run( "1" );
        Assert.False( Play.Boss.GetComponent<NavMeshAgent>().enabled );
        Assert.Equal( RigidbodyConstraints.None, Play.Boss.GetComponent<Rigidbody>().constraints );
    }

    [Fact]
    public void FlyWave1WandersForReloadTimerThenFiresARound() {
        Play.Open();
        int start = Time.frameCount;
        var shots = Watch( 400 );
        Assert.True( shots.Count >= 4 );
        Assert.InRange( shots[ 0 ] - start, 99, 101 ); // reloadTimer, 2 s
        for ( int i = 1; i < 3; i++ ) Assert.InRange( shots[ i ] - shots[ i - 1 ], 25, 26 ); // fireRate, 0.5 s
        Assert.True( shots[ 3 ] - shots[ 2 ] >= 100 ); // then it wanders again
    }

    [Fact]
    public void TheInbetweenWaitsFourSecondsAtTheCentreThenReleasesTheNextWaveAfterFiftyShots() {
        Play.Open();
        var agent = Play.Boss.GetComponent<NavMeshAgent>();
        Play.Boss.GetComponent<Health_Controller>().currentHealth = 6;
        // The agent switching off marks arrival at the centre, and that frame starts the
        // four-second count.
        Watch( 1000, () => Phase == "FlyWaveInbetween" && !agent.enabled );
        int arrived = Time.frameCount;
        var shots = Watch( 2000, () => Phase == "FlyWave2" );
        Assert.InRange( shots[ 0 ] - arrived, 199, 200 ); // 4 s, counting the frame of arrival
        Assert.InRange( shots[ 1 ] - shots[ 0 ], 15, 16 ); // every 0.3 s
        Assert.Equal( 50, shots.Count );
    }
}
