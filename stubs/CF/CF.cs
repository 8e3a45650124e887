// Stand-in for the CF library's namespaces CF.Analytics and CF.Url; src only imports them.
namespace CF.Analytics
{
    public enum CFAnalyticsResult
    {
        Ok,
    }
}

namespace CF.Url
{
    public enum CFUrlResult
    {
        Ok,
    }
}
