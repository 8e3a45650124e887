// Stand-in for the ProductParametor library; src only imports the namespace.
namespace ProductParametor
{
    public enum ProductParametorResult
    {
        Ok,
    }
}
