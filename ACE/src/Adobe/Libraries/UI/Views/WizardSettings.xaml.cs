/*
 * Code-behind for the last page of its step chain. It shows progress and has no Next button, only
 * Finish and Cancel, and each of these returns a WizardResult to the page that navigated here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardSettings.xaml
    /// </summary>
    public partial class WizardSettings : WizardResultPageFunction
    {

        public WizardSettings()
        {
            this.InitializeComponent();
        }

        public WizardSettings(int currentStep, int numSteps)
        {
            this.InitializeComponent();
            _currentStep = currentStep;
            _numSteps = numSteps;
            CreateProgressRow(this.aStackPanelProgress);

        }

        private void finishButton_Click(object sender, RoutedEventArgs e)
        {
            // Finished goes back through this page's Return event to the handler the previous page
            // attached.
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Finished));
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }


    }
}
