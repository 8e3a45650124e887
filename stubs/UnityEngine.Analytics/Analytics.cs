// Stand-in for Unity Analytics (UnityEngine.Analytics); src only imports the namespace.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized,
    }
}
