// Stand-in for the Unity engine: AssetBundle and Caching. Any existing bundle file loads; its assets are blank
// placeholders named after the asset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        AssetBundle(string name) { this.name = name; }

        public Object mainAsset { get { return LoadAsset(name, typeof(GameObject)); } }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle(Path.GetFileNameWithoutExtension(path));
        }
        /// <summary>
        /// crc is ignored; Unity rejects a bundle whose checksum does not match.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { bundle = LoadFromFile(path) }; }
        /// <summary>
        /// The bytes are never read, so any non-null array loads as a bundle; Unity fails on data
        /// that is not a bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : new AssetBundle("bundle"); }
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { bundle = LoadFromMemory(binary) }; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name, Type type) { return Placeholders.Make(type, Path.GetFileNameWithoutExtension(name)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { all = new[] { LoadAsset(name, type) } }; }
        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }

        public Object[] LoadAssetWithSubAssets(string name, Type type) { return new[] { LoadAsset(name, type) }; }
        public Object[] LoadAssetWithSubAssets(string name) { return LoadAssetWithSubAssets(name, typeof(Object)); }
        public T[] LoadAssetWithSubAssets<T>(string name) where T : Object { return LoadAssetWithSubAssets(name, typeof(T)).Cast<T>().ToArray(); }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type) { return new AssetBundleRequest { all = LoadAssetWithSubAssets(name, type) }; }
        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) { return LoadAssetWithSubAssetsAsync(name, typeof(T)); }

        /// <summary>
        /// This gives one placeholder named after the bundle; Unity returns every asset the bundle
        /// holds.
        /// </summary>
        public Object[] LoadAllAssets(Type type) { return new[] { LoadAsset(name, type) }; }
        public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
        public AssetBundleRequest LoadAllAssetsAsync(Type type) { return new AssetBundleRequest { all = LoadAllAssets(type) }; }
        public AssetBundleRequest LoadAllAssetsAsync<T>() { return LoadAllAssetsAsync(typeof(T)); }
        public AssetBundleRequest LoadAllAssetsAsync() { return LoadAllAssetsAsync(typeof(Object)); }

        public string[] GetAllAssetNames() { return new[] { name }; }
        /// <summary>
        /// unloadAllLoadedObjects is ignored, so assets already loaded stay alive; Unity destroys
        /// them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class Caching
    {
        /// <summary>
        /// This clears nothing and always reports success.
        /// </summary>
        public static bool CleanCache() { return true; }
    }
}
