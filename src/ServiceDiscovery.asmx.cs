/*
 * Answers a web request with the addresses of the other services, each tagged with a kind string.
 * GetServicesEndPoints reads one URL per kind from the AppsServerConfigWrapper singleton and drops
 * kinds with no URL. It then rewrites each remaining URL to match the current request, so the
 * client gets addresses relative to how it reached this server. The port and scheme are changed
 * only when the request came in on one of the configured ports, and "localhost" is always replaced
 * by the server name. The method reads HttpContext.Current, so it only works while an HTTP request
 * is being served.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.Services;
using Melnotro.NetConfiguration.Classes;

namespace Melnotro.DxpAppServer.ServiceDiscovery {
    /// <summary>
    /// SOAP web service class; its only exposed operation is GetServicesEndPoints below.
    /// </summary>
    [WebService(Namespace = "http://melnotro.com/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class ServiceDiscovery : WebService {
        /// <summary>
        /// One entry in the reply: a kind key from ServiceKind paired with the address the client
        /// should use for it.
        /// </summary>
        public class EndPointInfo {
            public EndPointInfo(string kind, string url) {
                this.ServiceKind = kind;
                this.ServiceUrl = url;
            }

            /// <summary>
            /// The parameterless form sets both properties to empty strings, not null.
            /// </summary>
            protected EndPointInfo()
                : this("", "")
                {}

            public string ServiceKind { get; set; }
            public string ServiceUrl { get; set; }
        }
        /// <summary>
        /// Kind keys that appear in ServiceKind fields of the reply, so clients match on these
        /// exact strings; changing a value changes what clients receive.
        /// </summary>
        public static class ServiceKind {

            public const string Ids = "IDS";
            public const string Vault = "VAULT";
            public const string DataAcqusition = "DATAACQUISITION";
            public const string PartCatalog = "PARTCATALOG";
            public const string Security = "SECURITY";
            public const string Search = "SEARCH";
            public const string Eds = "EDS";
            public const string AppRegistry = "APPREGISTRY";
            public const string TC2 = "TC2";
            public const string Projects = "PROJECTS";
            public const string Comments = "COMMENTS";
            public const string VCSService = "VCSSERVICE";
            public const string PushNotifications = "PUSH";
            public const string SimpleLockService = "SLS";
            public const string DataStorageService = "DSS";
            public const string NIS = "NIS";
            public const string MCADCS = "MCADCS";
            public const string TasksService = "TASKS";


            /// <summary>
            /// Kinds from here down are paired with user interface addresses rather than service
            /// addresses in GetServicesEndPoints.
            /// </summary>
            public const string UserManagement = "USERSUI";
            public const string TC2Console = "TC2UI";
            public const string ProjectsUI = "PROJECTSUI";

            public const string NISUI = "NISUI";
            public const string CatalogUI = "PARTCATALOGUI";
            public const string VaultExplorer = "VAULTUI";

            public const string LibraryService = "LIBRARY";
            public const string CloudVCSService = "CLOUDVCS";

            public const string CmPaymentService = "CMPAYMENT";
            public const string AdPaymentService = "ADPAYMENT";
        }

        #region web methods
        [WebMethod]
        public List<EndPointInfo> GetServicesEndPoints()
        {
            // urlList holds every candidate; resultList gets only those kept after filtering, in
            // the same order.
            List<EndPointInfo> urlList = new List<EndPointInfo>();
            List<EndPointInfo> resultList = new List<EndPointInfo>();

            // The order of these Add calls is the order of the reply, not the order of the
            // constants above; each call reads its URL fresh from the configuration singleton.
            urlList.Add(new EndPointInfo(ServiceKind.Ids,  AppsServerConfigWrapper.Instance.IndetityServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.Vault, AppsServerConfigWrapper.Instance.VaultServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.DataAcqusition, AppsServerConfigWrapper.Instance.DataAcqusitionServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.PartCatalog, AppsServerConfigWrapper.Instance.CatalogServerUrl));
            urlList.Add(new EndPointInfo(ServiceKind.Security, AppsServerConfigWrapper.Instance.SecurityServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.Search, AppsServerConfigWrapper.Instance.SearchServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.AppRegistry, AppsServerConfigWrapper.Instance.AppRegistryServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.TC2, AppsServerConfigWrapper.Instance.TC2ServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.Projects, AppsServerConfigWrapper.Instance.ProjectsServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.Comments, AppsServerConfigWrapper.Instance.CommentsServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.VCSService, AppsServerConfigWrapper.Instance.VCSManagementServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.PushNotifications, AppsServerConfigWrapper.Instance.PushServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.SimpleLockService, AppsServerConfigWrapper.Instance.SimpleLockServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.DataStorageService, AppsServerConfigWrapper.Instance.DataStorageServiceURL));
            urlList.Add(new EndPointInfo(ServiceKind.NIS, AppsServerConfigWrapper.Instance.NISServiceUrl));
            
            urlList.Add(new EndPointInfo(ServiceKind.MCADCS, AppsServerConfigWrapper.Instance.MCADCSServiceUrl));


            urlList.Add(new EndPointInfo(ServiceKind.UserManagement, AppsServerConfigWrapper.Instance.UserManagementUrl));
            urlList.Add(new EndPointInfo(ServiceKind.TC2Console, AppsServerConfigWrapper.Instance.TC2ConsoleUrl));
            urlList.Add(new EndPointInfo(ServiceKind.ProjectsUI, AppsServerConfigWrapper.Instance.ProjectsUIUrl));

            urlList.Add(new EndPointInfo(ServiceKind.NISUI, AppsServerConfigWrapper.Instance.NISConsoleUrl));
            urlList.Add(new EndPointInfo(ServiceKind.CatalogUI, AppsServerConfigWrapper.Instance.CatalogUIUrl));
            urlList.Add(new EndPointInfo(ServiceKind.VaultExplorer, AppsServerConfigWrapper.Instance.VaultExplorerUrl));

            urlList.Add(new EndPointInfo(ServiceKind.LibraryService, AppsServerConfigWrapper.Instance.LibraryServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.CloudVCSService, AppsServerConfigWrapper.Instance.CloudVCSServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.CmPaymentService, AppsServerConfigWrapper.Instance.PaymentsServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.Eds, AppsServerConfigWrapper.Instance.EdsServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.TasksService, AppsServerConfigWrapper.Instance.TasksServiceUrl));
            urlList.Add(new EndPointInfo(ServiceKind.AdPaymentService, AppsServerConfigWrapper.Instance.PaymentsAdServiceUrl));

            // Both lists are created per call, so changing these EndPointInfo objects below
            // affects no other request.
            foreach (EndPointInfo endPointInfo in urlList)
            {
                // Kinds whose configured URL is null or empty are left out of the reply entirely.
                if (!String.IsNullOrEmpty(endPointInfo.ServiceUrl))
                {
                    string serviceOuterUrl = endPointInfo.ServiceUrl;

                    // Parsed from the configured text, so the port and scheme checks below compare
                    // against the configured values. A relative or malformed URL makes the Uri
                    // constructor throw, which ends the whole call.
                    Uri serviceOuterUri = new Uri(serviceOuterUrl);
                    // The request port is turned into text and compared exactly with the
                    // configured text; for example, port 8080 matches "8080" but not " 8080".
                    bool isWellKnownPort = HttpContext.Current.Request.Url.Port.ToString().Equals(AppsServerConfigWrapper.Instance.Port);
                    bool isWellKnownHttpsPort = HttpContext.Current.Request.Url.Port.ToString().Equals(AppsServerConfigWrapper.Instance.HttpsPort);                    
                   
                    
                    //Changing port
                    if (!HttpContext.Current.Request.Url.Port.Equals(serviceOuterUri.Port))
                    {
                        if (isWellKnownPort||isWellKnownHttpsPort)
                        {
                            // Sets the port of the address alone, also where the configured URL
                            // names none; host and path are left as they are.
                            serviceOuterUrl = new UriBuilder(serviceOuterUrl) { Port = HttpContext.Current.Request.Url.Port }.Uri.AbsoluteUri;
                        }                       
                    }

                    //Changing scheme
                    if (!HttpContext.Current.Request.Url.Scheme.Equals(serviceOuterUri.Scheme))
                    {
                        // Runs after the port change and starts from the already rewritten URL, so
                        // the new port is kept when the scheme is switched, for example from http
                        // to https.
                        if (isWellKnownPort||isWellKnownHttpsPort)
                        {                            
                            // Sets the scheme of the address alone, not the same text in its path
                            // or query.
                            serviceOuterUrl = new UriBuilder(serviceOuterUrl) { Scheme = HttpContext.Current.Request.Url.Scheme }.Uri.AbsoluteUri;
                        }
                    }

                    //Changing host
                    serviceOuterUrl = serviceOuterUrl.Replace("localhost", HttpContext.Current.Request.ServerVariables["SERVER_NAME"]);

                    // Before this, the Replace step swapped every "localhost" in the text, with
                    // case kept as given, for the SERVER_NAME server variable, with no port
                    // condition. The EndPointInfo is changed in place and then kept.
                    endPointInfo.ServiceUrl = serviceOuterUrl;
                    resultList.Add(endPointInfo);
                }
            }
            // Empty when no kind has a configured URL.
            return resultList;
        }
        
        #endregion
    }
}
