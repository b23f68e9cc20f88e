/*
 * Wizard step page that draws its progress dots and either moves forward to WizardCreditsBadges or
 * ends the wizard with a Canceled result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardDiscoverGames.xaml
    /// </summary>
    public partial class WizardDiscoverGames : WizardResultPageFunction
    {
        public WizardDiscoverGames()
        {
            InitializeComponent();
        }

        public WizardDiscoverGames(int currentStep, int numSteps)
        {
            InitializeComponent();

            _currentStep = currentStep;
            _numSteps = numSteps;
            // Runs after both step fields are assigned, because the dot count and the highlighted
            // dot come from them.
            CreateProgressRow(aStackPanelProgress);
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            // For example, from step 3 of 6 this creates WizardCreditsBadges as step 4 of 6.
            WizardCreditsBadges aPage = new WizardCreditsBadges(_currentStep + 1, _numSteps);
            aPage.Return += new System.Windows.Navigation.ReturnEventHandler<WizardResult>(Wizard_ReturnBack);
            NavigationService.Navigate(aPage);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // The Canceled result goes to the handler subscribed to this page's Return, which
            // passes it on up the chain.
            OnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }
    }
}
