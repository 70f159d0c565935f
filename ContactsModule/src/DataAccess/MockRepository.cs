/*
 * Keeps contacts in an in-memory list seeded with two sample records, one with a history entry.
 * Ids are assigned by scanning the list for the current maximum. Saving inserts when ContactId is
 * 0 and otherwise replaces the stored object. New history entries get numbers that are unique
 * across all contacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.DataAccess
{
    /// <summary>
    /// Mock repository for testing applications/modules
    /// </summary>
    public class MockRepository : IRepository
    {
        /// <summary>
        /// This list is the only store. Every method works on it, and nothing persists after the
        /// instance is gone.
        /// </summary>
        private List<Contact> _contactList;

        public MockRepository()
        {
            CreateDatabaseIfItDoesntExist();
        }

        public void CreateDatabaseIfItDoesntExist()
        {
            // The null check lets repeated calls leave the seeded data and any later changes
            // untouched.
            if (_contactList == null)
            {
                _contactList = new List<Contact>();

                _contactList.Add(new Contact(){ContactId = 1, Name = "John Smith", Address="123 Main Street",Email ="john.smith@mail.example", Phone= "(555) 010-0001"});
                _contactList[0].History.Add(new ContactHistory(){ContactHistoryId = 1, ContactType = "Phone", Note="Called John at home"});

                _contactList.Add(new Contact() { ContactId = 2, Name = "Jane Doe", Address = "467 Maple Avenue", Email = "jdoe@mail.example", Phone = "(555) 010-0002" });
            }
        }

        public void DeleteHistory(ContactHistory history)
        {
            foreach (var contact in _contactList)
            {
                // Matches by ContactHistoryId only, not by reference, and stops after the first
                // contact that holds a match.
                var historyItem = contact.History.Find(x => x.ContactHistoryId == history.ContactHistoryId);

                if (historyItem!=null)
                {
                    contact.History.Remove(historyItem);
                    break;
                }
            }
        }

        public void DeleteContact(long primaryKey)
        {
            // Iterates over a ToList copy so removing from _contactList does not invalidate the
            // running enumerator. Every contact with a matching id is removed.
            foreach (var contact in _contactList.ToList())
            {
                if (contact.ContactId==primaryKey)
                {
                    _contactList.Remove(contact);
                }
            }
        }

        public void SaveContact(Contact contact)
        {
           // Inserting?
            if (contact.ContactId == 0)
            {
                // The id is computed before the add. With ids 1 and 2 stored, the new contact gets
                // 3.
                contact.ContactId = GetNextContactId();
                _contactList.Add(contact);
            }
                // Updating
            else
            {
                int indexOf = _contactList.FindIndex(x => x.ContactId == contact.ContactId);
                
                // Shouldn't happen but let's be safe
                if (indexOf != -1)
                {
                    _contactList[indexOf] = contact;
                }
            }

            // Runs for both insert and update. Each assignment raises the maximum that the next
            // call sees: with the highest existing id 1, two new entries get 2 and then 3.
            foreach (ContactHistory history in contact.History)
            {
                if (history.ContactHistoryId == 0)
                {
                    history.ContactHistoryId = GetNextContactHistoryId();
                }
            }
            
        }

        public Contact LoadContact(long primaryKey)
        {
            // Returns null when no contact has that id.
            return _contactList.FirstOrDefault(o => o.ContactId == primaryKey); 
        }

        public List<ContactName> LoadContactNames()
        {
            // Names keep list order and are not sorted.
            var names = _contactList.Select(contact => new ContactName() {ContactId = contact.ContactId, Name = contact.Name});

            return names.ToList();
        }

        private int GetNextContactId()
        {
            // An empty list yields 1; otherwise max plus one. If the highest contact is deleted,
            // its id can be handed out again.
            return (_contactList.Count == 0) ? 1 : _contactList.Max(x => x.ContactId) + 1;
        }

        private int GetNextContactHistoryId()
        {
             // Folds over every contact, carrying the largest history id so far. Contacts with
             // empty history are skipped, because Max on an empty sequence would throw.
             Func<int /*currentMax*/, Contact/*contact*/, int/*max value*/> func = (currentMax, contact) =>
                 contact.History.Count == 0
                     ? currentMax
                     : Math.Max(currentMax, contact.History.Max(x => x.ContactHistoryId));

            var result = _contactList.Aggregate(0, func);

            // With no history anywhere the fold returns the seed 0, so the first id is 1.
            return result+1;
        }
    }
}
