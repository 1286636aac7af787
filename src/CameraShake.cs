/*
 * Moves this transform's local position toward a head-bob target each frame; callers set the
 * target through Headbob and the smoothing rate through lerpSpeed.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
    Vector3 cameraOriginPos;
    Vector3 targetCameraBobPos;
    float movementCounter;
    [HideInInspector] public float lerpSpeed;

    private void Start() {
        cameraOriginPos = transform.position;
    }

    private void Update() {
        transform.localPosition = Vector3.Lerp(
            transform.localPosition, 
            targetCameraBobPos, 
            Time.deltaTime * lerpSpeed);
    }

    public void Headbob(float z, float x_Intensity, float y_Intensity) {
        // cos(z) sideways against sin(2z) vertically traces a figure-eight as z grows.
        targetCameraBobPos = new Vector3(
            Mathf.Cos(z) * x_Intensity, 
            Mathf.Sin(z * 2) * y_Intensity, 
            0);
    }
}
