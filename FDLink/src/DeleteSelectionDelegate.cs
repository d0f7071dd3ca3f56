namespace FDLink
{
    /// <summary>
    /// Declares a parameterless void callback for deleting the current selection.
    /// </summary>
    public delegate void DeleteSelectionDelegate();
}
