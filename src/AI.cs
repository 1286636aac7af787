/*
 * Controls a flying boss by running one IState at a time through a StateMachines instance, while
 * Update picks the state from the ratio of current to maximum health in Health_Controller. Each
 * wave state is given this object's settings, its NavMeshAgent and callbacks for animation, firing
 * and spawning, so the states act on the boss without holding AI. Only FlyWaveInbetween reaches
 * back, by setting setState when its barrage ends. A ratio of 0.7 or more runs FlyWave1, 0.4 or
 * more FlyWave2 and 0.1 or more FlyWave3, and the last two are each reached through
 * FlyWaveInbetween. Entering FlyWaveInbetween also types a speech line into a UI panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(Rigidbody))]
public class AI : MonoBehaviour
{
    public static UnityEngine.Events.UnityAction<GameObject> onIntruderLocated;

    [SerializeField] private GameObject player;
    [SerializeField] private NavMeshAgent navMeshAgent;
    public float wanderTimer;
    public float wanderRadius;
    public GameObject centerPoint;
    public GameObject flyPoint;
    public float waitingTime;

    public float ownerGOSpeed;
    public float baseOffsetHighest;
    public float baseOffsetLowest;

    private Rigidbody rb;

    public float bulletSpeed;
    public GameObject bulletSpawn;
    public GameObject miniGun;
    public Rigidbody projectile;
    public float bulletsFiredPerRound = 1;
    public float fireRate = 1f;
    public float reloadTimer;

    private StateMachines stateMachine = new StateMachines();

    private Health_Controller healthController;

    private Animator anim;

    private SpawnObjects spawnObjects;

    private CameraShake cameraShake;

    /// <summary>
    /// Set to true by FlyWaveInbetween after 50 shots; Update acts on it by switching to FlyWave2
    /// or FlyWave3 and clearing it again.
    /// </summary>
    [HideInInspector] public bool setState;


    // UI variables

    public GameObject aiUI;
    public Text uiText;

    private bool uiRunning;

    private string uiSpeach =
        "MALFUN ... mALFunctiONing ... Preparing Defence Protocals! ERADICATE ALL!";
    
    void Start()
    {
        anim = GetComponent<Animator>();
        healthController = GetComponent<Health_Controller>();
        spawnObjects = GameObject.FindGameObjectWithTag("GameManager").GetComponent<SpawnObjects>();
        
        rb = GetComponent<Rigidbody>();

        FlyWave1();
    }

    private void OnDisable()
    {
    }

    private void FlyWave1()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // A new state object is built on every call, so its counters and timers start from zero
        // each time the state is entered.
        stateMachine.ChangeState(new FlyWave1(this.gameObject,
            miniGun,
            player,
            fireRate,
            bulletsFiredPerRound,
            reloadTimer,
            wanderRadius,
            navMeshAgent,
            FlyingAnim,
            FlyShootAnim,
            FireBullet,
            FlyWaveInbetween));
    }

    private void FlyWave2()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        stateMachine.ChangeState(new FlyWave2(this.gameObject,
            miniGun,
            player,
            centerPoint,
            fireRate,
            bulletsFiredPerRound,
            reloadTimer,
            ownerGOSpeed,
            baseOffsetHighest,
            baseOffsetLowest,
            navMeshAgent,
            FlyingAnim,
            FlyShootAnim,
            FireBullet,
            FlyWaveInbetween));
    }

    private void FlyWave3()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        stateMachine.ChangeState(new FlyWave3(this.gameObject,
            miniGun,
            player,
            centerPoint,
            fireRate,
            bulletsFiredPerRound,
            reloadTimer,
            ownerGOSpeed,
            baseOffsetHighest,
            baseOffsetLowest,
            wanderRadius,
            navMeshAgent,
            FlyingAnim,
            FlyShootAnim,
            FireBullet,
            FlyWaveInbetween));
    }

    private void FlyWaveInbetween()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        stateMachine.ChangeState(new FlyWaveInbetween(this.gameObject,
            miniGun,
            player,
            centerPoint, 
            fireRate, 
            bulletsFiredPerRound, 
            reloadTimer, 
            ownerGOSpeed,
            navMeshAgent,
            FlyingAnim,
            FlyShootAnim,
            FireBullet,
            InbetweenEffects));

        if (!uiRunning)
        {
            StartCoroutine(AutoType());
        }
    }
    void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.U))
        {
            if (!uiRunning)
            {
                StartCoroutine(AutoType());
            }
        }
        // The state runs before the health check, so a setState raised during this Execute is
        // acted on in the same frame.
        stateMachine.ExecuteStateUpdate();

        print(stateMachine.currentlyRunningState.ToString());

        // Bands are tested from highest to lowest and the first matching lower bound decides; for
        // example a ratio of 0.55 fails the 0.7 test and takes the 0.4 band.
        if (healthController.currentHealth / healthController.MaxHealth >= 0.7)
        {
            // The state classes do not override ToString, so it yields the class name; comparing
            // it keeps FlyWave1 from being rebuilt every frame while it already runs.
            if (stateMachine.currentlyRunningState.ToString() != "FlyWave1")
            {
                FlyWave1();
            }
        }
        else if (healthController.currentHealth / healthController.MaxHealth >= 0.4)
        {
            // FlyWave2 starts only once setState is raised; until then any state other than
            // FlyWaveInbetween or FlyWave2, such as FlyWave1 after health drops, is replaced by
            // FlyWaveInbetween.
            if (stateMachine.currentlyRunningState.ToString() != "FlyWave2" && setState)
            {
                FlyWave2();
                setState = false;
            }
            else if (stateMachine.currentlyRunningState.ToString() != "FlyWaveInbetween"
                     && stateMachine.currentlyRunningState.ToString() != "FlyWave2")
            {
                FlyWaveInbetween();
                Debug.Log("calling flyinbetween");

            }
        }
        else if (healthController.currentHealth / healthController.MaxHealth >= 0.1)
        {
            // Same pattern one band lower: FlyWave2 or any other state is replaced by
            // FlyWaveInbetween, whose barrage then raises setState so FlyWave3 can start.
            if (stateMachine.currentlyRunningState.ToString() != "FlyWave3" && setState)
            {
                FlyWave3();
                setState = false;
            }
            else if (stateMachine.currentlyRunningState.ToString() != "FlyWaveInbetween" &&
                     stateMachine.currentlyRunningState.ToString() != "FlyWave3")
            {
                FlyWaveInbetween();
                Debug.Log("calling flyinbetween");

            }
        }
        else if (healthController.currentHealth / healthController.MaxHealth <= 0)
        {
            // On death the running state's Exit is called, the agent is switched off, all
            // Rigidbody constraints are cleared so physics moves the body, and the animator stops
            // posing it.
            stateMachine.currentlyRunningState.Exit();
            navMeshAgent.enabled = false;

            rb.constraints = RigidbodyConstraints.None;

            anim.enabled = false;
        }

    }

    private void FlyingAnim()
    {
        anim.SetBool("isShooting", false);
    }

    private void FlyShootAnim()
    {
        anim.SetBool("isShooting", true);
    }
        
    /// <summary>
    /// Passed to the states as fireBullet; each call spawns one projectile one unit in front of
    /// bulletSpawn, pushes it with an impulse of bulletSpeed along that forward, and destroys it
    /// after 2 seconds.
    /// </summary>
    private void FireBullet()
    {
        Rigidbody bullet = Instantiate(projectile, bulletSpawn.transform.position + bulletSpawn.transform.forward, bulletSpawn.transform.rotation);
        bullet.AddForce(bulletSpawn.transform.forward * bulletSpeed, ForceMode.Impulse);

        Destroy(bullet.gameObject, 2);
    }

    /// <summary>
    /// Called by FlyWaveInbetween on every second shot; the SpawnObjs coroutine is started on this
    /// component, so it runs only while this object is active.
    /// </summary>
    public void InbetweenEffects()
    {
        StartCoroutine(spawnObjects.SpawnObjs(spawnObjects.SpawnBatches));
    }
    
    /// <summary>
    /// Types uiSpeach one character per 0.05 seconds, holds the full line for 2 seconds, then
    /// clears and hides the panel; a 20-character line takes 1 second to type before the hold.
    /// </summary>
    private IEnumerator AutoType()
    {
        uiText.text = string.Empty;

        uiRunning = true;
        
        aiUI.SetActive(true);
        
        foreach (char letter in uiSpeach.ToCharArray())
        {
            uiText.text += letter;
            
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(2f);
        
        uiText.text = string.Empty;

        aiUI.SetActive(false);

        uiRunning = false;
    }
}
