/*
 * Code-behind for one wizard page that shows its progress. It either advances to the
 * WizardDiscoverGames page or ends the wizard as canceled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardPlayed.xaml
    /// </summary>
    public partial class WizardPlayed : WizardResultPageFunction
    {
        public WizardPlayed()
        {
            InitializeComponent();
        }
        public WizardPlayed(int currentStep, int numSteps)
        {
            this.InitializeComponent();
            _currentStep = currentStep;
            _numSteps = numSteps;
            // Called only after both step fields are set; the parameterless constructor never
            // builds a row.
            CreateProgressRow(this.aStackPanelProgress);

        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // The step rises by one while the total is kept, so step 2 of 5 creates this page as
            // step 3 of 5.
            WizardDiscoverGames aWizardDiscoverGames = new WizardDiscoverGames(_currentStep + 1, _numSteps);
            aWizardDiscoverGames.Return += new ReturnEventHandler<WizardResult>(Wizard_ReturnBack);
            this.NavigationService.Navigate(aWizardDiscoverGames);
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }

    }
}
