using System;
using System.Security.Cryptography;
using System.Web;

namespace com.bravavo {
public delegate void AppMeasurement_Media_Monitor(AppMeasurement s, AppMeasurement_Media_State media);
/// <summary>
/// Inside this namespace this hides System.EventHandler; both arguments are untyped.
/// </summary>
public delegate void EventHandler(object sender, object eventArgs);
}

namespace com.bravavo {
/// <summary>
/// State of a tracked media item; passed to an AppMeasurement_Media_Monitor.
/// </summary>
public class AppMeasurement_Media_State {
}

/// <summary>
/// Usage tracking: each track() sends one page-view beacon for the current pageName and props
/// to the tracking server, in the background. The object is reused between hits.
/// </summary>
public class AppMeasurement {
    public string account;
    public string visitorNamespace;
    public string trackingServer;
    public string trackingServerSecure;
    public string dc;
    public string pageName;
    public string prop1;
    public string prop2;
    public string prop3;
    public bool debugTracking;

    public void track() {
        string server = string.IsNullOrEmpty(trackingServerSecure) ? "http://" + trackingServer : "https://" + trackingServerSecure;
        string url = server + "/b/ss/" + HttpUtility.UrlEncode(account) + "/?ns=" + HttpUtility.UrlEncode(visitorNamespace)
            + "&dc=" + HttpUtility.UrlEncode(dc) + "&pageName=" + HttpUtility.UrlEncode(pageName)
            + "&prop1=" + HttpUtility.UrlEncode(prop1) + "&prop2=" + HttpUtility.UrlEncode(prop2) + "&prop3=" + HttpUtility.UrlEncode(prop3)
            + "&t=" + DateTime.UtcNow.Ticks;
        if (debugTracking) {
            System.Diagnostics.Debug.WriteLine("AppMeasurement: " + url);
        }
        System.Threading.ThreadPool.QueueUserWorkItem(delegate {
            try {
                using (System.Net.WebRequest.Create(url).GetResponse()) { }
            } catch (Exception) {
                // A lost hit is not reported to the caller.
            }
        });
    }
}
}
