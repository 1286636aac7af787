/*
 * Checks hoovering and firing rocks in the arena by driving it frame by frame through Play. Aiming
 * outlines the rock under the crosshair, holding Mouse0 draws it to HooverPos and turns it into
 * one round in AmmoManager.ammoPool, Mouse1 fires the newest round, and a thrown grenade turns the
 * rocks near it into rounds. Rocks() waits for the spawned batch and is also used by
 * GatherRuleTests, which covers out-of-range rocks, empty pools and grenade counts, a rock caught
 * by both hoover and grenade, and knockback. Each test begins with Play.Open, so it runs on a
 * freshly built arena.
 */
using UnityEngine;
using Xunit;

public class GatherTests {
    /// <summary>
    /// Returns every object tagged Pullable once the batch has spawned; J4 indexes two of them, so
    /// it needs at least two rocks.
    /// </summary>
    internal static GameObject[] Rocks() {
        Play.Run( "60" ); // the batch lands
        return GameObject.FindGameObjectsWithTag( "Pullable" );
    }

    [Fact]
    public void J4_TheRockUnderTheCrosshairIsOutlinedAndHooveredIntoAmmo() {
        Play.Open();
        var rocks = Rocks();
        // The order comes from the tag search, so these are just two different rocks, not chosen
        // by position.
        GameObject first = rocks[ 0 ], second = rocks[ 1 ];
        // Aim spends one frame turning the view, and one more frame is run before the outline is
        // checked.
        Play.Aim( first.transform.position );
        Play.Run( "1" );
        Assert.True( Play.Outlined( first ) );
        Play.Aim( second.transform.position );
        Play.Run( "1" );
        Assert.True( Play.Outlined( second ) );
        Assert.False( Play.Outlined( first ) ); // moving to another rock clears the old outline

        // The distance to HooverPos is measured before five frames of Mouse0, and the rock must
        // then be more than half a metre closer.
        Transform hooverPos = Play.Player.GetComponent<Hoover>().HooverPos;
        float away = ( second.transform.position - hooverPos.position ).magnitude;
        Play.Run( "5 Mouse0" );
        Assert.True( ( second.transform.position - hooverPos.position ).magnitude < away - 0.5f );
        Play.Run( "60 Mouse0" );
        // Unity's overloaded == reads a destroyed object as null even though the C# reference
        // still exists.
        Assert.True( second == null );
        Assert.True( first != null );
        Assert.Single( Play.Ammo.ammoPool );
    }

    [Fact]
    public void J5_Mouse1FiresTheNewestRoundWhichHurtsTheBoss() {
        Play.Open();
        // Two rounds are added directly without gathering, so a single shot should leave exactly
        // one behind.
        var ammo = Play.Ammo;
        ammo.UpdateAmmo();
        ammo.UpdateAmmo();
        var boss = Play.Boss.GetComponent<Health_Controller>();
        // LeftShift is held on both Aim frames, and Mouse1 is pressed on the second, yet speed is
        // then expected to be walkSpeed.
        Play.Aim( Play.Boss.transform.position + Vector3.up * 0.5f, "LeftShift" );
        Play.Aim( Play.Boss.transform.position + Vector3.up * 0.5f, "LeftShift Mouse1" );
        Assert.Single( ammo.ammoPool );
        Assert.Equal( Play.Player.GetComponent<PlayerController>().walkSpeed, Play.Player.GetComponent<PlayerController>().speed );
        Play.Run( "20 Mouse1" ); // within fireRate: no second shot
        Assert.Single( ammo.ammoPool );
        // The one shot that was fired has reached the boss by now, leaving currentHealth at 9.
        Assert.Equal( 9, boss.currentHealth );
    }

    [Fact]
    public void J6_AThrownVacuumGrenadeTurnsTheRocksInItsRadiusIntoAmmo() {
        Play.Open();
        var rocks = Rocks();
        // G is held for one frame and then released for one; the grenade count must now be 2.
        Play.Run( "1 G" );
        Play.Run( "1" );
        Assert.Equal( 2, Play.Ammo.grenadeCurrentAmount );
        var grenade = Object.FindObjectOfType<Grenade>();
        Assert.True( grenade != null );
        // Two hundred frames let the grenade finish and destroy itself; every rock must be gone
        // and each must have become exactly one round.
        Play.Run( "200" );
        Assert.True( grenade == null );
        Assert.All( rocks, r => Assert.True( r == null ) );
        Assert.Equal( rocks.Length, Play.Ammo.ammoPool.Count );
    }
}

