using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace Melnotro.DxpAppServer.ServiceDiscovery.Tests {
    /// <summary>
    /// Calls the service that tests/run started (host/start) as a SOAP client does. The expected
    /// addresses follow src/Web.config.
    /// </summary>
    public class ServiceDiscoveryTests {
        private static readonly XNamespace Ns = "http://melnotro.com/";

        static ServiceDiscoveryTests() {
            // The https listener has a self-signed certificate.
            ServicePointManager.ServerCertificateValidationCallback = delegate { return true; };
        }

        private static Dictionary<string, string> GetServicesEndPoints(string server) {
            using (WebClient client = new WebClient()) {
                client.Headers["Content-Type"] = "text/xml; charset=utf-8";
                client.Headers["SOAPAction"] = "\"http://melnotro.com/GetServicesEndPoints\"";
                string response = client.UploadString(server + "/ServiceDiscovery.asmx",
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">"
                    + "<soap:Body><GetServicesEndPoints xmlns=\"http://melnotro.com/\" /></soap:Body></soap:Envelope>");
                return XDocument.Parse(response).Descendants(Ns + "EndPointInfo").ToDictionary(
                    e => (string)e.Element(Ns + "ServiceKind"), e => (string)e.Element(Ns + "ServiceUrl"));
            }
        }

        [Fact]
        public void ListsEachConfiguredEndPointUnderItsKindWithTheCallersHost() {
            Dictionary<string, string> endPoints = GetServicesEndPoints("http://127.0.0.1:8080");

            // 28 configured services; ADPAYMENT has an empty URL and is left out.
            Assert.Equal(27, endPoints.Count);
            Assert.False(endPoints.ContainsKey("ADPAYMENT"));
            // Each localhost URL is http://localhost:8080/<kind in lower case>/.
            foreach (KeyValuePair<string, string> endPoint in endPoints.Where(e => e.Key != "DSS")) {
                Assert.Equal("http://127.0.0.1:8080/" + endPoint.Key.ToLowerInvariant() + "/", endPoint.Value);
            }
        }

        [Theory]
        // Over https on HttpsPort, scheme and port follow the request.
        [InlineData("https://127.0.0.1:8443", "IDS", "https://127.0.0.1:8443/ids/")]
        // On Port, a service on another host with no port in its URL gets the request's port and keeps its host.
        [InlineData("http://127.0.0.1:8080", "DSS", "http://storage.example.net:8080/dss/")]
        // On a port that is neither, port and scheme stay as configured; localhost is still turned.
        [InlineData("http://127.0.0.1:8081", "IDS", "http://127.0.0.1:8080/ids/")]
        public void AdaptsPortAndSchemeOnlyForCallersOnTheConfiguredPorts(string server, string kind, string expectedUrl) {
            Assert.Equal(expectedUrl, GetServicesEndPoints(server)[kind]);
        }
    }
}
