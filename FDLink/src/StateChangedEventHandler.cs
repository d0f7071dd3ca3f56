/*
 * Declares a parameterless void handler for a state-change notification.
 */
namespace FDLink
{
    public delegate void StateChangedEventHandler();
}
