namespace FDLink
{
    /// <summary>
    /// Handler receiving the identifier of a form that has closed.
    /// </summary>
    public delegate void FormClosedEventHandler(FormIdentifier id);
}
