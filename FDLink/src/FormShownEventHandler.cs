namespace FDLink
{
    /// <summary>
    /// Handler receiving the identifier of a form that was shown.
    /// </summary>
    public delegate void FormShownEventHandler(FormIdentifier id);
}
