namespace GooglePlayGames
{
    /// <summary>
    /// Version information about the plugin build.
    /// </summary>
    public class PluginVersion
    {
        /// <summary>
        /// The plugin version as a string. Used by developers and quality assurance during QA.
        /// </summary>
        public const string VersionString = "0.9.02";

        /// <summary>
        /// The plugin version as a string. Used internally by the plugin.
        /// </summary>
        public const int VersionInt = 2306;

        /// <summary>
        /// The minimum GmsCore (Google Play Services) version code required
        /// in order to fully support this plugin build.
        /// </summary>
        public const long MinGmsCoreVersionCode = 4452000;
    }
}
