/*
 * Holds one history entry of a contact. It supplies the fixed set of contact types, a constructor
 * that fills defaults for a new entry, a copy constructor, and a note check used by the history
 * editor.
 */
using System;
using System.Collections.Generic;
using TortaliaSoftware.NetDataAccessLayer.Attributes;

namespace TortaliaSoftware.ContactsModule.Models
{

    public class ContactHistory
    {
        [ParentObject("ContactId")]
        public Contact Contact { get; set; }
        public int ContactHistoryId { get; set; }
        public DateTime UpdateDate { get; set; }
        public string ContactType { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Shared by all instances. Index 0, "Email", is the default for new entries.
        /// </summary>
        private static string[] _contactTypes = new[] { "Email", "Phone" };

        public ContactHistory()
        {
        }

        public ContactHistory(Contact contact)
        {
            // Uses local time.
            UpdateDate = DateTime.Now;
            ContactType = _contactTypes[0];
            // A new entry keeps ContactHistoryId 0, which MockRepository treats as unsaved and
            // numbers on save.
            Contact = contact;

        }

        public ContactHistory(ContactHistory other)
        {
            // The copy points at the same Contact object and does not clone it.
            Contact = other.Contact;
            ContactHistoryId = other.ContactHistoryId;
            UpdateDate = other.UpdateDate;
            ContactType = other.ContactType;
            Note = other.Note;
        }

        public static IEnumerable<string> ContactTypes { get { return _contactTypes; } }

        /// <summary>
        /// An empty or null note fails. Item2 carries the message only on failure.
        /// </summary>
        public Tuple<bool/*isValid*/, string/*errorMessage*/> ValidateNote()
        {
            if (String.IsNullOrEmpty(Note))
            {
                return new Tuple<bool, string>(false, "Note is required");
            }

            // no validation errors
            return new Tuple<bool, string>(true, null);
        }
    }
}
