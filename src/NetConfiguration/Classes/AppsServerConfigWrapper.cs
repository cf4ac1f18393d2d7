/*
 * Exposes the server's ports and service addresses through one shared instance that keeps no
 * state. Every property delegates to Setting, which reads AppSettings again on each call, and
 * callers get raw strings to parse themselves.
 */
using System.Configuration;
using System.Runtime.CompilerServices;

namespace Melnotro.NetConfiguration.Classes {
    /// <summary>
    /// The application server's settings: each property returns the appSettings value of
    /// Web.config whose key is the property's name, read when it is asked.
    /// </summary>
    public class AppsServerConfigWrapper {
        /// <summary>
        /// Instance is the shared access point; the implicit public constructor still lets other
        /// instances be created, and they read the same settings.
        /// </summary>
        public static readonly AppsServerConfigWrapper Instance = new AppsServerConfigWrapper();

        /// <summary>
        /// CallerMemberName fills key with the calling property's name, so Port reads the key
        /// "Port"; a key absent from appSettings gives null.
        /// </summary>
        private static string Setting([CallerMemberName] string key = null) {
            return ConfigurationManager.AppSettings[key];
        }

        public string Port => Setting();
        public string HttpsPort => Setting();

        /// <summary>
        /// The key is the property name exactly as spelled, so renaming any property here, even to
        /// correct its spelling, makes it read a different Web.config key.
        /// </summary>
        public string IndetityServiceUrl => Setting();
        public string VaultServiceUrl => Setting();
        public string DataAcqusitionServiceUrl => Setting();
        public string CatalogServerUrl => Setting();
        public string SecurityServiceUrl => Setting();
        public string SearchServiceUrl => Setting();
        public string AppRegistryServiceUrl => Setting();
        public string TC2ServiceUrl => Setting();
        public string ProjectsServiceUrl => Setting();
        public string CommentsServiceUrl => Setting();
        public string VCSManagementServiceUrl => Setting();
        public string PushServiceUrl => Setting();
        public string SimpleLockServiceUrl => Setting();
        public string DataStorageServiceURL => Setting();
        public string NISServiceUrl => Setting();
        public string MCADCSServiceUrl => Setting();

        public string UserManagementUrl => Setting();
        public string TC2ConsoleUrl => Setting();
        public string ProjectsUIUrl => Setting();
        public string NISConsoleUrl => Setting();
        public string CatalogUIUrl => Setting();
        public string VaultExplorerUrl => Setting();

        public string LibraryServiceUrl => Setting();
        public string CloudVCSServiceUrl => Setting();
        public string PaymentsServiceUrl => Setting();
        public string EdsServiceUrl => Setting();
        public string TasksServiceUrl => Setting();
        public string PaymentsAdServiceUrl => Setting();
    }
}
