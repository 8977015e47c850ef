/*
 * Keeps a purchase panel hidden and unclickable until its price text differs from the start label,
 * checking every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPValidate : MonoBehaviour {
	
	public CanvasGroup canvasGroup;
	public Text priceText;
	public string startLabel = "Loading";

	void Awake () {
		canvasGroup.alpha = 0;
		canvasGroup.interactable = false;
		priceText.text = startLabel;
	}

	void Validate () {
		// Only reveals the panel; nothing here hides it again.
		if (priceText.text != startLabel) {
			canvasGroup.interactable = true;
			canvasGroup.alpha = 1;
		}
	}

	void Update () {
		Validate();
	}

}
