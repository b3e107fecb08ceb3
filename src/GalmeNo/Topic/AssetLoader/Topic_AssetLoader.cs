/*
 * Builds the Publisher topic names that AssetLoader uses to report results of topic-style
 * LoadAsync and DiskCacheOnly calls, with one success topic and one failure topic per bundle.
 */
namespace GalmeNo.Topic.AssetLoader {
    public class LoadAsync { 
        public static string Succeed(string bundleName){ return string.Format(succeedFormat, bundleName); }
        public static string Failed(string bundleName){ return string.Format(failedFormat, bundleName); }
        
        /// <summary>
        /// Example: Succeed("ui") gives AssetLoader.LoadAsync.Succeed:ui; AssetLoader passes
        /// lowercased names, so subscribers must use lowercase names too.
        /// </summary>
        const string succeedFormat = "AssetLoader.LoadAsync.Succeed:{0}";
        const string failedFormat = "AssetLoader.LoadAsync.Failed:{0}";
    }

    public class DiskCacheOnly {
        public static string Succeed(string bundleName){ return string.Format(succeedFormat, bundleName); }
        public static string Failed(string bundleName){ return string.Format(failedFormat, bundleName); }
        
        const string succeedFormat = "AssetLoader.DiskCacheOnly.Succeed:{0}";
        const string failedFormat = "AssetLoader.DiskCacheOnly.Failed:{0}";
    }
}
