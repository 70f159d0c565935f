/*
 * Maps plain classes onto SQLite tables by reflection and copies objects in and out of them,
 * following child lists and parent references. Setup builds each table from a class's key, its
 * parent foreign keys and its simple-typed properties. Save, Load and DeleteWithChildren walk the
 * object graph recursively, passing a parent's key down so each child row gets it in the column
 * named by its ChildObject attribute. Each public method opens its own connection through Open and
 * hands it to the private helpers, so ConnectionString must be set first; only SaveWithChildren
 * wraps its work in a transaction. Both loading paths end in Read, which matches result columns to
 * properties by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using TortaliaSoftware.NetDataAccessLayer.Attributes;

namespace TortaliaSoftware.NetDataAccessLayer
{
    /// <summary>
    /// IDataHelper on SQLite. Values always go in as parameters.
    /// </summary>
    public sealed class SqLiteDataHelper : IDataHelper
    {
        public string ConnectionString { get; set; }

        public void Setup(string nameSpace)
        {
            // Chosen classes sit in exactly this namespace (equality, so sub-namespaces are left
            // out), are top-level and concrete, carry no IgnoreClass attribute and have a
            // <Class>Id property; a class without that key is passed over instead of failing.
            IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                .Where(type => type.Namespace == nameSpace && type.IsClass && !type.IsAbstract && !type.IsNested &&
                               !type.IsDefined(typeof(IgnoreClassAttribute), false) && KeyProperty(type) != null);
            using (SQLiteConnection connection = Open())
            {
                foreach (Type type in types)
                {
                    // The key column comes first as INTEGER PRIMARY KEY AUTOINCREMENT, so SQLite
                    // assigns it on insert and Save reads it back with LastInsertRowId. Parent
                    // references become INTEGER columns named by their attribute, while child
                    // lists get no column, since the child's table holds the link.
                    var columns = new List<string> { KeyProperty(type).Name + " INTEGER PRIMARY KEY AUTOINCREMENT" };
                    columns.AddRange(ParentProperties(type).Select(property => ForeignKey(property) + " INTEGER"));
                    columns.AddRange(ValueProperties(type).Select(property => property.Name + " " + SqlType(property.PropertyType)));
                    // IF NOT EXISTS lets Setup run repeatedly, but a table that already exists is
                    // left as it is, so a property added later gets no column from here.
                    Execute(connection, "CREATE TABLE IF NOT EXISTS " + TableName(type) + " (" + string.Join(", ", columns) + ")");
                }
            }
        }

        public void Delete(object item)
        {
            using (SQLiteConnection connection = Open())
            {
                // Only this object's row is removed; rows of its children keep their foreign key
                // values.
                DeleteRow(connection, item.GetType(), KeyValue(item));
            }
        }

        public void DeleteWithChildren<T>(long primaryKey)
        {
            using (SQLiteConnection connection = Open())
            {
                DeleteWithChildren(connection, typeof(T), primaryKey);
            }
        }

        public void SaveWithChildren(object item)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                // A null foreign key name with parent key 0 marks the root, so its parent columns
                // are filled from the parent objects it references.
                Save(connection, item, null, 0);
                // Commit is reached only when every insert and update succeeded; an exception
                // leaves the using block first, and disposing the uncommitted transaction rolls it
                // back.
                transaction.Commit();
            }
        }

        public T LoadWithChildren<T>(long primaryKey) where T : new()
        {
            using (SQLiteConnection connection = Open())
            {
                // The search is on the key column, so at most one row comes back; FirstOrDefault
                // gives default(T), null for a class, when none has that key. The root is loaded
                // with no parent, so its parent properties stay unset.
                return (T)Load(connection, typeof(T), KeyProperty(typeof(T)).Name, primaryKey, null).FirstOrDefault();
            }
        }

        public List<T> Load<T>(string sql) where T : new()
        {
            using (SQLiteConnection connection = Open())
            using (var command = new SQLiteCommand(sql, connection))
            {
                // The SQL runs as given, with no parameters, and neither children nor parents are
                // loaded; columns without a matching writable simple property are ignored.
                return Read(command, typeof(T)).Cast<T>().ToList();
            }
        }

        /// <summary>
        /// Every call gives a new open connection, and the caller disposes it.
        /// </summary>
        private SQLiteConnection Open()
        {
            var connection = new SQLiteConnection(ConnectionString);
            connection.Open();
            return connection;
        }

        private static void Execute(SQLiteConnection connection, string sql, long? key = null)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                // @key is bound only when the statement uses it; Setup's CREATE TABLE passes none.
                if (key.HasValue) command.Parameters.AddWithValue("@key", key.Value);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Deletion is depth first: grandchildren go before children and children before this row.
        /// Child rows are found through their foreign key column with Load, which also loads their
        /// own children, though only the keys are used here.
        /// </summary>
        private static void DeleteWithChildren(SQLiteConnection connection, Type type, long primaryKey)
        {
            foreach (PropertyInfo child in ChildProperties(type))
            {
                Type childType = ElementType(child);
                foreach (object row in Load(connection, childType, ForeignKey(child), primaryKey, null))
                {
                    DeleteWithChildren(connection, childType, KeyValue(row));
                }
            }
            DeleteRow(connection, type, primaryKey);
        }

        private static void DeleteRow(SQLiteConnection connection, Type type, long primaryKey)
        {
            Execute(connection, "DELETE FROM " + TableName(type) + " WHERE " + KeyProperty(type).Name + " = @key", primaryKey);
        }

        /// <summary>
        /// Saves the object, with parentKey in its foreign key column when it is saved as a child,
        /// then its children.
        /// </summary>
        private static void Save(SQLiteConnection connection, object item, string foreignKey, long parentKey)
        {
            Type type = item.GetType();
            PropertyInfo key = KeyProperty(type);
            long keyValue = KeyValue(item);
            // Columns are the simple-typed properties other than the key; the key is never written
            // as a value, since SQLite sets it on insert and it only picks the row on update.
            var values = ValueProperties(type).ToDictionary(property => property.Name, property => property.GetValue(item, null));
            foreach (PropertyInfo parent in ParentProperties(type))
            {
                object owner = parent.GetValue(item, null);
                // The parent column this call was reached through takes the key passed down, which
                // for a parent just inserted is its new key; any other parent column takes its
                // referenced object's key, or NULL when that object is null. Example: a child
                // saved from a list whose attribute names ContactId, under parent key 7, gets 7 in
                // ContactId whatever its parent property holds.
                values[ForeignKey(parent)] = ForeignKey(parent) == foreignKey ? parentKey
                    : owner == null ? (object)null : KeyProperty(owner.GetType()).GetValue(owner, null);
            }

            using (var command = new SQLiteCommand(connection))
            {
                List<string> names = values.Keys.ToList();
                // Parameters are numbered by position, @p0, @p1 and so on, in the same order as
                // names, so the INSERT and UPDATE texts built below line up with them; null
                // becomes DBNull and is stored as NULL.
                for (int i = 0; i < names.Count; i++) command.Parameters.AddWithValue("@p" + i, values[names[i]] ?? DBNull.Value);
                // Key 0 marks an object that has not been stored yet.
                if (keyValue == 0)
                {
                    command.CommandText = "INSERT INTO " + TableName(type) + " (" + string.Join(", ", names) + ") VALUES (" +
                        string.Join(", ", names.Select((name, i) => "@p" + i)) + ")";
                    command.ExecuteNonQuery();
                    // The key SQLite assigned is written back to the object, converted to the key
                    // property's type (Int64 to Int32 for an int key), so the children below and
                    // any later save of this object use it.
                    keyValue = connection.LastInsertRowId;
                    key.SetValue(item, Convert.ChangeType(keyValue, key.PropertyType), null);
                }
                else
                {
                    // A nonzero key always leads here; when no row has that key the UPDATE matches
                    // nothing and no row is added.
                    command.CommandText = "UPDATE " + TableName(type) + " SET " +
                        string.Join(", ", names.Select((name, i) => name + " = @p" + i)) + " WHERE " + key.Name + " = @key";
                    command.Parameters.AddWithValue("@key", keyValue);
                    command.ExecuteNonQuery();
                }
            }

            // Children are saved after their parent so keyValue holds the parent's key, new or
            // existing; a null list is skipped, and rows no longer in a list are left in the
            // table.
            foreach (PropertyInfo child in ChildProperties(type))
            {
                var children = (IEnumerable)child.GetValue(item, null);
                if (children == null) continue;
                foreach (object row in children) Save(connection, row, ForeignKey(child), keyValue);
            }
        }

        /// <summary>
        /// The rows of type whose column holds value, each with its children loaded and its parent
        /// property set to parent.
        /// </summary>
        private static List<object> Load(SQLiteConnection connection, Type type, string column, long value, object parent)
        {
            List<object> rows;
            // Rows are ordered by key, so each filled list follows the order in which SQLite
            // assigned the keys.
            using (var command = new SQLiteCommand("SELECT * FROM " + TableName(type) + " WHERE " + column + " = @key ORDER BY " +
                KeyProperty(type).Name, connection))
            {
                command.Parameters.AddWithValue("@key", value);
                rows = Read(command, type);
            }

            foreach (object row in rows)
            {
                // A parent property is set only when its type accepts the given parent object;
                // with parent null, as for the root, none is set.
                foreach (PropertyInfo parentProperty in ParentProperties(type).Where(p => p.PropertyType.IsInstanceOfType(parent)))
                {
                    parentProperty.SetValue(row, parent, null);
                }
                long key = KeyValue(row);
                foreach (PropertyInfo child in ChildProperties(type))
                {
                    // The list property's declared type is instantiated, so it must be a concrete
                    // list with a parameterless constructor, such as List<ContactHistory>, whose
                    // first generic argument is the child class.
                    var list = (IList)Activator.CreateInstance(child.PropertyType);
                    // This row is passed down as the parent, so every loaded child points back to
                    // the very object whose list holds it.
                    foreach (object item in Load(connection, ElementType(child), ForeignKey(child), key, row)) list.Add(item);
                    child.SetValue(row, list, null);
                }
            }
            return rows;
        }

        private static List<object> Read(SQLiteCommand command, Type type)
        {
            var rows = new List<object>();
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // The type needs a public parameterless constructor.
                    object row = Activator.CreateInstance(type);
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // Columns match properties without regard to case; a column with no such
                        // writable property, a NULL value or a non-simple property (a parent
                        // reference, for one) is skipped, leaving that property at its default.
                        PropertyInfo property = type.GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (property == null || !property.CanWrite || reader.IsDBNull(i) || !IsSimple(property.PropertyType)) continue;
                        Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        object value = reader.GetValue(i);
                        // An INTEGER column is read as Int64, which Convert.ChangeType narrows to
                        // the property type (Int64 3 to Int32 3); enums are rebuilt from their
                        // number, and a nullable property is converted to its underlying type.
                        property.SetValue(row, target.IsEnum ? Enum.ToObject(target, value) : Convert.ChangeType(value, target), null);
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>
        /// When an assembly cannot load all its types, the ones that did load are still offered
        /// instead of Setup failing.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                return exception.Types.Where(type => type != null);
            }
        }

        /// <summary>
        /// The plural of the class name: Contact gives Contacts, ContactHistory ContactHistories.
        /// </summary>
        private static string TableName(Type type)
        {
            string name = type.Name;
            // A final y after a consonant becomes ies (Company gives Companies) but stays after a
            // vowel (Day gives Days); s, x, ch and sh take es (Address gives Addresses); every
            // other name takes s. Setup and every query use this same rule, so names always agree.
            if (name.EndsWith("y") && name.Length > 1 && "aeiou".IndexOf(name[name.Length - 2]) < 0) return name.Substring(0, name.Length - 1) + "ies";
            if (name.EndsWith("s") || name.EndsWith("x") || name.EndsWith("ch") || name.EndsWith("sh")) return name + "es";
            return name + "s";
        }

        private static PropertyInfo KeyProperty(Type type)
        {
            // The match is exact and case-sensitive, such as ContactId for Contact; null when
            // there is none, which is how Setup skips a class.
            return type.GetProperty(type.Name + "Id", BindingFlags.Public | BindingFlags.Instance);
        }

        private static long KeyValue(object item)
        {
            // Convert.ToInt64 lets the key property be int, long or another numeric type.
            return Convert.ToInt64(KeyProperty(item.GetType()).GetValue(item, null));
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // Nullable forms count as their underlying type; only simple types become columns or
            // are filled from them.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime);
        }

        private static IEnumerable<PropertyInfo> ValueProperties(Type type)
        {
            PropertyInfo key = KeyProperty(type);
            // A property must be both readable and writable to be stored, so a get-only computed
            // property gets no column.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(property => property.Name != key.Name && property.CanRead && property.CanWrite && IsSimple(property.PropertyType));
        }

        private static IEnumerable<PropertyInfo> ParentProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(property => property.IsDefined(typeof(ParentObjectAttribute), false));
        }

        private static IEnumerable<PropertyInfo> ChildProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(property => property.IsDefined(typeof(ChildObjectAttribute), false));
        }

        private static string ForeignKey(PropertyInfo property)
        {
            var child = (ChildObjectAttribute)property.GetCustomAttributes(typeof(ChildObjectAttribute), false).FirstOrDefault();
            // A ChildObject attribute is looked for first; otherwise the property must carry
            // ParentObject, or First throws.
            return child != null ? child.ForeignKey : ((ParentObjectAttribute)property.GetCustomAttributes(typeof(ParentObjectAttribute), false).First()).ForeignKey;
        }

        private static Type ElementType(PropertyInfo listProperty)
        {
            return listProperty.PropertyType.GetGenericArguments()[0];
        }

        /// <summary>
        /// float, double and decimal map to REAL, string to TEXT, DateTime to DATETIME, and every
        /// other simple type, enums and bool included, to INTEGER.
        /// </summary>
        private static string SqlType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string)) return "TEXT";
            if (type == typeof(DateTime)) return "DATETIME";
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal)) return "REAL";
            return "INTEGER";
        }
    }
}
