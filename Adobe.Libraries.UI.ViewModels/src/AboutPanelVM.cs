/*
 * Shows the about panel's data: the running assembly's version, whether a downloaded update has
 * been applied and when, the release-notes link and the FBEnabled flag. Apart from the version,
 * these values are read live from the shared property service. PropertyUpdated re-raises the
 * service's change events so that bindings refresh. A command opens a link in the browser through
 * the utility service.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Reflection;

using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Framework;
using System.ComponentModel;

namespace Adobe.Libraries.UI.ViewModels
{
    public class AboutPanelVM : BaseViewModel
    {
        public DelegateCommand<string> _openBrowserCmd;
        
        private AppPropertyService _appPropertyService;

        public AboutPanelVM(AppUtilityServices appUtilityService, AppPropertyService appPropertyService)
        {
            _appPropertyService = appPropertyService;

            // The command's string argument is passed straight to OpenBrowser as the address to
            // open.
            _openBrowserCmd = new DelegateCommand<string>(o =>
            {
                appUtilityService.OpenBrowser(o, false);
            });


            // Without this subscription, the service-backed properties below would keep showing
            // whatever values they had when first bound.
            _appPropertyService.PropertyChanged += new PropertyChangedEventHandler(PropertyUpdated);
        }

        public ICommand OpenBrowserCmd
        {
            get { return _openBrowserCmd; }
        }

        /// <summary>
        /// Every property change from the service is passed on under the same name, and the
        /// update fields also under the names this class shows them as.
        /// </summary>
        private void PropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            Notify(e.PropertyName);
            if (e.PropertyName == "downloadedUpdateAppliedOn") { Notify("AppUpdateApplied"); Notify("AppUpdateAppliedOn"); }
            if (e.PropertyName == "downloadedReleaseNotesLink") Notify("ReleaseNotesLink");
        }

        public bool AppUpdateApplied
        {
            get
            {
                // An empty string from the service means no update has been applied. Any other
                // value, such as a date text, gives true.
                if (_appPropertyService.DownloadedUpdateAppliedOn == "")
                    return false;
                else
                    return true;
            }
        }

        public string AppUpdateAppliedOn
        {
            get { return _appPropertyService.DownloadedUpdateAppliedOn; }
        }

        public string ReleaseNotesLink
        {
            get { return _appPropertyService.DownloadedReleaseNotesLink; }
        }

        public string AppVersion
        {
            // This is the version of the assembly that contains this class, formatted in dotted
            // parts such as 1.2.0.0.
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public bool FBEnabled
        {
            get { return _appPropertyService.FBEnabled; }
        }
    }
}
