/*
 * Wizard step page that draws its progress dots and either moves forward to WizardPinned or ends
 * the wizard with a Canceled result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardCreditsBadges.xaml
    /// </summary>
    public partial class WizardCreditsBadges : WizardResultPageFunction
    {
        public WizardCreditsBadges()
        {
            InitializeComponent();
        }

        public WizardCreditsBadges(int currentStep, int numSteps)
        {
            InitializeComponent();

            // The step fields must be set before CreateProgressRow, which reads them to decide how
            // many dots to draw and which one to highlight.
            _currentStep = currentStep;
            _numSteps = numSteps;
            CreateProgressRow(aStackPanelProgress);
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            WizardPinned aPage = new WizardPinned(_currentStep + 1, _numSteps);
            // The next page's Return is routed to Wizard_ReturnBack, so its result passes back
            // through this page to whoever subscribed to this page.
            aPage.Return += new System.Windows.Navigation.ReturnEventHandler<WizardResult>(Wizard_ReturnBack);
            NavigationService.Navigate(aPage);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new System.Windows.Navigation.ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }
    }
}
