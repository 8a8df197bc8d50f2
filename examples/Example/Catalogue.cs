using System.IO;
using Stubs;

namespace Example
{
    /// <summary>
    /// Makes the small catalogues (SQLite databases) that the example loads.
    /// </summary>
    public static class Catalogue
    {
        private const string Content = @"
CREATE TABLE server_info(version INTEGER);
CREATE TABLE sys_schemas(schema_id INTEGER PRIMARY KEY, name TEXT);
CREATE TABLE sys_objects(object_id INTEGER PRIMARY KEY, schema_id INTEGER, name TEXT, type TEXT);
CREATE TABLE sys_columns(object_id INTEGER, column_id INTEGER, name TEXT, type_name TEXT);
CREATE TABLE sys_types(name TEXT, is_user_defined INTEGER);
CREATE TABLE sys_synonyms(name TEXT, base_object TEXT);
INSERT INTO sys_schemas VALUES (1, 'dbo'), (2, 'sales');
INSERT INTO sys_objects VALUES (1, 1, 'Orders', 'U'), (2, 1, 'OrderLines', 'U'), (3, 2, 'Customers', 'U'),
    (4, 2, 'Contacts', 'U'), (5, 1, 'OrdersView', 'V'), (6, 1, 'Invoices', 'U'), (7, 2, 'ContactsView', 'V');
INSERT INTO sys_columns VALUES (1, 1, 'id', 'int'), (1, 2, 'customer_id', 'int'), (2, 1, 'order_id', 'int'),
    (2, 2, 'qty', 'money'), (3, 1, 'id', 'int'), (3, 2, 'name', 'nvarchar'), (4, 1, 'id', 'int'), (5, 1, 'id', 'int'),
    (6, 1, 'id', 'int'), (7, 1, 'id', 'int');
INSERT INTO sys_types VALUES ('int', 0), ('nvarchar', 0), ('money', 1);
INSERT INTO sys_synonyms VALUES ('Clients', 'sales.Customers');
";

        /// <summary>
        /// Makes a new database file in the temporary folder holding the catalogue of a server of the version, and more.
        /// </summary>
        /// <returns>A runner over the database.</returns>
        public static SqliteScriptRunner Create(string name, int version, string moreSql = "")
        {
            string path = Path.Combine(Path.GetTempPath(), name + ".db");
            File.Delete(path);
            var runner = new SqliteScriptRunner("Data Source=" + path + ";Pooling=False");
            runner.OpenConnection();
            runner.ExecuteDataAdapter(Content + "INSERT INTO server_info VALUES (" + version + ");" + moreSql);
            runner.CloseConnection();
            return runner;
        }
    }
}
