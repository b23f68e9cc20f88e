/*
 * Code-behind for a wizard page that shows its progress. It either moves to the WizardPlayed page,
 * which leads on to WizardDiscoverGames, or ends the wizard as canceled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardWelcome.xaml
    /// </summary>
    public partial class WizardWelcome : WizardResultPageFunction
    {

        public WizardWelcome()
        {
            InitializeComponent();
        }

        public WizardWelcome(int currentStep, int numSteps)
        {
            this.InitializeComponent();
            _currentStep = currentStep;
            _numSteps = numSteps;
            CreateProgressRow(this.aStackPanelProgress);

        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            WizardPlayed aWizardPlayed = new WizardPlayed(_currentStep + 1, _numSteps);
            // The handler is attached before Navigate, so the result the next page returns comes
            // back to Wizard_ReturnBack here.
            aWizardPlayed.Return += new ReturnEventHandler<WizardResult>(Wizard_ReturnBack);
            this.NavigationService.Navigate(aWizardPlayed);
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Reports Canceled to whatever subscribed to this page's Return event.
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }
    }
}
