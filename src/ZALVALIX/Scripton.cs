namespace ZALVALIX {
    /// <summary>Plain lazy singleton.</summary>
    public class Scripton<T> where T : new() {
        private static T _instance;

        public static T instance => _instance ??= new T();
    }
}
