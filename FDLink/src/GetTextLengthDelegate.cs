namespace FDLink
{
    /// <summary>
    /// Callback returning a text length through a single out parameter.
    /// </summary>
    public delegate void GetTextLengthDelegate(out int length);
}
