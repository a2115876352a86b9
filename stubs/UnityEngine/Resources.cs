// Stands in for the Unity engine: Resources, AssetBundle, WWW and TextAsset over local files, with blank placeholder assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this(Array.Empty<byte>()) { }
        public TextAsset(byte[] bytes) { this.bytes = bytes; }

        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv" };
        static readonly string[] VideoExtensions = { ".ogv", ".mp4", ".mov", ".webm" };
        static readonly string[] AudioExtensions = { ".ogg", ".wav", ".mp3" };
        static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static List<string> folders;

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = path + "|" + systemTypeInstance.FullName;
            if (cache.TryGetValue(key, out var asset) && asset != null) return asset;
            // A path with no matching file still gives a blank asset here, a GameObject unless the
            // type or the file's extension picks another, where Unity's Resources.Load returns
            // null.
            asset = Make(path, systemTypeInstance);
            cache[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) => new ResourceRequest { asset = Load(path) };

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
                cache.Remove(key);
        }

        internal static void Reset()
        {
            cache.Clear();
            folders = null;
        }

        static Object Make(string path, Type type)
        {
            var name = Path.GetFileName(path);
            var file = FindFile(path);
            var ext = file == null ? "" : Path.GetExtension(file).ToLowerInvariant();
            if (file != null && TextExtensions.Contains(ext) && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (typeof(Component).IsAssignableFrom(type))
                return new GameObject(name, false).AddComponent(type);
            if (type == typeof(Object))
            {
                if (VideoExtensions.Contains(ext)) type = typeof(MovieTexture);
                else if (AudioExtensions.Contains(ext)) type = typeof(AudioClip);
                else if (ImageExtensions.Contains(ext)) type = typeof(Texture2D);
                else type = typeof(GameObject);
            }
            if (type == typeof(GameObject)) return new GameObject(name, false);
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }

        // Resources/<path>.<ext> in any folder named Resources inside Application.dataPath.
        static string FindFile(string path)
        {
            if (folders == null)
            {
                folders = new List<string>();
                if (Directory.Exists(Application.dataPath))
                    folders.AddRange(Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories));
            }
            foreach (var folder in folders)
                foreach (var ext in TextExtensions.Concat(VideoExtensions).Concat(AudioExtensions).Concat(ImageExtensions))
                {
                    var candidate = Path.Combine(folder, path + ext);
                    if (File.Exists(candidate)) return candidate;
                }
            return null;
        }
    }

    public class AssetBundle : Object
    {
        readonly List<string> _names = new List<string>();
        readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // The bundle's main asset is a blank GameObject named after the file; a missing file still gives a bundle.
        public static AssetBundle LoadFromFile(string path)
        {
            var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
            Player.BundleLoading?.Invoke(bundle.name, (GameObject)bundle.LoadAsset(bundle.name));
            return bundle;
        }

        /// <summary>
        /// A name that isn't yet in the bundle makes and keeps a blank GameObject here, where
        /// Unity's AssetBundle.LoadAsset returns null.
        /// </summary>
        public Object LoadAsset(string name)
        {
            if (!_assets.TryGetValue(name, out var asset))
            {
                _assets[name] = asset = new GameObject(name, false);
                _names.Add(name);
            }
            return asset;
        }

        public Object[] LoadAllAssets() => _names.Select(n => _assets[n]).ToArray();
        public string[] GetAllAssetNames() => _names.ToArray();

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in _assets.Values) asset.destroyed = true;
        }
    }

    public class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            var path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else
            {
                bytes = Array.Empty<byte>();
                error = "File not found: " + path;
            }
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes);
        public string error { get; }
        /// <summary>
        /// Always true here, since the file is read in the constructor. Unity's WWW finishes its
        /// download on later frames.
        /// </summary>
        public bool isDone => true;

        public AudioClip GetAudioClip(bool threeD) =>
            new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
    }
}
