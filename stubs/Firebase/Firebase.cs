// Stand-in for the Firebase SDK (Firebase, Firebase.Analytics): the dependency check answers
// Available at once and every analytics event is written to the log.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    public sealed class FirebaseApp
    {
        private static readonly object gate = new object();
        private static FirebaseApp defaultInstance;

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get
            {
                // The game reads this from a task continuation, which may run on a worker thread.
                lock (gate)
                {
                    if (defaultInstance == null)
                    {
                        defaultInstance = new FirebaseApp();
                        UnityEngine.Debug.Log("[Firebase] Default app created");
                    }
                    return defaultInstance;
                }
            }
        }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string EventAppOpen = "app_open";

        public static void LogEvent(string name)
        {
            UnityEngine.Debug.Log("[Firebase] Event " + name);
        }
    }
}