/// <summary>
/// Edge cases of gathering and firing, each on a freshly opened arena.
/// </summary>
public class GatherRuleTests {
    [Fact]
    public void ARockAtOrBeyondHooverSuckRangeIsLetGo() {
        Play.Open();
        Play.Run( "60" );
        var rock = Play.Tagged( "Pullable" );
        rock.transform.position = new Vector3( 0, 0.25f, 8 ); // 18 m out, within HooverSuckLength
        // Five frames let the moved rock settle before the view is turned onto it.
        Play.Run( "5" );
        Play.Aim( rock.transform.position );
        Play.Run( "1" );
        Assert.True( Play.Outlined( rock ) );
        Vector3 at = rock.transform.position;
        // Twenty frames of Mouse0 must leave the outlined rock exactly where it was, so at this
        // distance it is not pulled.
        Play.Run( "20 Mouse0" );
        Assert.Equal( at, rock.transform.position );
        // One frame after Mouse0 is released, the rock's Rigidbody has gravity again and the pool
        // is still empty.
        Play.Run( "1" );
        Assert.True( rock.GetComponent<Rigidbody>().useGravity );
        Assert.Empty( Play.Ammo.ammoPool );
    }

    [Fact]
    public void NothingIsFiredThrownOrGatheredWithoutRoundsGrenadesOrRocksInRange() {
        Play.Open();
        // With an empty pool, sixty frames of Mouse1 create no RockProjectile.
        Play.Run( "60 Mouse1" );
        Assert.True( Object.FindObjectOfType<RockProjectile>() == null );

        Play.Run( "1 mx=12" ); // turn around, away from the rocks
        Play.Run( "1 G" );
        Play.Run( "200" );
        Assert.Empty( Play.Ammo.ammoPool );
        // All five rocks remain, so a grenade thrown away from them gathers nothing.
        Assert.Equal( 5, GameObject.FindGameObjectsWithTag( "Pullable" ).Length );

        // With the count forced to zero, G spawns no Grenade and the count stays at zero.
        Play.Ammo.grenadeCurrentAmount = 0;
        Play.Run( "1 G" );
        Play.Run( "1" );
        Assert.True( Object.FindObjectOfType<Grenade>() == null );
        Assert.Equal( 0, Play.Ammo.grenadeCurrentAmount );
    }

    [Fact]
    public void ARockHooveredWhileAGrenadePullsItCountsOnce() {
        Play.Open();
        int rocks = GatherTests.Rocks().Length;
        Play.Run( "1 G" );
        Play.Run( "1" );
        var grenade = Object.FindObjectOfType<Grenade>();
        // Walking forty frames and then waiting forty more lets the grenade collect rocks; the
        // hoover then aims at the first rock it holds, which needs pullableItems to be non-empty.
        Play.Run( "40 W" );
        Play.Run( "40" ); // the rocks gather at the grenade
        Play.Aim( grenade.pullableItems[ 0 ].transform.position );
        Play.Run( "100 Mouse0" );
        Assert.True( grenade == null );
        // The pool must equal the rock count, so a rock taken by both the grenade and the hoover
        // is counted only once.
        Assert.Equal( rocks, Play.Ammo.ammoPool.Count );
    }

    [Fact]
    public void AFiredRockKnocksAFreeEnemyLayerBodyAway() {
        Play.Open();
        // The target has no gravity and a 2 m box, so only the hit can move it.
        var target = new GameObject( "Target" ) { layer = 12 };
        target.transform.position = new Vector3( 0, 2.47f, -5 );
        var body = target.AddComponent<Rigidbody>();
        body.useGravity = false;
        target.AddComponent<BoxCollider>().size = Vector3.one * 2;
        // One round is loaded and fired in the same frame; within five frames the projectile must
        // have hit the body and been destroyed.
        Play.Ammo.UpdateAmmo();
        Play.Run( "1 Mouse1" );
        Play.Run( "5" );
        Assert.True( Object.FindObjectOfType<RockProjectile>() == null );
        Assert.True( body.velocity.z > 1.25f ); // away from the rock, which came from -z, and scaled
        // by knockbackForce beyond the bare away vector (at most 1.25 while the boxes overlap)
    }
}
