/*
 * Holds one referring physician as a numeric id and full name.
 */
namespace VALDATOR.ExaTrans.WinApp
{
    public class RefPhy
    {
        public int id { get; set; }
        public string full_name { get; set; }
    }
}
