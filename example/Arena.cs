/*
 * Registers a two-scene build list and builds the Arena scene in code: floor and walls, prefab
 * templates for rocks, projectiles, bullets and grenades, an ammo manager, a game manager with the
 * controls overlay, the player with its camera rig and tools, and the boss. Build creates the
 * prefabs first because later components hold references to them. Private component fields are
 * filled through reflection with Serialize. Program looks up overlay buttons by name in the shared
 * buttons dictionary and reads it to report the overlay, and loading MainMenu empties it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// The build list and the Arena scene, built from the game's classes and wired as the scene file would
/// wire them in the inspector.
/// </summary>
public static class Arena {
    /// <summary>The controls overlay's buttons, by name, in the scene now loaded.</summary>
    public static Dictionary<string, Button> buttons = new Dictionary<string, Button>();

    /// <summary>
    /// Index 0 is MainMenu and index 1 is Arena, so SceneManager.LoadScene by either name resolves
    /// through this list. Loading MainMenu builds nothing and empties buttons, which makes Program
    /// stop reporting the overlay.
    /// </summary>
    public static void Open() {
        Engine.buildList = new List<(string, System.Action)> {
            ( "MainMenu", () => buttons.Clear() ), // a blank placeholder: the menu scene is not part of this code
            ( "Arena", Build )
        };
        // This call must follow the assignment, since Load indexes buildList. Load first kills
        // every existing object, then runs Build.
        Engine.Load( 1 );
    }

    // As the scene's serializer sets a private [SerializeField] field.
    static void Serialize( object target, string field, object value ) =>
        target.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic ).SetValue( target, value );

    /// <summary>
    /// With worldPositionStays false, position is kept relative to parent, so a child's position is
    /// an offset from it. With no parent it is a world position.
    /// </summary>
    static GameObject Make( string name, Vector3 position, Transform parent = null, string tag = "Untagged", int layer = 0 ) {
        var go = new GameObject( name ) { tag = tag, layer = layer };
        go.transform.SetParent( parent, false );
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// The size is the full extent, centered on the object. For example, the Ground below is
    /// centered at y -5 with height 10, so it spans -10 to 0 and its top sits at 0.
    /// </summary>
    static BoxCollider Box( GameObject go, Vector3 size, bool trigger = false ) {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The bar is a separate root object, not a child of owner, and holds a Slider and a Fill
    /// image. The gradient runs from red at 0 to green at 1 and stays fully opaque. The component
    /// is returned so the caller can mark it as the player's or the boss's.
    /// </summary>
    static Health_Controller Health( GameObject owner, string barName, int max, float sliderSpeed ) {
        var bar = new GameObject( barName );
        var health = owner.AddComponent<Health_Controller>();
        health.healthbarGO = bar;
        health.slider = bar.AddComponent<Slider>();
        health.fill = Make( "Fill", Vector3.zero, bar.transform ).AddComponent<Image>();
        health.gradient = new Gradient();
        health.gradient.SetKeys(
            new[] { new GradientColorKey( Color.red, 0 ), new GradientColorKey( Color.green, 1 ) },
            new[] { new GradientAlphaKey( 1, 0 ), new GradientAlphaKey( 1, 1 ) } );
        health.MaxHealth = max;
        health.sliderSpeed = sliderSpeed;
        return health;
    }

    static void Build() {
        // The floor is 40 by 40 with its top at 0; the NavMesh covers it.
        NavMesh.area = new Bounds( Vector3.zero, new Vector3( 38, 0, 38 ) );
        Box( Make( "Ground", new Vector3( 0, -5, 0 ), tag: "Ground" ), new Vector3( 40, 10, 40 ) );
        // Each wall is 1 thick and centered 20.5 out, so it spans 20 to 21, flush with the floor
        // edge. At 42 long, the walls overlap at the corners. At height 10 centered at 5, they
        // rise from 0 to 10.
        Box( Make( "Wall North", new Vector3( 0, 5, 20.5f ), tag: "Boundary" ), new Vector3( 42, 10, 1 ) );
        Box( Make( "Wall South", new Vector3( 0, 5, -20.5f ), tag: "Boundary" ), new Vector3( 42, 10, 1 ) );
        Box( Make( "Wall East", new Vector3( 20.5f, 5, 0 ), tag: "Boundary" ), new Vector3( 1, 10, 42 ) );
        Box( Make( "Wall West", new Vector3( -20.5f, 5, 0 ), tag: "Boundary" ), new Vector3( 1, 10, 42 ) );

        // Prefabs.
        var rock = Engine.Prefab( "Rock" );
        // Prefab templates stay out of the scene, so Program's tag searches count only spawned
        // copies of this rock.
        rock.tag = "Pullable";
        rock.layer = 9;
        rock.AddComponent<Rigidbody>();
        Box( rock, Vector3.one * 0.5f );
        var outline = new Material();
        // A width of 0 marks a rock as not outlined; Program counts the rocks whose width is above
        // 0.
        outline.SetFloat( "_OutlineWidth", 0 );
        rock.AddComponent<MeshRenderer>().sharedMaterial = outline;

        // This template becomes the ammo manager's ammoPrefab, so every entry its pool gains is
        // this same object.
        var rockProjectile = Engine.Prefab( "RockProjectile" );
        rockProjectile.layer = 10;
        rockProjectile.AddComponent<Rigidbody>();
        // This is a trigger collider, unlike the rock's solid one.
        Box( rockProjectile, Vector3.one * 0.5f, true );
        var rockDamage = rockProjectile.AddComponent<RockProjectile>();
        rockDamage.projectileDamage = 1;
        rockDamage.knockbackForce = 5;

        var bullet = Engine.Prefab( "BossBullet" );
        bullet.tag = "Bullet";
        // The AI receives this Rigidbody, not the GameObject, as its projectile.
        var bulletBody = bullet.AddComponent<Rigidbody>();
        bulletBody.useGravity = false;
        Box( bullet, Vector3.one * 0.2f, true );
        bullet.AddComponent<ProjectileDamage>().projectileDamage = 1;
        bullet.AddComponent<DestroyByObject>();

        var particles = Engine.Prefab( "VacuumParticles" );
        particles.AddComponent<ParticleSystem>();

        var grenadePrefab = Engine.Prefab( "VacuumGrenade" );
        var grenadeBody = grenadePrefab.AddComponent<Rigidbody>();
        Box( grenadePrefab, Vector3.one * 0.3f );
        // The grenade's Rigidbody, not this Grenade component, is handed to the thrower below.
        // Particles points at the particle prefab above. Both templates therefore exist already
        // when the player is built.
        var grenade = grenadePrefab.AddComponent<Grenade>();
        grenade.grenadeStarttime = 0.5f;
        grenade.grenadeLifetime = 1;
        grenade.grenadeCountdown = 1;
        grenade.grenadeEndtime = 0.5f;
        grenade.forceSpeed = 10;
        grenade.grenadeRadius = 6;
        grenade.Particles = particles;

        // The object is tagged AmmoManager so Program can find it. Its pool starts as an empty
        // list and its grenades at 3.
        var ammo = Make( "AmmoManager", Vector3.zero, tag: "AmmoManager" ).AddComponent<AmmoManager>();
        ammo.ammoPrefab = rockProjectile;
        ammo.grenadeCurrentAmount = 3;

        // Game manager: rock spawning ahead of the player, and the controls overlay.
        var manager = Make( "GameManager", Vector3.zero, tag: "GameManager" );
        var spawn = manager.AddComponent<SpawnObjects>();
        spawn.objects = rock;
        spawn.center = new Vector3( 0, 1, -2 );
        spawn.size = new Vector3( 6, 1, 4 );
        spawn.SpawnBatches = 5;
        var controls = manager.AddComponent<Control_UI>();
        // The overlay starts hidden. Program clicks a button only while this parent is active, and
        // reports overlay on or off from it.
        controls.controlsUI = new GameObject( "ControlsUI" );
        controls.controlsUI.SetActive( false );
        // A fresh dictionary is made on each build, so reloading Arena drops the buttons of the
        // destroyed overlay.
        buttons = new Dictionary<string, Button>();
        foreach ( var (name, call) in new (string, UnityEngine.Events.UnityAction)[] {
                     ( "Quit", controls.QuitGame ), ( "Restart", controls.RestartGame ), ( "MainMenu", controls.MainMenu ) } ) {
            // Each button is a child of the overlay, which is what Program's parent checks rely
            // on.
            var button = Make( name, Vector3.zero, controls.controlsUI.transform ).AddComponent<Button>();
            button.onClick.AddListener( call );
            buttons[ name ] = button;
        }

        // Player, its camera rig and its tools.
        var player = Make( "Player", new Vector3( 0, 1, -10 ), tag: "Player", layer: 11 );
        // The player stands at (0, 1, -10) on layer 11; Program reads this capsule's height in its
        // status line.
        player.AddComponent<CapsuleCollider>();
        // The holder sits between player and camera and carries the shake. Program reports the
        // holder's local position as bob, while the camera keeps its own local height of 1.47.
        var holder = Make( "CameraHolder", Vector3.zero, player.transform );
        var shake = holder.AddComponent<CameraShake>();
        // The MainCamera tag is what Unity's Camera.main looks up, and Program reads the camera's
        // position and pitch through it.
        var camera = Make( "Main Camera", new Vector3( 0, 1.47f, 0 ), holder.transform, "MainCamera" );
        camera.AddComponent<Camera>();
        // The camera turns on the mouse's Y axis and the player body, below, on its X axis.
        // Program therefore reads pitch from the camera and yaw from the player.
        camera.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseY;
        // SpawnPoint is shared by FireBullet and ThrowGrenade. The hoover position and its
        // particles sit at the same point.
        var hooverPos = Make( "HooverPos", new Vector3( 0, -0.3f, 1.2f ), camera.transform );
        var spawnPoint = Make( "SpawnPoint", new Vector3( 0, 0, 1.5f ), camera.transform );
        var hooverParticles = Make( "HooverParticles", new Vector3( 0, -0.3f, 1.2f ), camera.transform ).AddComponent<ParticleSystem>();

        var controller = player.AddComponent<PlayerController>();
        // Nothing here adds a Rigidbody to the player, so rb is set only if adding
        // PlayerController added one.
        controller.rb = player.GetComponent<Rigidbody>();
        controller.rb.mass = 65; // a 500 impulse lifts the player about 1.5 m under gravity -20
        controller.walkSpeed = 5;
        controller.sprintSpeed = 9;
        controller.sprintDuration = 3;
        controller.crouchSpeed = 2;
        // 1 << 11 is 2048, the bit for layer 11, which is the player's own layer.
        controller.ignoreLayer = 1 << 11;
        controller.cameraShake = shake;
        controller.idleXIntensity = 0.02f;
        controller.idleYIntensity = 0.02f;
        controller.idleLerpSpeed = 2;
        controller.walkXIntensity = 0.08f;
        controller.walkYIntensity = 0.06f;
        controller.walkLerpSpeed = 6;
        controller.walkBobSpeed = 8;
        controller.runXIntensity = 0.15f;
        controller.runYIntensity = 0.1f;
        controller.runLerpSpeed = 8;
        controller.runBobSpeed = 12;
        player.AddComponent<MouseLook>().axes = MouseLook.RotationAxes.MouseX;

        var hoover = player.AddComponent<Hoover>();
        hoover.suckSpeed = 10;
        hoover.HooverSuckLength = 20;
        hoover.hooverSuckRange = 15;
        hoover.HooverPos = hooverPos.transform;
        hoover.particleSystems = new[] { hooverParticles };

        var fire = player.AddComponent<FireBullet>();
        // Fire is a private field, set the way a scene file would set it. Mouse1 is Unity's right
        // mouse button.
        Serialize( fire, "Fire", new[] { KeyCode.Mouse1 } );
        fire.SpawnPoint = spawnPoint;
        fire.speed = 4000;
        fire.fireRate = 0.5f;

        var thrower = player.AddComponent<ThrowGrenade>();
        // Throw is also private, so the same reflection path sets it to G.
        Serialize( thrower, "Throw", new[] { KeyCode.G } );
        thrower.SpawnPoint = spawnPoint;
        thrower.PrefabVacuumGrenade = grenadeBody;
        thrower.throwSpeed = 10;

        // The player gets 100 health and the faster bar speed, 20; the boss below gets 10 and 5.
        Health( player, "PlayerHealthBar", 100, 20 ).player = true;

        // The boss.
        var centerPoint = Make( "CenterPoint", new Vector3( 0, 0, 5 ) );
        // The boss sits at (0, 3, 10) and is turned 180 degrees about y. Its forward therefore
        // points along -z, toward the player at z -10.
        var boss = Make( "Boss", new Vector3( 0, 3, 10 ), tag: "Enemy", layer: 12 );
        boss.transform.rotation = Quaternion.Euler( 0, 180, 0 );
        Box( boss, Vector3.one * 2 );
        boss.AddComponent<Animator>();
        Health( boss, "BossHealthBar", 10, 5 ).boss = true;
        var miniGun = Make( "MiniGun", Vector3.zero, boss.transform );
        var bulletSpawn = Make( "BulletSpawn", new Vector3( 0, 0, 0.6f ), miniGun.transform );
        // The warning UI is a separate root object, inactive from the start.
        var aiUI = new GameObject( "AIUI" );
        aiUI.SetActive( false );

        var ai = boss.AddComponent<AI>();
        // As with the player, the agent and the body below exist only if adding AI added them;
        // neither is added here.
        var agent = boss.GetComponent<NavMeshAgent>();
        agent.speed = 4;
        // A base offset of 3 matches the boss's starting height and lies inside the 2 to 6 range
        // set below.
        agent.baseOffset = 3;
        var bossBody = boss.GetComponent<Rigidbody>();
        bossBody.mass = 50;
        bossBody.constraints = RigidbodyConstraints.FreezeAll;
        // player and navMeshAgent are private fields of AI, so they are set by reflection.
        Serialize( ai, "player", player );
        Serialize( ai, "navMeshAgent", agent );
        ai.wanderRadius = 6;
        ai.centerPoint = centerPoint;
        ai.ownerGOSpeed = 2;
        ai.baseOffsetHighest = 6;
        ai.baseOffsetLowest = 2;
        ai.bulletSpeed = 20;
        ai.bulletSpawn = bulletSpawn;
        ai.miniGun = miniGun;
        ai.projectile = bulletBody;
        ai.bulletsFiredPerRound = 3;
        ai.fireRate = 0.5f;
        ai.reloadTimer = 2;
        ai.aiUI = aiUI;
        ai.uiText = Make( "Warning", Vector3.zero, aiUI.transform ).AddComponent<Text>();
    }
}
