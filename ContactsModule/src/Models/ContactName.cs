using TortaliaSoftware.NetDataAccessLayer.Attributes;

namespace TortaliaSoftware.ContactsModule.Models
{
    /// <summary>
    /// Minimal data Object for display purposes
    /// </summary>
    [IgnoreClass]
    public class ContactName
    {
        public int ContactId { get; set; }
        public string Name { get; set; }

        public ContactName()
        {
        }
    }
}
