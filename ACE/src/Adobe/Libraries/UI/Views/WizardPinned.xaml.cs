/*
 * Code-behind for one wizard page that shows its place in the step sequence. It either hands off
 * to the WizardSettings page or ends the wizard as canceled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Interaction logic for WizardPinned.xaml
    /// </summary>
    public partial class WizardPinned : WizardResultPageFunction
    {

        public WizardPinned()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor sets the step fields and builds the progress row; the
        /// parameterless one does neither.
        /// </summary>
        public WizardPinned(int currentStep, int numSteps)
        {
            this.InitializeComponent();
            _currentStep = currentStep;
            _numSteps = numSteps;
            CreateProgressRow(this.aStackPanelProgress);

        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
           WizardSettings aWizardWelcome = new WizardSettings(_currentStep + 1, _numSteps);
           // Subscribed before navigating, so whatever the next page returns reaches
           // Wizard_ReturnBack on this page.
           aWizardWelcome.Return += new ReturnEventHandler<WizardResult>(Wizard_ReturnBack);
           this.NavigationService.Navigate(aWizardWelcome);
        }


        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }
    }
}
