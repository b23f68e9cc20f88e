using System;

namespace Adobe.Libraries.Models.Services.Impl
{
    /// <summary>
    /// The event arguments that will be sent to the client when data is available.
    /// The data items can be retrieved when that event is raised.
    /// The returned datatype is of type T, which is genericized for various 
    /// scenarios.
    /// </summary>
    public class MessageAvailableEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Holds the payload. For MessageBarService it is a single ErrorItem, not a list.
        /// </summary>
        public T DataItems { get; set; }
        /// <summary>
        /// Every MessageBarService path sets this to true except SetPanelError.
        /// </summary>
        public bool NoPanelError { get; set; }
		
		//Deprecated	-	use SetBannerNotificationMessage with showImmediate=true
		//					instead for system tray notifications
		public bool ShowImmediate { get; set; }
        /// <summary>
        /// showImmediate defaults to false, so only callers that ask for it get the immediate path.
        /// </summary>
        public MessageAvailableEventArgs(bool noPanelErrorFlag, bool showImmediate=false)
        {
            NoPanelError = noPanelErrorFlag;
            ShowImmediate = showImmediate;
        }
    }
}
