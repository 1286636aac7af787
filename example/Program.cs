/*
 * Drives the game from standard input. Main opens the Arena, then turns each line into a batch of
 * frames until input ends or the engine quits. Run parses a line into a frame count, held keys,
 * mouse values and a button name, and feeds the same input to every frame. It clicks the named
 * overlay button on the first frame only, then steps the engine. Status then reports the player,
 * ammo, boss and overlay, and Phase reads the boss's private state through reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the game from typed input, one line at a time: `[frames] [Key ...] [mx=F] [my=F] [click=Button]`
/// holds the keys for that many frames, then prints one status line.
/// </summary>
public static class Program {
    public static void Main() {
        Arena.Open();
        string line;
        while ( !Engine.quitting && ( line = Console.ReadLine() ) != null ) Console.WriteLine( Run( line ) );
    }

    public static string Run( string line ) {
        int frames = 1;
        float mx = 0, my = 0;
        string click = null;
        var keys = new List<KeyCode>();
        // Each word is tried as a frame count first, then as mx=, my= or click=, then as a key
        // name ignoring case. For example, "5 w mx=0.5" holds W for 5 frames with mouse x at 0.5.
        // A later count replaces an earlier one, and an unrecognised word returns at once without
        // stepping.
        foreach ( var word in line.Split( ' ', StringSplitOptions.RemoveEmptyEntries ) ) {
            // With no '=', IndexOf gives -1, so value is the whole word; only the prefixed
            // branches use it.
            string value = word.Substring( word.IndexOf( '=' ) + 1 );
            if ( int.TryParse( word, out int n ) ) frames = n;
            else if ( word.StartsWith( "mx=" ) ) mx = float.Parse( value, CultureInfo.InvariantCulture );
            else if ( word.StartsWith( "my=" ) ) my = float.Parse( value, CultureInfo.InvariantCulture );
            else if ( word.StartsWith( "click=" ) ) click = value;
            else if ( Enum.TryParse( word, true, out KeyCode key ) ) keys.Add( key );
            else return "unknown input: " + word;
        }
        // Keys are set again on each frame, so they stay held for the whole batch. The loop ends
        // early once the engine is quitting.
        for ( int i = 0; i < frames && !Engine.quitting; i++ ) {
            Input.Set( keys, mx, my );
            // The click fires on the first frame only, and only for a known button whose overlay
            // is active; otherwise it is ignored.
            if ( i == 0 && click != null && Arena.buttons.TryGetValue( click, out var button ) && button.transform.parent.gameObject.activeSelf )
                button.onClick.Invoke();
            Engine.Step();
        }
        return Status();
    }

    /// <summary>
    /// Maps 0..360 onto -180..180: 350 gives -10.0, while 180 stays 180.0.
    /// </summary>
    static string Signed( float degrees ) => ( degrees > 180 ? degrees - 360 : degrees ).ToString( "F1" );

    /// <summary>
    /// Each group is added only when its tagged object is found, so the line is shorter in a scene
    /// without them.
    /// </summary>
    public static string Status() {
        var s = new List<string> { $"t={Time.time:F2}", $"scene={SceneManager.GetActiveScene().name}" };
        var player = GameObject.FindGameObjectWithTag( "Player" );
        if ( player ) {
            var controller = player.GetComponent<PlayerController>();
            var camera = Camera.main.transform;
            var health = player.GetComponent<Health_Controller>();
            s.Add( $"pos={player.transform.position} yaw={Signed( player.transform.eulerAngles.y )} pitch={Signed( camera.localEulerAngles.x )}" );
            s.Add( $"speed={controller.speed:F1} capsule={player.GetComponent<CapsuleCollider>().height:F1} cam={camera.localPosition.y:F2} bob={camera.parent.localPosition}" );
            s.Add( $"hp={health.currentHealth:F0} bar={health.slider.value:F2}" );
        }
        var ammo = GameObject.FindGameObjectWithTag( "AmmoManager" );
        if ( ammo ) {
            var manager = ammo.GetComponent<AmmoManager>();
            var rocks = GameObject.FindGameObjectsWithTag( "Pullable" );
            s.Add( $"ammo={manager.ammoPool.Count} grenades={manager.grenadeCurrentAmount}" );
            // Counts the rocks whose outline width is above 0 against all rocks in the scene.
            s.Add( $"outlined={rocks.Count( r => r.GetComponent<Renderer>().material.GetFloat( "_OutlineWidth" ) > 0 )} rocks={rocks.Length}" );
        }
        var boss = GameObject.FindGameObjectWithTag( "Enemy" );
        if ( boss ) {
            var ai = boss.GetComponent<AI>();
            s.Add( $"boss={Phase( ai )} bossHp={boss.GetComponent<Health_Controller>().currentHealth:F0} bossPos={boss.transform.position}" );
            s.Add( $"warning=\"{ai.uiText.text}\"" );
        }
        // All buttons share the overlay as parent, so the first one stands for all of them.
        if ( Arena.buttons.Count > 0 ) s.Add( $"overlay={( Arena.buttons.Values.First().transform.parent.gameObject.activeSelf ? "on" : "off" )}" );
        s.Add( $"cursor={Cursor.lockState}" );
        return string.Join( " ", s );
    }

    /// <summary>The name of the boss's running state.</summary>
    public static string Phase( AI ai ) {
        var machine = (StateMachines)typeof( AI ).GetField( "stateMachine", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( ai );
        // Gives - when no state is running.
        return machine.currentlyRunningState?.ToString() ?? "-";
    }
}
