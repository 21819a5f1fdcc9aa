using System.Configuration;

namespace BELLERIO.AppSettings
{
    /// <summary>
    /// The application's keys, read from Web.config's appSettings.
    /// </summary>
    public static class AppKeys
    {
        public static string ReturnToLogin => ReadKeyValue("ReturnToLogin");

        public static string UrlNotFound => ReadKeyValue("UrlNotFound");

        public static string ReadKeyValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
