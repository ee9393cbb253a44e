/*
 * Holds four settable values: a key string, a revision number, an enabled flag and a user limit;
 * there is no logic.
 */
namespace IxriNo.DataWarehouse.Models
{
    public class Meta
    {
        public string MasterKey { get; set; }
        public int Revision { get; set; }
        public bool IsEnabled { get; set; }
        public int MaxAllowedUsers { get; set; }
    }
}
