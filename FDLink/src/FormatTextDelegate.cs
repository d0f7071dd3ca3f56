namespace FDLink
{
    /// <summary>
    /// Callback receiving one or more combined bold, italic or underline flags.
    /// </summary>
    public delegate void FormatTextDelegate(TextFormat format);
}
