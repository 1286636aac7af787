/*
 * Checks the player's walking, sprinting, crouching, jumping and camera bob, mouse look and its
 * limits, health with its bar, rock spawning and the Tab menu, by feeding frames of held keys and
 * mouse deltas through Play.Run. Each unit of mx or my turns the view 15 degrees per frame, as J3
 * reads back from the angles. Speeds and lerp speeds are compared with PlayerController's own
 * fields, not fixed numbers. Scene changes are read through SceneManager, while Quit only sets
 * Engine.quitting, which the test then clears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests {
    [Fact]
    public void J1_WalksAlongTheCameraSprintsCrouchesAndJumps() {
        Play.Open();
        var player = Play.Player;
        var controller = player.GetComponent<PlayerController>();
        Play.Run( "1 mx=6" ); // a quarter turn to the right
        Vector3 start = player.transform.position;
        Play.Run( "51 W" );
        Vector3 walked = player.transform.position - start;
        Assert.Equal( 5f, walked.x, 1 ); // 50 physics steps at walkSpeed, along the camera's facing
        Assert.Equal( 0f, walked.z, 2 );

        // Sprinting lasts only while LeftShift is held: one frame without it brings speed back to
        // walkSpeed.
        Play.Run( "10 W LeftShift" );
        Assert.Equal( controller.sprintSpeed, controller.speed );
        Play.Run( "1" );
        Assert.Equal( controller.walkSpeed, controller.speed );
        Play.Run( "160 LeftShift" ); // past sprintDuration, 3 s: the stamina runs out
        Assert.Equal( controller.walkSpeed, controller.speed );

        var capsule = player.GetComponent<CapsuleCollider>();
        Transform camera = Camera.main.transform;
        // Fifty frames of LeftControl complete the crouch, with the capsule at height 1 and the
        // camera at 0.7; fifty frames after release restore 2 and 1.47.
        Play.Run( "50 LeftControl" );
        Assert.Equal( 1, capsule.height );
        Assert.Equal( 0.7f, camera.localPosition.y, 3 );
        Assert.Equal( controller.crouchSpeed, controller.speed );
        Play.Run( "50" );
        Assert.Equal( 2, capsule.height );
        Assert.Equal( 1.47f, camera.localPosition.y, 3 );
        Assert.Equal( controller.walkSpeed, controller.speed );

        // Ground height is taken before the jump, which must then rise more than half a metre
        // within ten frames of Space.
        float ground = player.transform.position.y;
        Play.Run( "10 Space" );
        float rise = player.transform.position.y - ground;
        Assert.True( rise > 0.5f );
        Play.Run( "1" );
        Play.Run( "1 Space" ); // in the air: no second jump
        // Forty frames later the player is below the peak and back at ground height to two places,
        // so the second Space did not lift them again.
        Play.Run( "40" );
        Assert.True( player.transform.position.y - ground < rise );
        Assert.Equal( ground, player.transform.position.y, 2 );
    }

    [Fact]
    public void J2_TheCameraHolderFollowsTheBobOfEachGait() {
        Play.Open();
        var controller = Play.Player.GetComponent<PlayerController>();
        var shake = controller.cameraShake;
        // After fifty idle frames the shake uses idleLerpSpeed and the holder has a small nonzero
        // offset; walking and sprinting switch the lerp speed, and sprinting pushes the holder
        // further out.
        Play.Run( "50" );
        Assert.Equal( controller.idleLerpSpeed, shake.lerpSpeed );
        float idle = shake.transform.localPosition.magnitude;
        Assert.True( idle > 0 && idle < 0.03f );
        Play.Run( "50 W" );
        Assert.Equal( controller.walkLerpSpeed, shake.lerpSpeed );
        Play.Run( "50 W LeftShift" );
        Assert.Equal( controller.runLerpSpeed, shake.lerpSpeed );
        Assert.True( shake.transform.localPosition.magnitude > idle );
    }

    [Fact]
    public void J3_MouseTurnsThePlayerAndPitchesTheCameraWithinItsLimit() {
        Play.Open();
        // mx=2 for one frame turns the body 30 degrees, 15 degrees per unit.
        Play.Run( "1 mx=2" );
        Assert.Equal( 30f, Play.Player.transform.eulerAngles.y, 2 );
        Transform camera = Camera.main.transform;
        // Pitch sits on the camera's local x, where my=1 lowers the angle: two frames give 360 -
        // 30 = 330.
        Play.Run( "2 my=1" );
        Assert.Equal( 330f, camera.localEulerAngles.x, 2 );
        // Ten more frames would reach -180 but stop at -60, which reads as 300.
        Play.Run( "10 my=1" );
        Assert.Equal( 300f, camera.localEulerAngles.x, 2 ); // held at maximumY
        // Twenty frames of my=-1 from -60 would reach +240 but stop at 60.
        Play.Run( "20 my=-1" );
        Assert.Equal( 60f, camera.localEulerAngles.x, 2 ); // held at minimumY
    }

    [Fact]
    public void J7_QAndETakeAndGiveHealthTheBarFollowsAndDeathReloads() {
        Play.Open();
        var health = Play.Player.GetComponent<Health_Controller>();
        var boss = Play.Boss.GetComponent<Health_Controller>();
        // One frame of Q lowers the player to 99 and the boss to 9.
        Play.Run( "1 Q" );
        Assert.Equal( 99, health.currentHealth );
        Assert.Equal( 9, boss.currentHealth );
        // The slider moves toward currentHealth at sliderSpeed per second, so after one 0.02 s
        // frame it reads 100 - sliderSpeed * 0.02, and the fill colour follows the gradient at the
        // slider's normalized value.
        Play.Run( "1" );
        Assert.Equal( 100 - health.sliderSpeed * 0.02f, health.slider.value, 3 );
        Assert.Equal( health.gradient.Evaluate( health.slider.normalizedValue ).g, health.fill.color.g, 3 );
        Assert.True( health.fill.color.r > 0 );
        Play.Run( "1 E" );
        Assert.Equal( 100, health.currentHealth );

        // Killing the boss hides its bar but keeps the Arena scene loaded.
        boss.DecreaseHealth( boss.currentHealth );
        Play.Run( "1" );
        Assert.False( boss.healthbarGO.activeSelf );
        Assert.Equal( "Arena", SceneManager.GetActiveScene().name );

        // The old reference is kept so that, two frames after the player dies, it reads as
        // destroyed while a new player at full health exists in the reloaded Arena.
        var player = Play.Player;
        health.DecreaseHealth( 100 );
        Assert.False( health.healthbarGO.activeSelf );
        Play.Run( "2" );
        Assert.True( player == null );
        Assert.Equal( "Arena", SceneManager.GetActiveScene().name );
        Assert.Equal( 100, Play.Player.GetComponent<Health_Controller>().currentHealth );
    }

    [Fact]
    public void J10_RocksSpawnOneAFrameAndQAddsOne() {
        // Opens the arena without Play.Open's two frames so spawning is counted from zero: one
        // rock per frame up to five, then none, and Q adds a sixth.
        Engine.quitting = false;
        Arena.Open();
        for ( int i = 1; i <= 5; i++ ) {
            Play.Run( "1" );
            Assert.Equal( i, GameObject.FindGameObjectsWithTag( "Pullable" ).Length );
        }
        Play.Run( "3" );
        Assert.Equal( 5, GameObject.FindGameObjectsWithTag( "Pullable" ).Length );
        Play.Run( "1 Q" );
        Assert.Equal( 6, GameObject.FindGameObjectsWithTag( "Pullable" ).Length );
    }

    [Fact]
    public void J11_TabShowsTheControlsAndTheButtonsAndLLoadScenes() {
        Play.Open();
        // While Tab is held the buttons' parent is shown and the cursor is freed; one frame
        // without Tab hides it and locks the cursor again.
        Play.Run( "5 Tab" );
        Assert.True( Arena.buttons[ "Quit" ].transform.parent.gameObject.activeSelf );
        Assert.Equal( CursorLockMode.None, Cursor.lockState );
        Assert.True( Cursor.visible );
        Play.Run( "1" );
        Assert.False( Arena.buttons[ "Quit" ].transform.parent.gameObject.activeSelf );
        Assert.Equal( CursorLockMode.Locked, Cursor.lockState );

        var player = Play.Player;
        Play.Run( "1 click=Restart" ); // hidden: the click does nothing
        Assert.True( player != null );
        // The menu is opened with one Tab frame, and the click is sent while Tab is still held;
        // Restart loads build index 1.
        Play.Run( "1 Tab" );
        Play.Run( "1 Tab click=Restart" );
        Assert.True( player == null );
        Assert.Equal( 1, SceneManager.GetActiveScene().buildIndex );

        // Two frames let the reloaded scene settle before the menu is opened again.
        Play.Run( "2" );
        Play.Run( "1 Tab" );
        Play.Run( "1 Tab click=MainMenu" );
        Assert.Equal( "MainMenu", SceneManager.GetActiveScene().name );

        Play.Open();
        // L loads build index 0.
        Play.Run( "1 L" );
        Assert.Equal( 0, SceneManager.GetActiveScene().buildIndex );

        Play.Open();
        Play.Run( "1 Tab" );
        // Quit only sets Engine.quitting, which is cleared so later tests start with it false.
        Play.Run( "1 Tab click=Quit" );
        Assert.True( Engine.quitting );
        Engine.quitting = false;
    }
}
