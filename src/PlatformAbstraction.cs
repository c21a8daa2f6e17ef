namespace Prinetix.WelsaTix
{
    /// <summary>
    /// The platform this build runs on, taken from Unity's platform defines; its name is the
    /// Addressables platform label.
    /// </summary>
    public static class PlatformAbstraction
    {
        public enum PlatformName
        {
            None,
            Standalone,
            Android,
            iOS,
            WebGL
        }

#if UNITY_ANDROID
        public const PlatformName Platform = PlatformName.Android;
#elif UNITY_IOS
        public const PlatformName Platform = PlatformName.iOS;
#elif UNITY_WEBGL
        public const PlatformName Platform = PlatformName.WebGL;
#else
        public const PlatformName Platform = PlatformName.Standalone;
#endif
    }
}
