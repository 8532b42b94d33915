// Stand-in for Firebase (Firebase.FirebaseApp, Firebase.Analytics): dependencies are available; each call is recorded and logged.
using System.Linq;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public static class FirebaseApp
    {
        /// <summary>
        /// Always Available here, whereas Firebase on Android checks for Google Play services.
        /// </summary>
        public static DependencyStatus CheckDependencies()
        {
            SdkStandIn.Record("FirebaseApp.CheckDependencies Available");
            return DependencyStatus.Available;
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string Name, Value;
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) { SdkStandIn.Record("Firebase.LogEvent " + name); }
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            SdkStandIn.Record("Firebase.LogEvent " + name + " {" + string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value)) + "}");
        }
    }
}
