/*
 * Reaches Android system services through Unity's Java bridge, so it works only in an Android
 * player. Share sends plain text through the system share chooser, and Vibrate asks the vibrator
 * service for one pulse.
 */
using UnityEngine;

namespace ZALVALIX
{
    public sealed class AndroidNative : Scripton<AndroidNative>, INative
    {
        public void Share(string shareText, string shareSubject = "")
        {
            var intentClass = new AndroidJavaClass("android.content.Intent");
            var intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // shareSubject becomes the chooser's title rather than an extra on the intent.
            var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, shareSubject);
            currentActivity.Call("startActivity", chooser);
        }

        public void Vibrate(long duration)
        {
            var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            var vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
            // Android's vibrate(long) takes milliseconds, so 500 gives half a second.
            vibrator.Call("vibrate", duration);
        }
    }
}
