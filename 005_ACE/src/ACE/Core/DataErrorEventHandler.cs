namespace ACE.Core
{
    /// <summary>
    /// Raised with the error details when a data request fails.
    /// </summary>
    public delegate void DataErrorEventHandler(DataErrorEventArgs e);
}
