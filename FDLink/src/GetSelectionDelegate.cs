namespace FDLink
{
    /// <summary>
    /// Callback returning the selection start and length through two out parameters.
    /// </summary>
    public delegate void GetSelectionDelegate(out int selectionStart, out int selectionLength);
}
