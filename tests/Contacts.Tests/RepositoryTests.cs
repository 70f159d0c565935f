/*
 * Tests the contacts module's repository against a real SQLite file, one fresh folder per test
 * because xUnit builds a new class instance for each test. The constructor points XDG_CONFIG_HOME
 * at that folder, lets Unity build the module with the two Prism services and runs its Initialize,
 * and only then resolves IRepository. Tests make data through the repository via NewContact. Count
 * and ReadNames open their own connection to the file, so assertions see what was stored rather
 * than what the repository hands back.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using TortaliaSoftware.ContactsModule.DataAccess;
using TortaliaSoftware.ContactsModule.Models;
using Unity;
using Xunit;

namespace Contacts.Tests
{
    /// <summary>
    /// The repository as the module registers it, on a new database in a temporary folder that
    /// stands for the user's application-data folder (XDG_CONFIG_HOME under Mono).
    /// </summary>
    public class RepositoryTests
    {
        private readonly string _database;
        private readonly IRepository _repository;

        public RepositoryTests()
        {
            string folder = Path.Combine(Path.GetTempPath(), "contacts" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // Environment variables are process-wide, and this must be set before Initialize
            // below: the first test expects the database file to exist as soon as construction
            // ends.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            _database = Path.Combine(folder, "DalDemoDatabase.db");

            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterInstance<IRegionManager>(new RegionManager());
            // Unity injects the registered event aggregator and region manager into the module.
            // Initialize has to run before IRepository is resolved, since resolving an interface
            // that has no registration makes Unity throw.
            container.Resolve<TortaliaSoftware.ContactsModule.ContactsModule>().Initialize();
            _repository = container.Resolve<IRepository>();
        }

        private long Count(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + _database))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                // SQLite's COUNT(*) is a 64-bit integer, which System.Data.SQLite returns boxed as
                // long, so unboxing to int here would throw InvalidCastException.
                return (long)command.ExecuteScalar();
            }
        }

        private Contact NewContact(string name, params string[] notes)
        {
            var contact = new Contact { Name = name, Email = name.ToLower() + "@example.com", Phone = "123" };
            // Notes are added in the order given, and later tests index History[0] and History[1]
            // by that order.
            foreach (string note in notes) contact.History.Add(new ContactHistory(contact) { Note = note });
            _repository.SaveContact(contact);
            return contact;
        }

        [Fact]
        public void NewDatabaseGetsItsTablesAndSetupRunsTwice()
        {
            Assert.True(File.Exists(_database));
            // Setup runs a second time on a database that already exists and must not fail or
            // duplicate tables.
            _repository.CreateDatabaseIfItDoesntExist();

            // NOT LIKE 'sqlite%' drops SQLite's own tables, such as sqlite_sequence, which SQLite
            // adds for AUTOINCREMENT keys.
            Assert.Equal(new[] { "ContactHistories", "Contacts" },
                ReadNames("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%' ORDER BY name"));
            Assert.Equal(new[] { "ContactHistoryId", "ContactId", "UpdateDate", "ContactType", "Note" },
                ReadNames("SELECT name FROM pragma_table_info('ContactHistories')"));
        }

        private List<string> ReadNames(string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + _database))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    var names = new List<string>();
                    while (reader.Read()) names.Add(reader.GetString(0));
                    return names;
                }
            }
        }

        [Fact]
        public void SavingANewContactGivesItAndItsHistoryKeys()
        {
            Contact contact = NewContact("Alice", "first call", "second call");

            // Zero is the default of an unsaved key, so a nonzero value shows the save wrote the
            // generated key back onto the object.
            Assert.NotEqual(0, contact.ContactId);
            Assert.All(contact.History, history => Assert.NotEqual(0, history.ContactHistoryId));
            Assert.NotEqual(contact.History[0].ContactHistoryId, contact.History[1].ContactHistoryId);
            Assert.Equal(2, Count("SELECT COUNT(*) FROM ContactHistories WHERE ContactId = " + contact.ContactId));
        }

        [Fact]
        public void ContactNamesAreListedOrderedByName()
        {
            // Zed is saved first so that ordering by name differs from ordering by key. The next
            // assertion checks that each key stays paired with its name.
            Contact zed = NewContact("Zed");
            Contact amy = NewContact("Amy");

            List<ContactName> names = _repository.LoadContactNames();

            Assert.Equal(new[] { "Amy", "Zed" }, names.Select(name => name.Name));
            Assert.Equal(new[] { amy.ContactId, zed.ContactId }, names.Select(name => name.ContactId));
        }

        [Fact]
        public void LoadedContactComesWithItsHistory()
        {
            Contact saved = NewContact("Bob", "met", "emailed");
            // A second contact with history makes sure LoadContact picks only Bob's entries rather
            // than all rows.
            NewContact("Other", "not Bob's");

            Contact loaded = _repository.LoadContact(saved.ContactId);

            Assert.Equal("Bob", loaded.Name);
            Assert.Equal("bob@example.com", loaded.Email);
            Assert.Equal(new[] { "met", "emailed" }, loaded.History.Select(history => history.Note));
            // Each loaded entry must point back to the very same loaded Contact instance.
            Assert.All(loaded.History, history => Assert.Same(loaded, history.Contact));
            // The "s" format keeps whole seconds only, so any sub-second precision lost in storage
            // does not fail the comparison.
            Assert.Equal(saved.History[0].UpdateDate.ToString("s"), loaded.History[0].UpdateDate.ToString("s"));
            // NewContact never sets ContactType, so "Email" is what an entry gets when nothing is
            // set.
            Assert.Equal("Email", loaded.History[0].ContactType);
        }

        [Fact]
        public void EditedContactIsUpdated()
        {
            Contact saved = NewContact("Carol", "old note");
            Contact edited = _repository.LoadContact(saved.ContactId);
            edited.Name = "Caroline";
            edited.History[0].Note = "new note";
            edited.History.Add(new ContactHistory(edited) { Note = "added" });

            _repository.SaveContact(edited);

            Contact loaded = _repository.LoadContact(saved.ContactId);
            Assert.Equal("Caroline", loaded.Name);
            Assert.Equal(new[] { "new note", "added" }, loaded.History.Select(history => history.Note));
            // Saving the loaded contact again must update its row rather than insert a second one.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM Contacts"));
        }

        [Fact]
        public void DeleteHistoryRemovesThatEntryOnly()
        {
            Contact saved = NewContact("Dan", "keep", "drop");

            _repository.DeleteHistory(saved.History[1]);

            Assert.Equal(new[] { "keep" }, _repository.LoadContact(saved.ContactId).History.Select(history => history.Note));
        }

        [Fact]
        public void DeleteContactRemovesItAndItsHistory()
        {
            Contact gone = NewContact("Eve", "a", "b");
            Contact kept = NewContact("Frank", "c");

            _repository.DeleteContact(gone.ContactId);

            Assert.Null(_repository.LoadContact(gone.ContactId));
            Assert.Equal(new[] { kept.ContactId }, _repository.LoadContactNames().Select(name => name.ContactId));
            // Eve's two history rows are gone and only Frank's single entry remains.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM ContactHistories"));
        }
    }
}
