using UnityEngine;
using System;
using System.Diagnostics;
using LANNOLIX.Collections.Reorderable;

namespace LANNOLIX.Build
{
    [CreateAssetMenu(fileName = "GameVersion", menuName = "SES/Build Tools/GameVersion", order = 0)]
    public class GameVersionInfo : ScriptableObject
    {
        // static instance accessor
        protected static GameVersionInfo _instance;
        public static GameVersionInfo instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = Resources.Load<GameVersionInfo>("GameVersion");
                    // A missing asset is not cached, so every access while it is absent repeats
                    // the load and logs the error again, and callers receive null.
                    if (_instance == null)
                    {
                        UnityEngine.Debug.LogError("Unable to find GameVersionInfo in the resources folder");

                    }
                }

                return _instance;
            }
        }
        /// <summary>
        /// Concrete subclass that fixes the generic key and value types so the dictionary can be
        /// serialized; the Kvp class gives it a concrete pair type for the same reason.
        /// </summary>
        [Serializable]
        public class ServerEnvEndpointMap : ReorderableDictionary<string, ServerEnv, ServerEnvEndpointMap.Kvp>
        {
            [Serializable]
            public class Kvp : ReorderableDictionary<string, ServerEnv, ServerEnvEndpointMap.Kvp>.BKvp { }
            /// <summary>
            /// Handles duplicate keys by passing them to the base helper for string keys.
            /// </summary>
            public override string GetUniqueKey(string duplicateKey)
            {
                return GetUniqueKeyString(duplicateKey);
            }
        }

        [Header("Build Settings")]
        [Tooltip("starting from {ProjectPath}/Assets")]
        public string toolsPath = "/../tools";
        public const string DEFAULT_BUILD_DESCRIPTOR_TEXT = "none";
        private const string DEFAULT_COPYRIGHT_TEXT = "©2021 Pokémon.TM, ® Example Holdings";

        public bool DevelopmentBuild;

        /// <summary>
        /// Empty by default, so any platform setup that reads this field gets an empty name until
        /// it is filled in.
        /// </summary>
        public string appDisplayName = ""; //display name for xcode and android for ios bundle product name

        [SerializeField]
        public string _companyIdentifier = "com.daldedor";
        /// <summary>
        /// Assignments through this property are logged, but the field is public as well, so
        /// writing _companyIdentifier directly skips the log.
        /// </summary>
        public string companyIdentifier
        {
            get
            {
                return _companyIdentifier;
            }
            set
            {
                UnityEngine.Debug.Log("New Value For Company Identifier : " + value);
                _companyIdentifier = value;
            }
        }
        public string bundleProductName = "product"; //in combination with the company identifier, the bundle id, and the android package name
        [ObsoleteAttribute("This has been moved to BuildEnv.iosBuildProvisionName.  This param exists only to support backwards compat.")]
        public string iosBuildProvisionName = "wildcard_swallow";

        [Header("Build Environment")]
        public BuildEnv buildEnv;

        
        /// <summary>
        /// These caching flags are protected and have no SerializeField, so Unity does not
        /// serialize them, and the ASTC check runs again after each load.
        /// </summary>
        protected bool checkASTC;
        protected bool supportsASTC;

        public string appAssetBundleVersion = "0"; //generic "Asset Bundle version".  updated when manual assets change
        public string appDisplayVersion = "0"; //this is manually incremented by the build engineer as per major releases
        public string appBuildInfo = ""; // true revision number "source control revision on client trunk" and "source control revision on art trunk"
        public string appChangeVersion = ""; //useful for storing change lists "Accurev transaction (base ver for first delta)","Accurev transaction (sub-branch #1)","Accurev transaction (sub-branch #2)"...so on
        [Tooltip("Application Updater/Patcher version. This is used to identify and organize the baked in Updater/Patcher application.")]
        public string appPatcherVersion = "0"; //This defines the Application Update Mechanism version.

        public string buildDate = "";
        public string appWaterMarkText = ""; //watermark info such as GD initials, PC, etc.
        public string buildUserName = ""; //name of person performing the build

        [SerializeField]
        [TextArea]
        private string copyrightText = DEFAULT_COPYRIGHT_TEXT;

        /// <summary>
        /// Private and not marked for serialization, so an override exists only in memory and is
        /// lost when the asset reloads.
        /// </summary>
        private ServerEnv _overrideServerEnv;

        [SerializeField]
        private ServerEnv _liveServerEnv;

        /// <summary>
        /// Each call builds a new ServerEnv and replaces any earlier override instead of changing
        /// it in place.
        /// </summary>
        public void OverrideActiveServerEnvValues(string envName, string abbreviation, string apiPath, string contentPath)
        {
            _overrideServerEnv = new ServerEnv();
            _overrideServerEnv.envName = envName;
            _overrideServerEnv.abbreviation = abbreviation;
            _overrideServerEnv.apiPath = apiPath;
            _overrideServerEnv.contentPath = contentPath;
        }

        /// <summary>
        /// Clearing the override makes activeServerEnv fall back to the serialized live
        /// environment.
        /// </summary>
        public void ClearOverrideActiveServer()
        {
            _overrideServerEnv = null;
        }

        public void SetActiveEnv(ServerEnv env) { }

        [Conditional("FALSE")]
        public void SetActiveEnv(string envName) { }

        public ServerEnv GetBaseServerEnv()
        {
            return _liveServerEnv;
        }

        public ServerEnv activeServerEnv
        {
            // The override wins whenever it is set; the setter ignores assigned values, so the
            // active environment changes only through the override methods.
            get { return _overrideServerEnv == null ? _liveServerEnv : _overrideServerEnv; }
            set { }
        }

      


        /// <summary>
        /// A concrete, non-generic subclass, so a list of build steps can be declared as a
        /// serialized field.
        /// </summary>
        [Serializable]
        public class BuildStepsList : ReorderableList<BuildConfigurationStepScriptableObject> { }
        /// <summary>
        /// For example "com.daldedor" and "product" give "com.daldedor.product".
        /// </summary>
        public virtual string GetBundleIdentifier()
        {
            return companyIdentifier + "." + bundleProductName;
        }

        public virtual string GetDeviceIdentifier()
        {
            // When the platform reports "n/a", a GUID is made on the first call and stored in
            // PlayerPrefs, so later calls return the same value.
            if ("n/a" == SystemInfo.deviceUniqueIdentifier)
            {
                if (!PlayerPrefs.HasKey("GameVersionInfo:Identifier"))
                {
                    PlayerPrefs.SetString("GameVersionInfo:Identifier", System.Guid.NewGuid().ToString());
                }
                return PlayerPrefs.GetString("GameVersionInfo:Identifier");
            }
            else
            {
                return SystemInfo.deviceUniqueIdentifier;
            }
        }

        public virtual string GetGameVersion()
        {
            var str = "V " + instance.appDisplayVersion + "." + instance.appChangeVersion;
            if (!string.IsNullOrEmpty(instance.buildDate)){
                str += "." + instance.buildDate;
            }
            str += "\n" + copyrightText;
            return str;
        }

        public virtual bool CheckCompressionSupport()
        {
            // The texture format query runs only on the first call, and the result is cached for
            // the rest of the object's lifetime.
            if (!checkASTC)
            {
                supportsASTC = SystemInfo.SupportsTextureFormat(TextureFormat.ASTC_RGB_6x6);
                checkASTC = true;
            }
            return supportsASTC;
        }
    }
}
