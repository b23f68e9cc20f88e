/*
 * Builds the settings page from four panel view models that share the same services. Each panel is
 * registered in the caller's view-model map under its class name so other code can look it up by
 * that key. The page also exposes the environment name from the property service and a command
 * that asks the user service for stats.
 */
using System;
using System.Collections.Generic;

using Adobe.Libraries.Models.Services.Impl;
using Adobe.Libraries.UI.Framework;

namespace Adobe.Libraries.UI.ViewModels
{
    public class SettingsPageVM
    {
        public AboutPanelVM AboutPanel { get; private set; }
        public PreferencePanelVM PreferencePanel { get; private set; }
        public AccountPanelVM AccountPanel { get; private set; }
        public FeedbackPanelVM FeedbackPanel { get; private set; }
        
        private AppPropertyService _appPropertyService;
        public DelegateCommand LoadStatsCmd;
        
        public SettingsPageVM(UserService userService, AppUtilityServices appUtilityService, AppPropertyService appPropertyService, Dictionary<string, object> viewModelMap)
        {
            _appPropertyService = appPropertyService;
            AboutPanel = new AboutPanelVM(appUtilityService, appPropertyService);
            PreferencePanel = new PreferencePanelVM(userService, appPropertyService);
            AccountPanel = new AccountPanelVM(userService, appPropertyService);
            FeedbackPanel = new FeedbackPanelVM(appUtilityService, appPropertyService);

            // Dictionary.Add throws when a key is already present, so one map can hold these
            // panels from only one SettingsPageVM.
            viewModelMap.Add("AboutPanelVM", AboutPanel);
            viewModelMap.Add("PreferencePanelVM", PreferencePanel);
            viewModelMap.Add("AccountPanelVM", AccountPanel);
            viewModelMap.Add("FeedbackPanelVM", FeedbackPanel);

            LoadStatsCmd = new DelegateCommand(() =>
            {
                userService.GetStats();
            });            
        }

        public string Environment
        {
            get { return _appPropertyService.ApplicationEnvironment; }
        }
    }
}
