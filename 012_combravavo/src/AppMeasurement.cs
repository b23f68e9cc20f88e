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
