namespace ACE.Core
{
    /// <summary>
    /// Raised when data of type T becomes available.
    /// </summary>
    public delegate void DataAvailableEventHandler<T>(DataAvailableEventArgs<T> e);
}
