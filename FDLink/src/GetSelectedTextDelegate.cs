namespace FDLink
{
    /// <summary>
    /// Callback returning the selected text through an out parameter.
    /// </summary>
    public delegate void GetSelectedTextDelegate(out string selectedText);
}
