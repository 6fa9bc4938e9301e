/*
 * Static helpers that run SQL text or stored procedures and return the result as a DataTable, as
 * objects built row by row, or not at all. ExecuteReader(DbConnection, string) works with a
 * provider connection passed in and picks a matching data adapter from the connection's type name.
 * Every other method builds its own SqlConnection from a connection string and acts only when
 * ApplicationConfig.dbType is SQLServer. Each method opens and disposes its own connection, so
 * callers keep no connection state between calls, and the generic readers put all of this off
 * until their result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;//SQL数据库操作类
using System.Data.Common;
using MySql.Data.MySqlClient; //MySql
namespace HelpClass
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public class DBOperation
    {
        /// <summary>
        /// Shared static field: concurrent calls to Adapter can overwrite each other's adapter.
        /// </summary>
        static System.Data.Common.DbDataAdapter _Adapter;

        /// <summary>
        /// 根据数据库类型创建DataAdapter
        /// </summary>
        /// <param name="strDBType"></param>
        /// <returns></returns>
        static DbDataAdapter Adapter(string strDBType)
        {
            // The key is the first three characters of the connection's type name, which
            // ExecuteReader computes.
            if (strDBType == "Sql")
            {
                _Adapter = new SqlDataAdapter();
            }
            else if (strDBType == "MyS")
            {
                _Adapter = new MySqlDataAdapter();
            }
            return _Adapter;
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DataTable ExecuteReader(DbConnection conn, string sql)
        {
            DataTable dt = new DataTable();
            System.Data.Common.DbCommand cmd = null;
            //如果连接状态关闭,就打开
            if (conn.State != ConnectionState.Open)
                conn.Open();
            cmd = conn.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandTimeout = 30;//命令执行时间设为30秒
            cmd.CommandType = CommandType.Text;//设定命令执行方式为SQL
            cmd.CommandText = sql;
            // The adapter is chosen from the connection class: for example, SqlConnection gives
            // "Sql", which gives a SqlDataAdapter, and MySqlConnection gives "MyS", which gives a
            // MySqlDataAdapter; the command built above then becomes its SelectCommand.
            System.Data.Common.DbDataAdapter adapter = Adapter(conn.GetType().Name.Substring(0, 3));
            try
            {
                adapter.SelectCommand = cmd;//设定DataAdapter命令名称
                // Fill runs the query on the connection already opened above and adds one DataRow
                // per result row; with no rows the table stays empty.
                adapter.Fill(dt);//填充数据集
            }
            catch (Exception ex)
            {
                // Rethrowing with "throw ex" resets the stack trace to this line.
                throw ex;
            }
            finally
            {
                cmd.Dispose();
                // The connection is disposed even on success; it belongs to this method once
                // passed in.
                conn.Dispose();
            }
            // An empty result comes back as null, not as an empty table, so callers must test for
            // null before reading Rows.
            if (dt.Rows.Count > 0)
                return dt;
            else
                return null;
            
        }




        /// <summary>
        /// 检测数据库连接是否有效
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public static bool Check_DB_Connection(string conn)
        {
            // The result stays false for any database type other than SQLServer and for any
            // failure to open, since the exception is swallowed below.
            bool retr = false;
            // Every method below branches on the global database type, and only SQL Server does
            // anything; other types silently do nothing.
            switch (ApplicationConfig.dbType)
            {
                case DataBaseType.SQLServer:
                    using (SqlConnection sqlConn = new SqlConnection(conn))
                    {
                        try
                        {
                            // Opening is the whole test: an unreachable server, bad credentials or
                            // a malformed connection string throws here and leaves retr false.
                            sqlConn.Open();
                            sqlConn.Close();
                            retr = true;
                        }
                        catch (Exception)
                        { }
                    }
                    break;
                default:
                    break;
            }
            return retr;
        }



        /// <summary>
        /// Execute SQL text
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="sql">SQL text</param>
        public static void ExecuteNonQuery(string conn, string sql)
        {
            switch (ApplicationConfig.dbType)
            {
                case DataBaseType.SQLServer:
                    using (SqlConnection sqlConn = new SqlConnection(conn))
                    {
                        using (SqlCommand sqlCmd = sqlConn.CreateCommand())
                        {
                            try
                            {
                                sqlCmd.CommandType = CommandType.Text;
                                sqlCmd.CommandText = sql;
                                // The connection is opened only after the command is set up; an
                                // Open failure is rethrown just like an execution failure, and the
                                // using blocks dispose the command and the connection either way.
                                sqlConn.Open();
                                // The affected-row count returned here is discarded.
                                sqlCmd.ExecuteNonQuery();
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Execute stored procedure
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="spName"></param>
        /// <param name="prms"></param>
        public static void ExecuteNonQuery(string conn, string spName, Dictionary<string, object> prms)
        {
            switch (ApplicationConfig.dbType)
            {
                case DataBaseType.SQLServer:
                    using (SqlConnection sqlConn = new SqlConnection(conn))
                    {
                        // Unlike the text overload, Open happens outside the try, so a connection
                        // failure propagates from here; the using block still disposes the
                        // connection.
                        sqlConn.Open();
                        SqlCommand sqlCmd = sqlConn.CreateCommand();
                        sqlCmd.CommandType = CommandType.StoredProcedure;
                        sqlCmd.CommandText = spName;
                        // A null dictionary runs the procedure with no parameters; otherwise each
                        // key is used as the parameter name exactly as given, and SqlParameter
                        // infers the type from the value.
                        if (prms != null)
                        {
                            foreach (KeyValuePair<string, object> pair in prms)
                            {
                                sqlCmd.Parameters.Add(new SqlParameter(pair.Key, pair.Value));
                            }
                        }
                        try
                        {
                            sqlCmd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// The whole SQL text runs in one transaction, so a batch of statements either all commits
        /// or is all rolled back. The successful path returns from inside the switch, which is how
        /// the case avoids falling through.
        /// </summary>
        public static void ExecuteNonQueryWithTransaction(string conn, string sql)
        {
            switch (ApplicationConfig.dbType)
            {
                case DataBaseType.SQLServer:
                    using (SqlConnection sqlConn = new SqlConnection(conn))
                    {
                        using (SqlCommand sqlCmd = sqlConn.CreateCommand())
                        {
                            // It starts as null so the catch can tell whether BeginTransaction was
                            // reached; if Open itself fails, there is nothing to roll back.
                            SqlTransaction transaction = null;
                            try
                            {
                                sqlConn.Open();
                                transaction = sqlConn.BeginTransaction();
                                sqlCmd.CommandType = CommandType.Text;
                                sqlCmd.CommandText = sql;
                                // SqlCommand must have its Transaction set to the connection's
                                // pending transaction before it executes on that connection.
                                sqlCmd.Transaction = transaction;
                                sqlCmd.ExecuteNonQuery();
                                transaction.Commit();
                                return;
                            }
                            catch (Exception)
                            {
                                if (transaction != null)
                                    transaction.Rollback();
                                // After the rollback the caught exception is rethrown unchanged,
                                // keeping its original stack trace.
                                throw;
                            }
                        }
                    }
                default:
                    break;
            }
        }




        /// <summary>
        /// This is an iterator: nothing runs until the caller enumerates it, and the connection and
        /// reader stay open for the whole enumeration. They are disposed when it finishes or when
        /// the enumerator is disposed early, for example by a break inside a foreach. Each row
        /// becomes a T through copyRow, and a database type other than SQLServer yields an empty
        /// sequence. Enumerating the result twice runs the procedure twice.
        /// </summary>
        public static IEnumerable<T> ExecuteReader<T>(string conn, string spName, Dictionary<string, object> prms, Func<IDataRecord, T> copyRow)
        {
            switch (ApplicationConfig.dbType)
            {
                case DataBaseType.SQLServer:
                    using (SqlConnection sqlConn = new SqlConnection(conn))
                    {
                        sqlConn.Open();
                        SqlCommand cmd = sqlConn.CreateCommand();
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.CommandText = spName;
                        if (prms != null)
                        {
                            foreach (KeyValuePair<string, object> pair in prms)
                            {
                                cmd.Parameters.Add(new SqlParameter(pair.Key, pair.Value));
                            }
                        }
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // copyRow must copy values out of the record; the reader advances
                                // past it on the next iteration.
                                yield return copyRow(dr);
                            }
                            dr.Close();
                        }
                        // This line is reached only when enumeration runs to the end; an early
                        // stop skips it and relies on the using block to close the connection.
                        sqlConn.Close();
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same deferred streaming as the stored-procedure overload, but sql runs as plain text
        /// with no parameters, and the connection opens only once the first element is requested.
        /// </summary>
        public static IEnumerable<T> ExecuteReader<T>(string conn, string sql, Func<IDataRecord, T> copyRow)
        {
            switch (ApplicationConfig.dbType)
            {
                case DataBaseType.SQLServer:
                    using (SqlConnection sqlConn = new SqlConnection(conn))
                    {
                        SqlCommand cmd = new SqlCommand(sql, sqlConn);
                        cmd.CommandType = CommandType.Text;
                        sqlConn.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                yield return copyRow(dr);
                            }
                            dr.Close();
                        }
                        sqlConn.Close();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
