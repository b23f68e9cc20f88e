/*
 * Two outcomes a wizard can report: Finished is 0 and Canceled is 1.
 */
namespace ACE.ViewModels
{
    public enum WizardResult
    {
        Finished,
        Canceled
    }
}
