namespace FDLink
{
    /// <summary>
    /// Callback taking a word count and returning context text through an out parameter.
    /// </summary>
    public delegate void GetContextDelegate(int wordCount, out string context);
}
