namespace VALDATOR.ExaTrans.WinApp.Common
{
    /// <summary>
    /// One entry of the facilities list.
    /// </summary>
    public class Facilities
    {
        public long id { get; set; }
        public string facility_name { get; set; }
    }
}
