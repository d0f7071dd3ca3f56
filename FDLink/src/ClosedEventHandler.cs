namespace FDLink
{
    /// <summary>
    /// Declares a parameterless void handler for a closed notification.
    /// </summary>
    public delegate void ClosedEventHandler();
}
