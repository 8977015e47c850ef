using UnityEngine;
using ZALVALIX;

/// <summary>
/// Carries no behaviour.
/// </summary>
public class RewardButton : MonoBehaviour {
    
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

  
}
