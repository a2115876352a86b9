/*
 * Base for scene builders that keep loaded AssetBundles by id, together with each bundle's first
 * asset as a GameObject prefab; OnDestroy unloads every bundle and empties both maps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TavernGame.Scenes.Room
{
    public abstract class _ABuilder: MonoBehaviour
    {
         protected virtual void OnDestroy()
        {
            foreach(var kvp in _assetBundles)
            {
                // Unload(true) also unloads assets loaded from the bundle, so prefab references
                // handed out earlier stop being usable.
                kvp.Value.Unload(true);
            }
            _assetBundles.Clear();
            _goPrefabs.Clear();
        }

        #region "Assets bundle collecting and managing methods"
        private readonly Dictionary<string, AssetBundle> _assetBundles = new Dictionary<string, AssetBundle>();
        private Dictionary<string, GameObject> _goPrefabs = new Dictionary<string, GameObject>();

        protected void PushBundle(string id, AssetBundle bundle)
        {
            _assetBundles.Add(id, bundle);
            // The first asset from LoadAllAssets must be a GameObject or the cast throws; pushing
            // an id already present makes Add throw.
            _goPrefabs.Add(id, (GameObject)bundle.LoadAllAssets()[0]);
        }
        protected GameObject GetGameObjectFromBundle(string id)
        {
            // Throws KeyNotFoundException for an id never pushed; BundleExist checks first.
            return _goPrefabs[id];
        }
        protected bool BundleExist(string id)
        {
            return _assetBundles.ContainsKey(id);
        }
        #endregion
    }
}
