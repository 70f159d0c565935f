using System.Collections.Generic;

namespace TortaliaSoftware.NetDataAccessLayer
{
    /// <summary>
    /// Stores objects by convention: a class maps to the table of its plural name, its key is the
    /// property &lt;Class&gt;Id, and its columns are its public properties of simple types.
    /// </summary>
    public interface IDataHelper
    {
        string ConnectionString { get; set; }

        /// <summary>
        /// Creates, where absent, the tables of the classes of the namespace.
        /// </summary>
        void Setup(string nameSpace);

        void Delete(object item);
        void DeleteWithChildren<T>(long primaryKey);

        /// <summary>
        /// Inserts (key 0, and the new key is set) or updates the object, then each child.
        /// </summary>
        void SaveWithChildren(object item);

        T LoadWithChildren<T>(long primaryKey) where T : new();

        /// <summary>
        /// Runs the query and fills a T from each row, property by column name.
        /// </summary>
        List<T> Load<T>(string sql) where T : new();
    }

    public static class DataHelper
    {
        public static IDataHelper SessionFactory()
        {
            return new SqLiteDataHelper();
        }
    }
}
