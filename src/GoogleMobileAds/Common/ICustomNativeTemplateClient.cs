using System.Collections.Generic;
namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Assets are read by string key; the image comes back as raw bytes, not as a texture.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the custom native template id.
        string GetTemplateId();

        // Gets the image byte array for a particular key.
        byte[] GetImageByteArray(string key);

        // Get available asset names.
        List<string> GetAvailableAssetNames();

        // Get text/string for a particular key.
        string GetText(string key);

        // Perform the click action for a particular key.
        void PerformClick(string assetName);

        // Record the native impression.
        void RecordImpression();
    }
}
