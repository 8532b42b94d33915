// Stand-in for the Facebook SDK (Facebook.Unity.FB): Init succeeds at once; each call is recorded and logged.
namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static bool IsInitialized { get; internal set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            SdkStandIn.Record("FB.Init");
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { SdkStandIn.Record("FB.ActivateApp"); }
    }
}
