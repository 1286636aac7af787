using System;
using UnityEngine;
using Xunit;

// Engine state is static, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>Opens the arena as example builds it and plays it with typed input lines.</summary>
static class Play {
    public static void Open() {
        Engine.quitting = false;
        Arena.Open();
        Program.Run( "2" );
    }

    public static string Run( string line ) => Program.Run( line );

    public static GameObject Tagged( string tag ) => GameObject.FindGameObjectWithTag( tag );
    public static GameObject Player => Tagged( "Player" );
    public static GameObject Boss => Tagged( "Enemy" );
    public static AmmoManager Ammo => Tagged( "AmmoManager" ).GetComponent<AmmoManager>();

    static float Signed( float degrees ) => degrees > 180 ? degrees - 360 : degrees;

    /// <summary>One frame of mouse movement that turns the crosshair onto a point, with the keys given.</summary>
    public static void Aim( Vector3 point, string keys = "" ) {
        Transform camera = Camera.main.transform;
        Vector3 d = point - camera.position;
        float yaw = MathF.Atan2( d.x, d.z ) * Mathf.Rad2Deg - Player.transform.eulerAngles.y;
        yaw = ( yaw % 360 + 540 ) % 360 - 180;
        float pitch = MathF.Atan2( -d.y, MathF.Sqrt( d.x * d.x + d.z * d.z ) ) * Mathf.Rad2Deg;
        float my = ( Signed( camera.localEulerAngles.x ) - pitch ) / 15;
        Run( FormattableString.Invariant( $"1 {keys} mx={yaw / 15} my={my}" ) );
    }

    public static bool Outlined( GameObject rock ) => rock.GetComponent<Renderer>().material.GetFloat( "_OutlineWidth" ) > 0;
}
