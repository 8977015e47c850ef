/*
 * Scales the main camera's orthographic size once at start: 60% of its scene size, divided by the
 * screen width-to-height ratio capped at 0.6. A 0.5 ratio gives 1.2 times the scene size, and
 * wider screens keep the scene size.
 */
using ZALVALIX;
using UnityEngine;

public class AutoAspect : MonoBehaviour {

    private new Camera camera;
    private float startSize;

    private void Start() {
        camera = Camera.main;
        startSize = camera.orthographicSize * 0.6f;
        UpdateSize();
    }

    private void UpdateSize() {
        camera.orthographicSize = startSize / Float.clamp((float)Screen.width / Screen.height, float.MinValue, 0.6f);
    }
}
