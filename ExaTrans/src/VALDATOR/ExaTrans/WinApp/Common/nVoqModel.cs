namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// One nVoq substitution: the recognised text (original) and what is written instead
    /// (replacement). The id is set by nVoq and is what an update or delete names.
    /// </summary>
    public class nVoqModel
    {
        public string original { get; set; }
        public string replacement { get; set; }
        public string id { get; set; }
    }
}
