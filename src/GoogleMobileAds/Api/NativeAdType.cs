namespace GoogleMobileAds.Api
{
    // Defines an enum type to differentiate the various Ad types within the SDK.
    public enum NativeAdType
    {
        /// <summary>
        /// CustomTemplate is the only member, so it is also the default value.
        /// </summary>
        CustomTemplate
    }
}
