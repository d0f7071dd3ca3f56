/*
 * Callback receiving a selection start and length to apply.
 */
namespace FDLink
{
    public delegate void SetSelectionDelegate(int selectionStart, int selectionLength);
}
