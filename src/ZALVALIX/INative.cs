namespace ZALVALIX {
    public interface INative {
        void Share(string shareText, string shareSubject);
        void Vibrate(long duration);
    }
}
