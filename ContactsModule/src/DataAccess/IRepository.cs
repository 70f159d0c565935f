/*
 * Defines the storage operations the module uses: schema setup, saving, loading and deleting
 * contacts with their history, and listing names.
 */
using System.Collections.Generic;
using TortaliaSoftware.ContactsModule.Models;

namespace TortaliaSoftware.ContactsModule.DataAccess
{
    public interface IRepository
    {
        void CreateDatabaseIfItDoesntExist();
        void DeleteHistory(ContactHistory history);
        void DeleteContact(long primaryKey);
        void SaveContact(Contact contact);
        Contact LoadContact(long primaryKey);
        List<ContactName> LoadContactNames();
    }
}
