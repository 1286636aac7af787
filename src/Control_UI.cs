/*
 * Holding Tab shows the controls panel and frees the cursor, and releasing Tab hides the panel and
 * relocks the cursor. The public methods quit, reload the current scene or load build index 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Control_UI : MonoBehaviour {
    public GameObject controlsUI;

    private void Start() {}

    private void Update() {
        if ( Input.GetKeyDown( KeyCode.Tab ) ) {
            controlsUI.SetActive( true );
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        if ( Input.GetKeyUp( KeyCode.Tab ) ) {
            controlsUI.SetActive( false );
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
    }
    public void QuitGame() {
        Application.Quit();
    }

    public void RestartGame() {
        // Reloading by build index restarts whichever scene is active.
        SceneManager.LoadScene( SceneManager.GetActiveScene().buildIndex );
    }
    public void MainMenu() {
        SceneManager.LoadScene( 0 );
    }
}
