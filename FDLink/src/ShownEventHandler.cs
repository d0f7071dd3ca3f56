/*
 * Declares a parameterless void handler for a shown notification.
 */
namespace FDLink
{
    public delegate void ShownEventHandler();
}
