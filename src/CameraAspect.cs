/*
 * Sets the attached camera's aspect to w divided by h once at start.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour {
    public float w, h;

    void Start() {
        GetComponent<Camera>().aspect = w / h;
    }
}
