// Stand-in for Dapper.Contrib, which the package registry does not serve: only the members this
// project calls (Table, Insert, Update), written on top of Dapper for MySQL/MariaDB.
// The key is the property named Id (auto-increment); every other public property is a column.
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string tableName)
        {
            Name = tableName;
        }

        public string Name { get; }
    }

    public static class SqlMapperExtensions
    {
        /// <summary>Inserts every column but Id and returns the new Id.</summary>
        public static long Insert<T>(this IDbConnection connection, T entityToInsert) where T : class
        {
            var columns = Columns(typeof(T));
            var sql = $"insert into {TableName(typeof(T))} ({string.Join(",", columns)}) values ({string.Join(",", columns.Select(c => "@" + c))}); select last_insert_id();";
            return connection.ExecuteScalar<long>(sql, entityToInsert);
        }

        /// <summary>Sets every column but Id where Id = @Id; true when a row was found.</summary>
        public static bool Update<T>(this IDbConnection connection, T entityToUpdate) where T : class
        {
            var sql = $"update {TableName(typeof(T))} set {string.Join(",", Columns(typeof(T)).Select(c => c + "=@" + c))} where Id=@Id";
            return connection.Execute(sql, entityToUpdate) > 0;
        }

        private static string TableName(Type type)
        {
            return type.GetCustomAttribute<TableAttribute>().Name;
        }

        private static string[] Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.Name != "Id")
                .Select(p => p.Name).ToArray();
        }
    }
}
