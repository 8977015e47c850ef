/*
 * Holds a required-time fraction between 0 and 1, read-only in the inspector, and a fill object
 * reference.
 */
using UnityEngine;
using ZALVALIX;

public class Star : MonoBehaviour {
    [Range(0, 1), ReadOnly]
    public float timeRequire;

    public GameObject fill;
}
