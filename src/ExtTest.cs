/*
 * Loads the saved music and sound states, swaps musicImg between the enable and disable sprites
 * whenever the music state changes, and toggles music on the A key.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ZALVALIX;

public class ExtTest : MonoBehaviour
{
    public Image testImg;
    public Image musicImg;
    public Sprite enable;
    public Sprite disable;

    private void Start()
    {
        ScriptableSingleton<Audio>.instance.LoadMusicState();
        ScriptableSingleton<Audio>.instance.LoadSoundState();
    }

    /// <summary>
    /// Pairing this with the removal in OnDisable stops the static event from calling into a
    /// disabled or destroyed script.
    /// </summary>
    private void OnEnable()
    {
        Audio.onMusicStateChanged += LoadMusicState;
    }

    private void OnDisable()
    {
        Audio.onMusicStateChanged -= LoadMusicState;
    }

    private void LoadMusicState(bool enabled)
    {
        musicImg.sprite = enabled ? enable : disable;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            ScriptableSingleton<Audio>.instance.ToggleMusic();
        }
    }

    private IEnumerator TestYield()
    {
        yield return new ZALVALIX.YieldInstruction.WhileLoop(1f, t => {
            // Lerping with t gives white at t = 0 and fully clear at t = 1.
            testImg.color = Color.Lerp(Color.white, Color.clear, t);
        });
    }
}
