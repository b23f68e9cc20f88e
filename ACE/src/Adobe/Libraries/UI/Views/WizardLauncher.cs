/*
 * Starts a six-step wizard and reports how it ended. WizardLauncher navigates to WizardWelcome as
 * step 1 of 6 and listens to its Return. Each later page forwards its child's result through
 * Wizard_ReturnBack, so the final result reaches wizardPage_Return. That method raises
 * WizardReturn with the result and no data, then ends the launcher itself. WizardReturnEventArgs
 * is the read-only payload of that event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Adobe.Libraries.UI.Views
{
    public class WizardLauncher : System.Windows.Navigation.PageFunction<WizardResult>
    {
        #region Event implementation

        /// <summary>
        /// Backing delegate for WizardReturn; the explicit add and remove accessors combine
        /// handlers into it and remove them from it directly.
        /// </summary>
        private WizardReturnEventHandler _WizardReturn;
        public event WizardReturnEventHandler WizardReturn
        {
            add { _WizardReturn = (WizardReturnEventHandler)Delegate.Combine(_WizardReturn, value); }
            remove { _WizardReturn = (WizardReturnEventHandler)Delegate.Remove(_WizardReturn, value); }
        }

        #endregion

        protected override void Start()
        {
            base.Start();

            KeepAlive = true;       // keep this function alive across navigation

            // The step number 1 and the total 6 set here are what every later page and its
            // progress row are built from.
            WizardWelcome aWizardPage = new WizardWelcome(1, 6);
            aWizardPage.Return += new System.Windows.Navigation.ReturnEventHandler<WizardResult>(wizardPage_Return);
            NavigationService.Navigate(aWizardPage);
        }

        public void wizardPage_Return(object sender, System.Windows.Navigation.ReturnEventArgs<WizardResult> e)
        {
            if (_WizardReturn != null)
            {
                _WizardReturn(this, new WizardReturnEventArgs(e.Result, null));
            }

            // Called only after listeners have been notified, so subscribers see the result before
            // the launcher completes.
            OnReturn(null);
        }
    }

    public class WizardReturnEventArgs
    {
        #region Fields (2) 

        private object data;

        private WizardResult result;

        #endregion Fields 

        #region Constructors (1) 

        public WizardReturnEventArgs(WizardResult result, object data)
        {
            this.result = result;
            this.data = data;
        }

        #endregion Constructors 

        #region Properties (2) 

        public object Data
        {
            get { return data; }
        }

        public WizardResult Result
        {
            get { return result; }
        }

        #endregion Properties 
    }
}
