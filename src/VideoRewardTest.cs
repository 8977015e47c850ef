/*
 * Requests a rewarded video on every frame that exactly three touches are down, and moves this
 * object up one unit when a video completes.
 */
using ZALVALIX;

using UnityEngine;

public class VideoRewardTest : MonoBehaviour
{
    private void Update()
    {
        if (Input.touchCount == 3)
        {
            Monetization.ShowRewardVideo(() => {
                transform.position += Vector3.up;
            });
        }
    }
}
