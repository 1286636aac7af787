/*
 * At start, spawns SpawnBatches copies of objects, one per frame, at random points inside the box
 * center ± size/2. Q spawns one more, and the box is drawn as a gizmo when selected.
 */
using UnityEngine;
using System.Collections;

public class SpawnObjects : MonoBehaviour {
    public GameObject objects;
    public Vector3 size;
    public Vector3 center;
    public int SpawnBatches;

    void Start() {
        StartCoroutine( SpawnObjs( SpawnBatches ) );
    }

    void Update() {
        if ( Input.GetKeyDown( KeyCode.Q ) ) {
            SpawnObj();
        }
    }

    public void SpawnObj() {
        Vector3 pos = center + new Vector3(
            Random.Range( -size.x / 2, size.x / 2 ),
            Random.Range( -size.y / 2, size.y / 2 ),
            Random.Range( -size.z / 2, size.z / 2 ) );

        Instantiate( objects, pos, Quaternion.identity );

    }

    public IEnumerator SpawnObjs( int number ) {
        for ( int i = 0; i < number; i += 1 ) {
            SpawnObj();
            // yield return 0 waits one frame, spreading the spawns over successive frames.
            yield return 0;
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = new Color( 1, 0, 0, 0.5f );
        Gizmos.DrawCube( center, size );
    }
}
