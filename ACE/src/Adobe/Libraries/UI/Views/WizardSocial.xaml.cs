/*
 * Code-behind for one wizard page that shows its progress. It either moves to the WizardPinned
 * page, which in turn leads to WizardSettings, or ends the wizard as canceled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardSocial.xaml
    /// </summary>
    public partial class WizardSocial : WizardResultPageFunction
    {

        public WizardSocial()
        {
            InitializeComponent();
        }

        public WizardSocial(int currentStep, int numSteps)
        {
            this.InitializeComponent();
            _currentStep = currentStep;
            _numSteps = numSteps;
            // Runs after the step fields are set; the parameterless constructor sets neither and
            // builds no row.
            CreateProgressRow(this.aStackPanelProgress);

        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            WizardPinned aWizardPinned = new WizardPinned(_currentStep + 1, _numSteps);
            aWizardPinned.Return += new ReturnEventHandler<WizardResult>(Wizard_ReturnBack);
            this.NavigationService.Navigate(aWizardPinned);
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Canceled is raised as this page's return result, ending the wizard from this step.
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }
    }
}
