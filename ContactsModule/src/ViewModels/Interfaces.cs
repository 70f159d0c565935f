/*
 * Declares the contracts between the contacts view models: event argument types carrying a
 * selected contact id or a changed contact, and interfaces through which editors reload the
 * contact list or save a history entry.
 */
using System;
using TortaliaSoftware.ContactsModule.Events;
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    public class ContactSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Nullable, so the event can be raised without an id.
        /// </summary>
        private readonly long? _contactId;
        public ContactSelectedEventArgs(long? contactId)
        {
            _contactId = contactId;
        }

        public long? ContactId
        {
            get { return _contactId; }
        }
    }

    public interface IContactsViewModel
    {
        /// <summary>
        /// Carries the chosen contact's id, or null.
        /// </summary>
        event EventHandler<ContactSelectedEventArgs> ContactSelected;
        event EventHandler EditContactDetailsRequested;

        /// <summary>
        /// Loads contacts list and selects the new contact.
        /// </summary>
        void ReloadContactsList(long selectedContactId);
    }

    public class ContactChangedEventArgs : EventArgs
    {
        private readonly Contact _contact;
        /// <summary>
        /// Stores the reference as given, without copying.
        /// </summary>
        public ContactChangedEventArgs(Contact contact)
        {
            _contact = contact;
        }

        public Contact Contact
        {
            get { return _contact; }
        }
    }

    public interface IContactDetailsViewModel
    {
        event EventHandler<ContactChangedEventArgs> ContactChanged;
    }

    public interface IContactHistoryListViewModel
    {
        /// <summary>
        /// EditContactHistoryViewModel calls this from its save command with the entry it edited.
        /// </summary>
        void SaveContactHistory(ContactHistory contactHistory);
    }
}
