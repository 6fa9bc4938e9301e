using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using HelpClass;

namespace UploadIV.Tests
{
    /// <summary>
    /// The MES database (the SQL Server stand-in started by stubs/start.sh), with the settings the
    /// program takes from config.ini at its start, and parameterized SQL for the tests' own rows.
    /// </summary>
    static class Mes
    {
        static Mes()
        {
            // The program's config.ini, copied beside the tests (whose base directory, unlike the
            // program's, has no trailing separator for ApplicationConfig._iniPath)
            Program.ApplySettings(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini"));
        }

        public static string Auth => ApplicationConfig._sMesAuth;

        public static string NewSerial(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 16);

        /// <summary>Runs SQL whose values are @p0, @p1, ...; returns its rows.</summary>
        public static DataTable Query(string sql, params object[] values)
        {
            using (var conn = new SqlConnection(Auth))
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                conn.Open();
                var dt = new DataTable();
                dt.Load(cmd.ExecuteReader());
                return dt;
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            var dt = Query(sql, values);
            return dt.Rows.Count == 0 ? null : dt.Rows[0][0];
        }

        public static void DeleteModules(params string[] serials)
        {
            foreach (var s in serials)
                Query(@"delete from mes_main.dbo.defects where serial_nbr = @p0;
delete from mes_main.dbo.qc_visit where serial_nbr = @p0;
delete from mes_main.dbo.assembly_status where serial_nbr = @p0", s);
        }
    }
}
