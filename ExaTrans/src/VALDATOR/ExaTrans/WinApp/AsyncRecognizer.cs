namespace VALDATOR.ExaTrans.WinApp
{
    /// <summary>
    /// The recognizer ExaTx keeps in its _rec field; no code creates or calls one.
    /// </summary>
    internal sealed class AsyncRecognizer
    {
    }
}
