// Stand-in for the phone's LINQ to SQL on SQL CE (System.Data.Linq): the database is one file in the
// application's isolated storage that holds the rows of the context's one table, written with XmlSerializer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsDbGenerated { get; set; }
    }
}

namespace System.Data.Linq
{
    public class DataContext
    {
        private const string IsolatedStorePrefix = "isostore:/";
        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();
        private readonly string fileName;
        private ITable table;

        public DataContext(string connectionString)
        {
            fileName = connectionString.Substring(connectionString.IndexOf(IsolatedStorePrefix) + IsolatedStorePrefix.Length);
        }

        public bool DatabaseExists()
        {
            return store.FileExists(fileName);
        }

        public void CreateDatabase()
        {
            store.CreateFile(fileName).Dispose();
        }

        public void SubmitChanges()
        {
            if (table == null)
                return;
            using (var stream = store.CreateFile(fileName))
            {
                table.Submit(stream);
            }
        }

        protected Table<T> GetTable<T>()
        {
            if (table == null)
            {
                using (var stream = store.OpenFile(fileName, FileMode.Open))
                {
                    table = new Table<T>(stream);
                }
            }
            return (Table<T>)table;
        }
    }

    internal interface ITable
    {
        void Submit(Stream stream);
    }

    public class Table<T> : IEnumerable<T>, ITable
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<T>));
        private static readonly PropertyInfo generatedKey = typeof(T).GetProperties().FirstOrDefault(p =>
        {
            var column = p.GetCustomAttribute<ColumnAttribute>();
            return column != null && column.IsPrimaryKey && column.IsDbGenerated;
        });
        private readonly List<T> rows;
        private readonly List<T> inserts = new List<T>();
        private readonly List<T> deletes = new List<T>();

        internal Table(Stream stream)
        {
            rows = stream.Length == 0 ? new List<T>() : (List<T>)serializer.Deserialize(stream);
        }

        public void InsertOnSubmit(T entity)
        {
            inserts.Add(entity);
        }

        public void DeleteOnSubmit(T entity)
        {
            deletes.Add(entity);
        }

        void ITable.Submit(Stream stream)
        {
            // 新行的自增主键：已存主键的最大值加一
            var lastKey = generatedKey == null ? 0 : rows.Select(r => (int)generatedKey.GetValue(r)).DefaultIfEmpty().Max();
            foreach (var row in inserts)
            {
                if (generatedKey != null)
                    generatedKey.SetValue(row, ++lastKey);
                rows.Add(row);
            }
            rows.RemoveAll(deletes.Contains);
            inserts.Clear();
            deletes.Clear();
            serializer.Serialize(stream, rows);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
