using System;
using System.Windows;
using Adobe.Libraries.UI.ViewModels;
using Adobe.Libraries.UI.Shared;

namespace Adobe.Libraries.UI.Views
{
    public partial class App : Application
    {
        /// <summary>
        /// Views reach the view-model tree through this static. SingleInstanceApp.Main creates the App
        /// with null and sets it after the setup, once the ViewModelBuilder exists.
        /// </summary>
        public static ViewModelBuilder Instance;

        public App(ViewModelBuilder _instance)
        {
            Instance = _instance;
        }

        protected override void OnStartup(StartupEventArgs e)
        {       
            base.OnStartup(e);

        }

        /// <summary>
        /// Sends an "appQuit" usage event with an empty second input on every normal exit.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            CommandInfo<Object, Object> input = new CommandInfo<Object, Object>();
            input.Input1 = "appQuit";
            input.Input2 = "";
            Instance.AppTrackCmd.Execute(input);          
         }
    }
}
