/*
 * Wraps one ContactHistory as a row of the history list. Every property reads through to the
 * wrapped entry on each access, and the entry itself stays reachable, which delete and edit rely
 * on.
 */
using System;
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.ViewModels
{
    public sealed class ContactHistoryViewModel
    {
        private readonly ContactHistory _history;

        public ContactHistoryViewModel(ContactHistory history)
        {
            _history = history;
        }

        /// <summary>
        /// Returns the wrapped entry itself, so the list view model can remove it or build an edit
        /// entry from it.
        /// </summary>
        public ContactHistory History
        {
            get
            {
                return _history;
            }
        }

        public long ContactHistoryId
        {
            get
            {
                return _history.ContactHistoryId;
            }
        }

        public DateTime UpdateDate
        {
            get
            {
                return _history.UpdateDate;
            }
        }

        public string ContactType
        {
            get
            {
                return _history.ContactType;
            }
        }

        public string Note
        {
            get
            {
                return _history.Note;
            }
        }        
    }
}
