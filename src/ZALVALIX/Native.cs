/*
 * Passes every share and vibrate call straight to the AndroidNative instance, whatever platform
 * the game runs on.
 */
namespace ZALVALIX
{
    public class Native : Scripton<Native>, INative
    {
        public void Share(string shareText, string shareSubject = "")
        {
            Scripton<AndroidNative>.instance.Share(shareText, shareSubject);
        }

        public void Vibrate(long duration)
        {
            Scripton<AndroidNative>.instance.Vibrate(duration);
        }
    }
}
