/*
 * Standard event-handler shape that pairs the sender object with a WizardReturnEventArgs argument.
 */
namespace ACE.ViewModels
{
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
}
