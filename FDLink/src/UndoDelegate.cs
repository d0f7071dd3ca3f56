/*
 * Declares a parameterless void callback for an undo action.
 */
namespace FDLink
{
    public delegate void UndoDelegate();
}
