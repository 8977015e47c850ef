/*
 * An empty behaviour whose Start method does nothing.
 */
using ZALVALIX;
using UnityEngine;

public class CameraView : MonoBehaviour {
    void Start() {
    }
}
