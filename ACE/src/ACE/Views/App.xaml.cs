/*
 * Starts the WPF application: it sets up the environment and, only when that environment is
 * "staging", hooks the AppDomain and dispatcher unhandled-exception events so each crash is
 * appended to exception.txt between start and end markers. After base startup it pins the
 * localized string culture to the current UI culture, and on exit it reports the quit to the
 * application manager.
 */
using System;
using System.IO;
using System.Windows;
using ACE.Core;
using ACE.ViewModels;
using Adobe.Libraries.UI.Localization;

namespace ACE.Views
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Relative path, so the log is written in the process's current working directory.
        /// </summary>
        string exceptionFile = "exception.txt";

        string _appenvironment;

        protected override void OnStartup(StartupEventArgs e)
        {
            // Must run before Environment is read, because the staging check depends on it.
            AppEnvironment.ConfigureEnvironment();

            _appenvironment = AppEnvironment.Environment;

            if (_appenvironment.Equals("staging"))
            {
                AppDomain currentDomain = AppDomain.CurrentDomain;
                currentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                // The dispatcher handler never sets Handled, so the exception still goes on as
                // unhandled after it is written.
                Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Application_DispatcherException);
            }

            base.OnStartup(e);

            //Force the culture on startup; leaving this out was causing UI snap issues.

            Strings.Culture = System.Globalization.CultureInfo.GetCultureInfo(System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag);                        
            
        }

        private string GetTimestamp()
        {
            // Twelve digits to the minute on a 24-hour clock, so crashes within the same minute
            // share a timestamp.
            return DateTime.Now.ToString("yyyyMMddHHmm");
        }

        private void WriteToLogFile(string fileName, string data)
        {
            // AppendText creates the file if it is missing, and the using block closes it after
            // one line, so every call reopens the file.
            using (StreamWriter logFile = File.AppendText(fileName))
            {
                logFile.WriteLine(data);
            } 
        }

        void Application_DispatcherException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            WriteToLogFile(exceptionFile, "\n start : " + GetTimestamp() + " ;  \n ");
            WriteToLogFile(exceptionFile, e.Exception.Message);
            WriteToLogFile(exceptionFile, e.Exception.StackTrace);
            WriteToLogFile(exceptionFile, e.Exception.ToString());
            WriteToLogFile(exceptionFile, "\n end \n \n ");
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception currentException = (Exception)args.ExceptionObject;

            WriteToLogFile(exceptionFile, "\n start : " + GetTimestamp() + " ; \n ");
            WriteToLogFile(exceptionFile, currentException.Message);
            WriteToLogFile(exceptionFile, currentException.StackTrace);
            WriteToLogFile(exceptionFile, currentException.ToString());
            WriteToLogFile(exceptionFile, "\n end \n \n");

        }

        //Added to track playpanel quits
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            ACE.ViewModels.ApplicationManager.Instance.TrackQuit();
        }
    }
}
