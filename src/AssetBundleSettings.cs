/*
 * Holds the asset-bundle loading settings as a ScriptableObject singleton: the load method, the
 * web bundle URL, the log level, the list of local bundles and the release groups. The static
 * instance accessor loads the asset from Resources once and reuses it afterwards. The release
 * groups are parsed on first access from a JSON TextAsset through private serialization wrappers
 * into ReleaseGroupInfo objects, and the parsed list is cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
namespace LANNOLIX.Build
{
    public enum AssetBundleLogLevel
    {
        None,
        Verbose,
        Warning,
        Error
    }
    public class AssetBundleSettings : ScriptableObject
    {
        // static instance accessor
        protected static AssetBundleSettings _instance;
        public static AssetBundleSettings instance
        {
            get
            {
                if (_instance == null)
                {
                    // The loaded asset is cached in the static field, so later calls skip
                    // Resources.Load; if no asset exists, a bare instance is constructed so
                    // callers never receive null.
                    _instance = Resources.Load<AssetBundleSettings>("AssetBundleSettings");
                    if (_instance == null) _instance = new AssetBundleSettings();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Marked serializable so entries can be edited in the inspector as part of localBundles.
        /// </summary>
        [System.Serializable]
        public class localBundleInfo
        {
            public string bundleID = "";
        }
        public TextAsset releaseGroupsJson;
        /// <summary>
        /// Cache for releaseGroups; it stays null until the first successful parse.
        /// </summary>
        private List<ReleaseGroupInfo> _rgi;
        public string buildUser;

        public List<ReleaseGroupInfo> releaseGroups
        {
            get
            {
                // The parse runs only once, so later edits to releaseGroupsJson are not picked up
                // while the list is cached; if parsing throws, the cache stays null and the next
                // access parses again.
                if (_rgi == null)
                {
                    // A null releaseGroupsJson throws here, and the JSON must have a top-level
                    // "releases" array whose items carry releaseDateUTC and assetBundles.
                    var data = JsonUtility.FromJson<ReleaseGroupsSerializationWrapper>(releaseGroupsJson.text);
                    // Each date string must match month/day/year with 24-hour time exactly under
                    // the invariant culture, or ParseExact throws FormatException; the resulting
                    // DateTime becomes a UDateTime through its implicit conversion.
                    _rgi = data.releases.Select(e => new ReleaseGroupInfo()
                    {
                        addedAssets = e.assetBundles,
                        releaseDate = System.DateTime.ParseExact(e.releaseDateUTC, "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)
                    }).ToList();
                }
                return _rgi;
            }
        }

        [System.Serializable]
        public class ReleaseGroupInfo
        {
            public UDateTime releaseDate;
            public List<string> addedAssets = new List<string>();
        }

        /// <summary>
        /// Mirrors the JSON item shape for JsonUtility, keeping the date as a raw string until the
        /// getter parses it.
        /// </summary>
        [System.Serializable]
        private class ReleaseGroupForSerialization
        {
            public string releaseDateUTC;
            public List<string> assetBundles;
        }
        [System.Serializable]
        private class ReleaseGroupsSerializationWrapper
        {
            public List<ReleaseGroupForSerialization> releases;
        }

        public enum LoadMethod {
            AssetBundlesOnly,
            AssetBundlesThenResources,
            ResourcesOnly,
            ResourcesThenAssetBundles
        }

        //settings
        public LoadMethod loadMethod = LoadMethod.AssetBundlesThenResources;
        public string webAssetBundleURL = "";
        public AssetBundleLogLevel logLevel = AssetBundleLogLevel.Error;


        // asset bundles in this list will always load from local game files
        public List<localBundleInfo> localBundles = new List<localBundleInfo>();
    }
}
