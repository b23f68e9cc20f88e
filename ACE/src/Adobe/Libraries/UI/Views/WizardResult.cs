namespace Adobe.Libraries.UI.Views
{
    /// <summary>
    /// Result of the wizard
    /// </summary>
    public enum WizardResult
    {
        /// <summary>
        /// Finished is 0, so a default WizardResult reads as Finished.
        /// </summary>
        Finished = 0,
        Canceled = 1
    }

    /// <summary>
    /// Event handler which pass wizard result
    /// </summary>
    public delegate void WizardReturnEventHandler(object sender, WizardReturnEventArgs e);
}
