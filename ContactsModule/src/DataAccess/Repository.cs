/*
 * Stores contacts in a SQLite file under the user's application data folder through the data
 * helper. Contacts are saved, loaded and deleted together with their history children. The name
 * list is read with a direct SQL query.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using TortaliaSoftware.ContactsModule.Models;
using TortaliaSoftware.NetDataAccessLayer;

namespace TortaliaSoftware.ContactsModule.DataAccess
{
    /// <summary>
    /// Uses local SQLite database for Data Access
    /// </summary>
    public class Repository : IRepository
    {
        private readonly IDataHelper _db;
        
        private string DatabasePath
        {
            get 
            {
                // Resolved on each access from the current user's roaming application data folder,
                // so every user has their own database file.
                return System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "DalDemoDatabase.db");
            }
        }

        public string BuildConnectionString()
        {
            // Only the data source is set; every other connection option keeps its builder
            // default.
            var sb = new SQLiteConnectionStringBuilder();
            sb.DataSource = DatabasePath;
            return sb.ConnectionString;
        }

        public Repository()
        {
            var connectionString = BuildConnectionString();

            _db = DataHelper.SessionFactory();
            // The connection string is set before CreateDatabaseIfItDoesntExist runs, so setup
            // happens against this file.
            _db.ConnectionString = connectionString;

            CreateDatabaseIfItDoesntExist();
        }

        public void CreateDatabaseIfItDoesntExist()
        {
            // Passes the namespace that holds the model classes.
            _db.Setup("TortaliaSoftware.ContactsModule.Models");
        }

        public void DeleteHistory(ContactHistory history)
        {
            _db.Delete(history);
        }

        public void DeleteContact(long primaryKey)
        {
            _db.DeleteWithChildren<Contact>(primaryKey);
        }

        public void SaveContact(Contact contact)
        {
            _db.SaveWithChildren(contact);
        }

        public Contact LoadContact(long primaryKey)
        {
            return _db.LoadWithChildren<Contact>(primaryKey); 
        }

        public List<ContactName> LoadContactNames()
        {
            // Reads only the two columns that ContactName holds, sorted alphabetically by name,
            // from the Contacts table.
            var items =
                _db.Load<ContactName>(
                    "SELECT ContactId, Name FROM Contacts ORDER BY Name");

            return items;
        }
    }
}
