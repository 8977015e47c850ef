using System.Collections.Generic;
using UnityEngine;

public class WaterController : MonoBehaviour
{
    /// <summary>
    /// Colours are set in the Inspector.
    /// </summary>
    public List<Color> colors;

    // Start is called before the first frame update
    void Start()
    {
        
    }
}
