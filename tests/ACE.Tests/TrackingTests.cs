/*
 * Points AppMeasurement at a local server, sets the account, page name and three props, and checks
 * that track sends one GET beacon whose path names the account and whose query carries the page
 * and props in order.
 */
using com.bravavo;
using Xunit;

namespace ACE.Tests
{
    public class TrackingTests
    {
        [Fact]
        public void TrackSendsOneBeaconWithTheAccountPageAndProps()
        {
            using (var server = new LocalServer())
            {
                var s = new AppMeasurement();
                s.account = "YOUR_PRODUCTION_REPORT_SUITE";
                s.visitorNamespace = "vendorcorp";
                // Drops the first seven characters of the base address, the scheme prefix, plus
                // any trailing slash, leaving host and port.
                s.trackingServer = server.BaseAddress.Substring(7).TrimEnd('/');
                s.trackingServerSecure = "";
                s.dc = "d1";
                s.debugTracking = true;
                s.pageName = "playpanel_win_appQuit";
                // The space here must arrive form-encoded as "+", as the props assertion expects.
                s.prop1 = "playpanel_win_appQuit_a b";
                s.prop2 = "logged-in";
                s.prop3 = "AdobeID";
                s.track();
                string request = server.WaitFor();
                Assert.StartsWith("GET /b/ss/YOUR_PRODUCTION_REPORT_SUITE/?", request);
                Assert.Contains("pageName=playpanel_win_appQuit&", request);
                Assert.Contains("prop1=playpanel_win_appQuit_a+b&prop2=logged-in&prop3=AdobeID", request);
            }
        }
    }
}
