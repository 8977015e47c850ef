/*
 * Keeps a loader object alive across scene loads. It waits delay seconds, 2 by default, after
 * starting and then loads scene Level_0. Destruct clears the static instance and destroys the
 * object.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine;

public class Loader : MonoBehaviour {
    public static Loader instance;
    public float delay = 2;

    private void Awake() {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    private IEnumerator Start() {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene("Level_0");
    }

    public void Destruct() {
        instance = null;
        Destroy(gameObject);
    }
}
