/*
 * Answers share calls with a log line and ignores vibrate calls, so neither has a native effect.
 */
using UnityEngine;

namespace ZALVALIX
{
    public sealed class iOSNative : Scripton<iOSNative>, INative
    {
        public void Share(string shareText, string shareSubject = "")
        {
            Debug.Log("IOS SHARE");
        }

        public void Vibrate(long duration)
        {
        }
    }
}
