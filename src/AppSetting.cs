/*
 * Holds the app's build, version, network and logging configuration in one Unity asset. Every
 * static property reads or writes through the lazily loaded Instance, so the first access decides
 * which object all later calls share. Network, version, purchase and extra-info values come from
 * the Distributor picked by selectedDistributeIndex, so changing that index, directly or through
 * SetVersion, switches every such value at once. Each Distributor keeps its own endpoints, bundle
 * identifier, extra key/value entries, purchase products and a per-platform list of four-part
 * version numbers.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Quarelio.Unity.Purchasing;

namespace Quarelio.Unity
{
    [ExecuteInEditMode]
    public class AppSetting : ScriptableObject
    {
        #region Const


        public const string DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss.fff.zzz"; //this format can compare and convert to DateTimeOffset next
        public const string settingsAssetName = "QuarelioSetting";
        public const string settingsAssetFolder = "Resources";
        public const string settingsAssetExtension = ".asset";

        #endregion

        #region Fields

        /// <summary>
        /// Instance to work
        /// </summary>
        private static AppSetting _instance = null;

        /// <summary>
        /// Server environment
        /// </summary>
        [SerializeField] private List<Distributor> distributors = new List<Distributor>() { new Distributor("Development") };
        /// <summary>
        /// Index into distributors that picks the active environment; Selection reads it with no
        /// bounds check, so it must stay within 0 to distributors.Count - 1.
        /// </summary>
        [SerializeField] private int selectedDistributeIndex = 0;

        #region Essential build setting
        [SerializeField] private bool developmentBuild = true;
        [SerializeField] private bool enableVerboseLog = true;// should be disable at release, this sometime Log at Web
        [SerializeField] private bool enableLogViewer = true;// should be disable at release, this to debug by user on mobile phone
        #endregion

        #region How Version information
        [SerializeField] private string timeTrigger = string.Empty;//public time to notify player new update
        [SerializeField] private string gitBranchName = string.Empty;//last branch need publish
        [SerializeField] private string gitCommit = string.Empty;//last commit hash
        [SerializeField] private string esCodeVersion = string.Empty;
        #endregion

        #region Build Env Setup
        [SerializeField] private string quarelioPath = "Quarelio/Common";
        [SerializeField] private string publicKey;
        [SerializeField] private bool isUseKeystore;
        [SerializeField] private string keystoreName;
        [SerializeField] private string keystorePass;
        [SerializeField] private string keyaliasName;
        [SerializeField] private string keyaliasPass;

        [SerializeField] private bool isUseIOSProfile;
        [SerializeField] private string profileTeamId;
        [SerializeField] private string profileProvisioningId;

        #endregion

        #region Analytic Event
        [SerializeField] private bool isDebugMode;
        [SerializeField] private bool enableSyslogRelease;
        [SerializeField] private bool enableAutoAnalytic;
        [SerializeField] private bool enableCollectEvent;
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Describe: Instance of setting config in Server
        /// </summary>
        public static AppSetting Instance
        {
            get
            {
                // The asset is loaded from Resources by settingsAssetName only on the first access
                // and then cached in _instance. If no asset with that name exists, a fresh
                // in-memory instance with the field defaults (one "Development" distributor) is
                // used instead, and nothing here saves it to disk.
                if (_instance == null)
                {
                    _instance = Resources.Load(settingsAssetName) as AppSetting;
                    if (_instance == null)
                    {
                        // If not found, autocreate the asset object.
                        _instance = ScriptableObject.CreateInstance<AppSetting>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Indexes the list directly, so an index outside the list throws
        /// ArgumentOutOfRangeException and an empty list fails on any index; every network, version
        /// and purchase property below goes through this.
        /// </summary>
        public Distributor Selection
        {
            get
            {
                return distributors[selectedDistributeIndex];
            }
        }

        public List<Distributor> Distributors
        {
            get { return distributors; }
            internal set { distributors = value; }
        }

        public int SelectedDistributeIndex
        {
            get
            {
                return selectedDistributeIndex;
            }

            set
            {
                selectedDistributeIndex = value;
            }
        }

        /// <summary>
        /// Path Quarelio Common on your Unity Project
        /// </summary>
        public static string QuarelioPath
        {
            get
            {
                // Static wrappers like this one modify the shared Instance object, so a write is
                // seen by every later reader in the same session.
                return Instance.quarelioPath;
            }
            set
            {
                Instance.quarelioPath = value;
            }
        }
        /// <summary>
        /// Copy Unity public key here
        /// </summary>
        public static string PublicKey
        {
            get
            {
                return Instance.publicKey;
            }

            set
            {
                Instance.publicKey = value;
            }
        }

        /// <summary>
        /// Import setting
        /// </summary>
        public void Load()
        {
        }

        #region Network setup

        #region Http setup
        public static string HttpUrl
        {
            get { return Instance.Selection.urlWeb; }
        }

        public static Network.Protocols WebProtocol
        {
            // The distributor stores the protocol as a plain int for serialization, and the cast
            // turns it back into the enum without checking that the value is a defined member.
            get { return (Network.Protocols)(Instance.Selection.webPrototol); }
        }

        public static int HttPort
        {
            get { return Instance.Selection.portWeb; }
        }
        #endregion

        #region Socket setup

        public static string SocketUrl
        {
            get { return Instance.Selection.urlSocket; }
        }

        public static Network.Protocols SocketProtocol
        {
            get { return (Network.Protocols)(Instance.Selection.socketPrototol); }
        }

        public static int SocketPort
        {
            get { return Instance.Selection.portSocket; }
        }
        #endregion

        #region Log debug setup
        public static int LogPort
        {
            get { return Instance.Selection.portLog; }
        }

        public static string LogUrl
        {
            get { return Instance.Selection.urlLog; }
        }

        public static Network.Protocols LogProtocol
        {
            get { return (Network.Protocols)(Instance.Selection.logPrototol); }
        }
        #endregion

        #endregion

        #region Version App info

        public static string EnvironmentName
        {
            get { return Instance.Selection.name; }
        }

        /// <summary>
        /// The publish time that you send to user, to call back and check on any applications
        /// Only use with DateTime. UTC in ThirdParty Analytic
        /// </summary>
        public static string TimeTrigger
        {
            get
            {
                // In the editor this ignores the stored value and returns the current local time
                // in DATE_TIME_FORMAT, including milliseconds and the UTC offset; only player
                // builds return the saved timeTrigger.
                if (Application.isEditor)
                    return System.DateTime.Now.ToString(AppSetting.DATE_TIME_FORMAT);
                else
                    return Instance.timeTrigger;
            }
            set => Instance.timeTrigger = value;
        }

        /// <summary>
        /// Your target release master branch name. Not dev branch.
        /// </summary>
        public static string TargetReleaseVersion
        {
            get
            {
                // In the editor the value comes from PlayerPrefs, which returns an empty string
                // when the key was never written; builds use the serialized gitBranchName instead,
                // so setting this property has no visible effect while running in the editor.
                if (Application.isEditor)
                    return PlayerPrefs.GetString("QUARELIO_GIT_BRANCH_NAME");
                else
                    return Instance.gitBranchName;
            }
            set
            {
                Instance.gitBranchName = value;
            }
        }

        /// <summary>
        /// Your target release last commit hash name. Not empty.
        /// </summary>
        public static string LastCommitHash
        {
            get
            {
                // As with the branch name, the editor reads PlayerPrefs and the setter only
                // affects what builds return.
                if (Application.isEditor)
                    return PlayerPrefs.GetString("QUARELIO_GIT_COMMIT_HASH");
                else
                    return Instance.gitCommit;
            }
            set
            {
                Instance.gitCommit = value;
            }
        }

        /// <summary>
        /// The QuarelioCode Version.
        /// </summary>
        public static string QuarelioCodeVersion
        {
            get
            {
                return Instance.esCodeVersion;
            }
            set
            {
                Instance.esCodeVersion = value;
            }
        }

        /// <summary>
        /// Version name that send to User/Debug Version/Send to create request debug to server. Not for ID
        /// </summary>
        public static string Version
        {
            // Picks the entry for the running platform; when the selection has no entry for it,
            // GetPlatform falls back to the version numbers of the first platform in the list.
            get { return Instance.Selection.GetPlatform(Application.platform).Version; }
        }

        /// <summary>
        /// The index the application, just only store in our OWN DB.
        /// This version build in Manifest (Standalone) or Info.plist (iOS) or AppxManifest (WP) or AndroidManifest.xml (AndroidPhone)
        /// <br> Android: override by Version Code</br>
        /// </summary>
        public static int BuildNumber
        {
            get
            {
                // The fourth element of the platform's version array; with default values { 0, 1,
                // 0, 1 } this returns 1.
                return Instance.Selection.GetPlatform(Application.platform).BuildVersion;
            }
        }
        #endregion

        #region Properties Extra
        public static bool EnableLogViewer
        {
            get
            {
                return Instance.enableLogViewer;
            }

            set => Instance.enableLogViewer = value;
        }

        public static bool EnableVerboseLog
        {
            get
            {
                return Instance.enableVerboseLog;
            }

            set => Instance.enableVerboseLog = value;
        }
        public static bool IsDebugMode
        {
            get
            {
                // Both flags must be on: setting IsDebugMode to true still reads back false while
                // enableVerboseLog is false, because the setter only writes isDebugMode.
                return Instance.enableVerboseLog && Instance.isDebugMode;
            }

            set => Instance.isDebugMode = value;
        }
        public static bool EnableSyslogRelease
        {
            get
            {
                return Instance.enableSyslogRelease;
            }

            set => Instance.enableSyslogRelease = value;
        }
        public static bool EnableTrackEvent
        {
            get
            {
                return Instance.enableAutoAnalytic;
            }

            set => Instance.enableAutoAnalytic = value;
        }

        public static bool EnableCollectEvent
        {
            get
            {
                return Instance.enableCollectEvent;
            }

            set => Instance.enableCollectEvent = value;
        }

        public static bool IsUseKeystore
        {
            get
            {
                return Instance.isUseKeystore;
            }

            set => Instance.isUseKeystore = value;
        }
        public static string KeystoreName
        {
            get
            {
                return Instance.keystoreName;
            }

            set
            {
                Instance.keystoreName = value;
            }
        }
        public static string KeystorePass
        {
            get
            {
                return Instance.keystorePass;
            }

            set
            {
                Instance.keystorePass = value;
            }
        }
        public static string KeyaliasName
        {
            get
            {
                return Instance.keyaliasName;
            }

            set
            {
                Instance.keyaliasName = value;
            }
        }
        public static string KeyaliasPass
        {
            get
            {
                return Instance.keyaliasPass;
            }

            set
            {
                Instance.keyaliasPass = value;
            }
        }
        public static bool IsUseIOSProfile
        {
            get
            {
                return Instance.isUseIOSProfile;
            }

            set => Instance.isUseIOSProfile = value;
        }
        public static string iOSTeamId
        {
            get
            {
                return Instance.profileTeamId;
            }

            set
            {
                Instance.profileTeamId = value;
            }
        }
        public static string iOSProvisioningProfile
        {
            get
            {
                return Instance.profileProvisioningId;
            }

            set
            {
                Instance.profileProvisioningId = value;
            }
        }

        public static List<PurchaserProduct> Purchases
        {
            get
            {
                return Instance.Selection.purchases;
            }
        }
        #endregion

        #region Function

        /// <summary>
        /// An unknown environment name leaves the current selection unchanged, and the version is
        /// then written to every platform of whichever distributor is selected. Example:
        /// SetVersion("2.0.1", "15", "Production") with a "Production" entry at index 1 sets the
        /// index to 1, and each of its platforms ends up with versions { 2, 0, 1, 15 }.
        /// </summary>
        public static void SetVersion(string customAppVersion, string customSubVersion, string environment)
        {
            var current = Instance.distributors.FindIndex(p => p.name == environment);
            if (current >= 0) Instance.selectedDistributeIndex = current;
            foreach (var platform in Instance.Selection.platforms)
                platform.SetVersion(customAppVersion, customSubVersion);
        }
        #endregion


        #region Function Extra

        /// <summary>
        /// Missing keys give default(T), for example 0 for int or null for string. A found value is
        /// a string converted with Convert.ChangeType, so "42" read as int gives 42, while a
        /// non-numeric value read as int throws FormatException.
        /// </summary>
        public static T GetExtraInfo<T>(string key)
        {
            if (ContainsExtraInfo(key))
            {
                var info = Instance.Selection.extraInfo.Find(p => p.key == key);
                return (T)Convert.ChangeType(info.value, typeof(T));
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Find returns the first entry whose key matches, and Contains then finds that same entry
        /// in the list, so the result is true when such an entry exists.
        /// </summary>
        public static bool ContainsExtraInfo(string key)
        {
            return Instance.Selection.extraInfo.Contains(Instance.Selection.extraInfo.Find(p => p.key == key));
        }

        #endregion

        #region For Editor Only


        /// <summary>
        /// Unlike most settings here this is an instance property, so callers go through Instance
        /// to reach it.
        /// </summary>
        public bool IsDevelopmentBuild { get => developmentBuild; set => developmentBuild = value; }

        /// <summary>
        /// Immediate-mode GUI calls, so this must run inside a GUI pass such as OnGUI or an editor
        /// inspector. It draws a right-aligned, greyed-out label and afterwards sets GUI.enabled to
        /// true regardless of its earlier value.
        /// </summary>
        public static void CopyRight()
        {
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUI.enabled = false;
            GUILayout.Label("Copyright © developer@mail.example", GUILayout.MaxWidth(230));
            GUI.enabled = true;
            GUILayout.EndHorizontal();
        }
        #endregion

        #endregion

        /// <summary>
        /// One deployment environment: its name, the host, protocol and port for web, socket and
        /// log traffic, and its platforms, extra entries and purchases.
        /// </summary>
        [Serializable]
        public class Distributor
        {
            public string name;
            /// <summary>
            /// iOS: <br>0[*] - 1[0.0.0] - 2[1]</br>
            /// Android: <br>0[0.0.0] - 1[1]</br>
            /// Version require: 
            /// </summary>
            public List<DistributorPlatform> platforms;

            /// <summary>
            /// Default endpoints point at the local machine; protocols are stored as ints cast from
            /// Network.Protocols so the serializer can handle them.
            /// </summary>
            public string urlWeb = "127.0.0.1";
            public int webPrototol = (int)(Network.Protocols.HTTP);
            public int portWeb = 80;

            public string urlSocket = "127.0.0.1";
            public int socketPrototol = (int)(Network.Protocols.TCP);
            public int portSocket = 4530;

            public string urlLog = "127.0.0.1";
            public int logPrototol = (int)(Network.Protocols.Rsyslog);
            public int portLog = 25514;

            /// <summary>
            /// Bundle identifier used by Apple
            /// <code>Ex: com.game.name ("com" is org, "game" is corp, "name" is app)</code>
            /// </summary>
            public string bundleIdentifier = "com.quarelio.game.sample";

            /// <summary>
            /// Extra infomation will save along with app.
            /// </summary>
            public List<ExtraInfo> extraInfo = new List<ExtraInfo>();
            /// <summary>
            /// For Purchasing product in your app.
            /// </summary>
            public List<PurchaserProduct> purchases = new List<PurchaserProduct>();

            /// <summary>
            /// Create default
            /// </summary>
            /// <param name="name"></param>
            public Distributor(string name)
            {
                this.name = name;
                // A new distributor gets entries for the Windows editor, Android and iOS, each
                // with its own default version array; the Windows editor entry is first, so
                // GetPlatform's fallback copies its versions.
                platforms = new List<DistributorPlatform>()
                {
                    new DistributorPlatform(RuntimePlatform.WindowsEditor),
                    new DistributorPlatform(RuntimePlatform.Android),
                    new DistributorPlatform(RuntimePlatform.IPhonePlayer)
                };
            }
            /// <summary>
            /// Clone server
            /// </summary>
            /// <param name="name"></param>
            /// <param name="clone"></param>
            public Distributor(string name, Distributor clone)
            {
                // Scalar fields are copied by value.
                this.name = name;
                urlWeb = clone.urlWeb;
                webPrototol = clone.webPrototol;
                portWeb = clone.portWeb;

                urlSocket = clone.urlSocket;
                socketPrototol = clone.socketPrototol;
                portSocket = clone.portSocket;

                urlLog = clone.urlLog;
                logPrototol = clone.logPrototol;
                portLog = clone.portLog;

                bundleIdentifier = clone.bundleIdentifier;
                // New lists are created, but they hold the same DistributorPlatform, ExtraInfo and
                // PurchaserProduct objects as the source, so changing a platform's version numbers
                // through the clone also changes the original.
                platforms = new List<DistributorPlatform>(clone.platforms);
                extraInfo = new List<ExtraInfo>(clone.extraInfo);
                purchases = new List<PurchaserProduct>(clone.purchases);
            }

            /// <summary>
            /// Finds the entry whose type matches the requested platform. When none exists, a new
            /// entry is built and returned but not added to the list. An empty platforms list makes
            /// the fallback throw ArgumentOutOfRangeException.
            /// </summary>
            public DistributorPlatform GetPlatform(RuntimePlatform platform)
            {
                var t = platforms.Find(p => p.type == platform);
                if(t == null)
                {
                    t = new DistributorPlatform(platform);
                    // Assigns the first platform's array itself, not a copy, so writes through the
                    // returned object change the first platform's numbers.
                    t.versions = platforms[0].versions;
                }
                return t;
            }
        }
        [Serializable]
        public class DistributorPlatform
        {
            public RuntimePlatform type;
            /// <summary>
            /// Holds major, minor, patch and build at indexes 0 to 3; the properties below index it
            /// directly, so an array shorter than four elements throws on access.
            /// </summary>
            public int[] versions = new int[] { 0, 1, 0, 1 };

            public DistributorPlatform(RuntimePlatform type)
            {
                this.type = type;
            }

            public int MajorVersion
            {
                get
                { 
                    return versions[0];
                }
                set
                {
                    versions[0] = value;
                }
            }

            public int MinorVersion
            {
                get
                {
                    return versions[1];
                }
                set
                {
                    versions[1] = value;
                }
            }
            public int PatchVersion
            {
                get
                {
                    return versions[2];
                }
                set
                {
                    versions[2] = value;
                }
            }

            public int BuildVersion
            {
                get
                {
                    return versions[3];
                }
                set
                {
                    versions[3] = value;
                }
            }

            /// <summary>
            /// Major, minor and patch only; the defaults give "0.1.0".
            /// </summary>
            public string Version
            {
                get
                {
                    return string.Format("{0}.{1}.{2}", MajorVersion, MinorVersion, PatchVersion);
                }
            }

            public string FullVersion
            {
                get
                {
                    return string.Format("{0}.{1}", Version, BuildVersion);
                }
            }

            /// <summary>
            /// The version string is split on dots and each part that parses as an int fills the
            /// next of the first three slots; parts that do not parse are skipped without using a
            /// slot. Example: "1.x.5" sets major 1 and minor 5 and leaves patch as it was. The
            /// version string must not be null, because Split is called on it.
            /// </summary>
            public void SetVersion(string version, string subVersion)
            {
                var versionParts = version.Split(".".ToCharArray());
                if (versionParts != null && versionParts.Length > 0)
                {
                    var index = 0;
                    foreach (var number in versionParts)
                    {
                        var convert = 0;
                        if (int.TryParse(number, out convert))
                        {
                            versions[index] = convert;
                            index++;
                            if (index >= 3) break;                               
                        }
                    }
                }

                var sub = 0;
                // A subVersion that does not parse, such as an empty string, leaves BuildVersion
                // unchanged.
                if (int.TryParse(subVersion, out sub))
                {
                    BuildVersion = sub;
                }
            }
        }

        [Serializable]
        public class ExtraInfo
        {
            public string key;
            public string value;

            public ExtraInfo()
            {
            }
        }
    }
}
