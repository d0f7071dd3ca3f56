namespace FDLink
{
    /// <summary>
    /// Callback taking a requested length and returning text through an out parameter.
    /// </summary>
    public delegate void GetTextDelegate(int length, out string text);
}
