/*
 * Keeps a health value and a slider bar that slides toward it, coloured from gradient by how full
 * the bar is. When damage takes health to zero or below, healthbarGO is hidden once; for the
 * player, the active scene is also reloaded by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Health_Controller : MonoBehaviour {
    public GameObject healthbarGO;
    public Slider slider;
    public Gradient gradient;
    public Image fill;
    public int MaxHealth;
    public float sliderSpeed;
    public float currentHealth;

    public bool player;
    public bool boss;

    public void Start() {
        SetMaxHealth( MaxHealth );
    }

    public void SetMaxHealth( int health ) {
        slider.maxValue = health;
        slider.value = health;
        currentHealth = health;
        fill.color = gradient.Evaluate( 1f );
    }
    
    private void Update() {
        // MoveTowards caps the bar's change per frame: with sliderSpeed 10 at 60 fps, the bar
        // moves at most about 0.17 per frame.
        slider.value = Mathf.MoveTowards(
            slider.value,
            currentHealth,
            Time.deltaTime * sliderSpeed );
        fill.color = gradient.Evaluate( slider.normalizedValue );
        if( Input.GetKeyDown( KeyCode.Q ) ) {
            DecreaseHealth( 1 );
        }
        if( Input.GetKeyDown( KeyCode.E ) ) {
            IncreaseHealth( 1 );
        }
    }

    public void DecreaseHealth( float health ) {
        currentHealth -= health;
        // The activeSelf check means hits after death do not rerun the death handling.
        if ( currentHealth <= 0f && healthbarGO.activeSelf ) {
            healthbarGO.SetActive( false );
            if ( player ) {
                SceneManager.LoadScene( SceneManager.GetActiveScene().name );
            }
        }
    }

    public void IncreaseHealth( float health ) {
        currentHealth += health;
    }
}
