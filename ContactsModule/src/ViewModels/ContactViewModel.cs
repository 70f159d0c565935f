/*
 * Wraps one ContactName as a row of the contacts list, exposing its id for selection and
 * reselection and its name for display, both read from the wrapped object on each access.
 */
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    public sealed class ContactViewModel
    {
        private readonly ContactName _contactName;

        public ContactViewModel(ContactName contactName)
        {
            _contactName = contactName;
        }

        public long ContactId
        {
            get
            {
                return _contactName.ContactId;
            }
        }

        public string ContactName
        {
            get
            { 
                return _contactName.Name;
            }
        }
    }
}
