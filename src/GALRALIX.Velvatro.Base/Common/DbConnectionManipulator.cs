/*
 * Opens a new MySQL connection from the MainDatabase connection string on each call, hands it to
 * the caller's delegate, and disposes it whether the delegate returns or throws. The void and
 * transaction forms both go through the generic overload.
 */
using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

namespace GALRALIX.Velvatro.Common
{
    /// <summary>
    /// 数据库连接操作
    /// </summary>
    public static class DbConnectionManipulator
    {
        /// <summary>
        /// 主库连接字符串（配置文件 connectionStrings 中的 MainDatabase）
        /// </summary>
        private static string MainConnectionString => ConfigurationManager.ConnectionStrings["MainDatabase"].ConnectionString;

        /// <summary>
        /// 在主库上执行
        /// </summary>
        public static void RunMainDatabase(Action<IDbConnection> action)
        {
            // Wraps the action in a function that returns null, so that only one overload holds
            // the open-and-dispose logic.
            RunMainDatabase<object>(conn =>
            {
                action(conn);
                return null;
            });
        }

        /// <summary>
        /// 在主库上执行并返回结果
        /// </summary>
        public static T RunMainDatabase<T>(Func<IDbConnection, T> func)
        {
            using (var conn = new MySqlConnection(MainConnectionString))
            {
                conn.Open();
                // The result is returned as disposal closes the connection, so it must not depend
                // on reading from conn afterwards.
                return func(conn);
            }
        }

        /// <summary>
        /// 在主库的同一事务中执行：正常返回时提交，抛出异常时回滚
        /// </summary>
        public static void RunMainDatabaseInTransaction(Action<IDbConnection, IDbTransaction> action)
        {
            RunMainDatabase(conn =>
            {
                using (var trans = conn.BeginTransaction())
                {
                    action(conn, trans);
                    // When action throws, Commit is skipped, and disposing the uncommitted
                    // transaction is what rolls it back.
                    trans.Commit();
                }
            });
        }
    }
}
