namespace FDLink
{
    /// <summary>
    /// Declares a parameterless void handler for an exiting notification.
    /// </summary>
    public delegate void ExitingEventHandler();
}
