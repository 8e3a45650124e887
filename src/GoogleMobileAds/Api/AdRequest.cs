namespace GoogleMobileAds.Api
{
    // An enum representing the gender of the user.
    public enum Gender
    {
        /// <summary>
        /// Unknown is 0, so it is the default value of a Gender field.
        /// </summary>
        Unknown,
        Male,
        Female
    }

    // An enum representing the position of the ad when shown on screen.
    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center
    }
}
