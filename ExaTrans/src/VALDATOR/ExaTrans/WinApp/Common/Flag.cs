namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// One study flag of the flags-for-study reply.
    /// </summary>
    public class Flag
    {
        public long id { get; set; }
        public string description { get; set; }
    }
}
