/*
 * Writes log lines instead of calling the device, so share and vibrate calls can run in the
 * editor; the share log shows the text and subject passed.
 */
using UnityEngine;

namespace ZALVALIX
{
    public class EditorNative : Scripton<EditorNative>, INative
    {
        public void Share(string shareText, string shareSubject)
        {
            Debug.LogFormat("Dummy share called.\n Text: {0}, Subject: {1}", shareText, shareSubject);
        }

        public void Vibrate(long duration)
        {
            Debug.Log("Dummy vibrate called.");
        }
    }
}
