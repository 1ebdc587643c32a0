/*
 * Runs SQL text and stored procedures against either SQL Server (through the SqlClient classes) or
 * an ODBC data source (through the Odbc classes), choosing the provider on every call from
 * GlobalInfo.DatabaseType. The static constructor calls Init once to build the shared connection
 * string and timeout from app settings. Each Execute method builds a command, attaches the
 * parameters, optionally writes a script form of it to Log, and runs it either on a connection it
 * opens for that call or on the connection of a transaction the caller got from BeginTransaction.
 * Such transactions are ended with CommitTransaction or RollbackTransaction, which also close
 * their connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Globalization;
using System.Configuration;
using System.IO;
using System.Text;


namespace LorvoNia.Helpers
{
    /// <summary>
    /// Holds all state in static fields, so one connection string, timeout and log writer are
    /// shared by every caller in the process.
    /// </summary>
    public static class MultiDb
    {
        /// <summary>
        /// SQLServer selects the SqlClient classes and DBIsam selects the Odbc classes in every
        /// method below.
        /// </summary>
        public enum DatabaseType
        {
            SQLServer = 0,
            DBIsam = 1
        }

        /// <summary>
        /// Only the DBIsam branch of Init fills this; after a SQL Server Init it keeps whatever it
        /// held before, which is null on first use.
        /// </summary>
        private static OdbcConnectionStringBuilder connectionStringBuilderValue;
        private static string connectionStringValue;
        /// <summary>
        /// Timeout in seconds, applied by ExecuteReader, ExecuteDataSet and ExecuteScalar to each
        /// command they build.
        /// </summary>
        private static int commandTimeoutValue;
        private static bool loggingEnabledValue;

        /// <summary>
        /// Target of LogCommand; nothing is written unless this is non-null and LoggingEnabled is
        /// true.
        /// </summary>
        private static TextWriter logWriter;

        /// <summary>
        /// Runs once, before the first use of any MultiDb member, so GlobalInfo.DatabaseType must
        /// already hold its final value by then; a later change to it needs an explicit Init call.
        /// If Init throws here (for example on a non-numeric timeout setting), the runtime reports
        /// a TypeInitializationException and MultiDb stays unusable for the rest of the application
        /// domain.
        /// </summary>
        static MultiDb()
        {
            Init(GlobalInfo.DatabaseType);
            // Logging starts off; a caller turns it on by setting both LoggingEnabled and Log.
            LoggingEnabled = false;
            Log = null;
        }

        /// <summary>
        /// Setting this does not touch ConnectionString; only Init copies the builder's text into
        /// ConnectionString.
        /// </summary>
        public static OdbcConnectionStringBuilder connectionStringBuilder
        {
            get { return connectionStringBuilderValue; }
            set { connectionStringBuilderValue = value; }
        }

        /// <summary>
        /// Used by the parameterless BeginTransaction and by every Execute call made without a
        /// transaction.
        /// </summary>
        public static string ConnectionString
        {
            get { return connectionStringValue; }
            set { connectionStringValue = value; }
        }

        public static int CommandTimeout
        {
            get { return commandTimeoutValue; }
            set { commandTimeoutValue = value; }
        }

        public static bool LoggingEnabled
        {
            get { return loggingEnabledValue; }
            set { loggingEnabledValue = value; }
        }

        public static TextWriter Log
        {
            get { return logWriter; }
            set { logWriter = value; }
        }

        /// <summary>
        /// Rebuilds ConnectionString for the given type, but the Execute methods pick their
        /// provider from GlobalInfo.DatabaseType, so dbType has to match it or the string goes to
        /// the wrong provider.
        /// </summary>
        public static void Init(DatabaseType dbType)
        {
            if (dbType == DatabaseType.SQLServer)
            {
                // AppSettings.Get returns null for a missing key; concatenating null below then
                // leaves only the decrypted text.
                ConnectionString = ConfigurationManager.AppSettings.Get("SqlDb.ConnectionString");
                string encryptedPwd = ConfigurationManager.AppSettings["SqlDb.ConnectionString.Encrypted"];
                if (encryptedPwd != null)
                {
                    // The decrypted text is appended directly with no separator, so the plain
                    // setting must end exactly where the decrypted part continues it.
                    ConnectionString = ConnectionString + Encryption.DecryptText(string.Format("{0}", encryptedPwd));
                }
                // A missing key falls back to 30 seconds; a value that is present but not numeric
                // makes Convert.ToInt32 throw a FormatException.
                if (ConfigurationManager.AppSettings.Get("SqlDb.CommandTimeout") != null)
                {
                    CommandTimeout = Convert.ToInt32(ConfigurationManager.AppSettings.Get("SqlDb.CommandTimeout"));
                }
                else
                {
                    CommandTimeout = 30;
                }
            }
            else if (dbType == DatabaseType.DBIsam)
            {
                // ReplaceConstants expands placeholders such as {$StartupPath} in the configured
                // path before it is used.
                var dbPath = GlobalInfo.ReplaceConstants(ConfigurationManager.AppSettings.Get("DBPath"));
                // Starts from a file DSN whose path also comes from settings, then layers
                // driver-specific keys on top of it.
                connectionStringBuilder =
                    new OdbcConnectionStringBuilder(
                        string.Format("filedsn={0}",
                                      GlobalInfo.ReplaceConstants(ConfigurationManager.AppSettings.Get(
                                          "DataBaseDNSPath"))));
                // Both private-directory keys point at the Temp folder under the startup path.
                connectionStringBuilder.Add("PrivateDirectory",
                                            GlobalInfo.ReplaceConstants("{$StartupPath}\\Temp\\"));
                connectionStringBuilder.Add("MRUPrivateDirectory1",
                                            GlobalInfo.ReplaceConstants("{$StartupPath}\\Temp\\"));

                // CatalogName and MRUDatabase2 both receive the same expanded database path.
                connectionStringBuilder.Add("CatalogName", dbPath);
                connectionStringBuilder.Add("MRUDatabase2", dbPath);
                // The credential and table-password entries are fixed here rather than read from
                // settings.
                connectionStringBuilder.Add("UID", "admin");
                connectionStringBuilder.Add("PWD", "");
                connectionStringBuilder.Add("TablePassword1", "TABLE_PASSWORD");

                // This branch leaves CommandTimeout as it was; on a first Init it is still 0,
                // which ADO.NET treats as no time limit.
                ConnectionString = connectionStringBuilder.ToString();
            }
        }

        /// <summary>
        /// Opens a transaction on the shared ConnectionString.
        /// </summary>
        public static DbTransaction BeginTransaction()
        {
            return BeginTransaction(ConnectionString);
        }

        /// <summary>
        /// The caller owns the opened connection through the returned transaction and must end it
        /// with CommitTransaction or RollbackTransaction, which are the only methods here that
        /// close it.
        /// </summary>
        public static DbTransaction BeginTransaction(string connectionString)
        {
            DbConnection connection = null;
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                connection = new SqlConnection(connectionString);
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                connection = new OdbcConnection(connectionString);
            }
            connection.Open();
            // Uses the provider's default isolation level, which is ReadCommitted on SQL Server.
            DbTransaction trans = connection.BeginTransaction();
            return trans;
        }

        /// <summary>
        /// Commits first and then closes the connection the transaction was opened on; the
        /// connection is taken before the commit, after which the transaction no longer holds it.
        /// </summary>
        public static void CommitTransaction(DbTransaction trans)
        {
            DbConnection connection = trans.Connection;
            trans.Commit();
            if (connection != null)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Rolls back and closes the connection the transaction was opened on, for either database
        /// type.
        /// </summary>
        public static void RollbackTransaction(DbTransaction trans)
        {
            DbConnection connection = trans.Connection;
            trans.Rollback();
            if (connection != null)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Runs command text without a transaction.
        /// </summary>
        public static int ExecuteCommand(string commandText, params DbParameter[] parameters)
        {
            return ExecuteCommand(commandText, null, parameters);
        }

        /// <summary>
        /// Treats commandText as plain SQL text rather than a stored procedure name.
        /// </summary>
        public static int ExecuteCommand(string commandText, DbTransaction transaction, params DbParameter[] parameters)
        {
            return ExecuteCommand(commandText, CommandType.Text, transaction, parameters);
        }

        /// <summary>
        /// Returns the count from ExecuteNonQuery, which is -1 on SQL Server when no rows are
        /// counted (for example under SET NOCOUNT ON).
        /// </summary>
        public static int ExecuteCommand(string commandText, CommandType commandType, DbTransaction transaction,
                                         params DbParameter[] parameters)
        {
            int result = 0;
            DbCommand command = null;
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                command = new SqlCommand(commandText);
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                command = new OdbcCommand(commandText);
            }
            command.CommandTimeout = SqlDb.CommandTimeout;
            command.CommandType = commandType;
            // Parameters are attached before LogCommand so the logged script includes their
            // declare and set lines.
            AssignParameters(command, parameters);

            LogCommand(command);

            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                // Without a caller transaction the statement runs in its own transaction, so a
                // batch of several statements commits or rolls back as a whole.
                if (transaction == null)
                {
                    using (DbConnection connection = new SqlConnection(ConnectionString))
                    {
                        command.Connection = connection;
                        try
                        {
                            connection.Open();
                            command.Transaction = connection.BeginTransaction();
                            result = command.ExecuteNonQuery();
                            command.Transaction.Commit();
                        }
                        catch
                        {
                            // If Open or BeginTransaction itself failed, Transaction is still
                            // null, so only the original exception is rethrown.
                            if (command.Transaction != null)
                            {
                                command.Transaction.Rollback();
                            }
                            throw;
                        }
                        finally
                        {
                            connection.Close();
                        }
                    }
                }
                else
                {
                    // The caller's transaction is used as is; it is neither committed nor closed
                    // here.
                    command.Transaction = transaction;
                    command.Connection = transaction.Connection;
                    result = command.ExecuteNonQuery();
                }
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                // As on SQL Server, a caller transaction lends its connection and is left open.
                if (transaction == null)
                {
                    // No transaction is started on this path, so the statement runs under the ODBC
                    // driver's default autocommit mode and the using block closes the connection
                    // afterwards.
                    using (DbConnection connection = new OdbcConnection(ConnectionString))
                    {
                        command.Connection = connection;
                        connection.Open();
                        result = command.ExecuteNonQuery();
                    }
                }
                else
                {
                    command.Connection = transaction.Connection;
                    command.Transaction = transaction;
                    result = command.ExecuteNonQuery();
                }
            }

            return result;
        }

        public static DbDataReader ExecuteReader(string commandText, params DbParameter[] parameters)
        {
            return ExecuteReader(commandText, null, parameters);
        }

        public static DbDataReader ExecuteReader(string commandText, DbTransaction transaction,
                                                 params DbParameter[] parameters)
        {
            return ExecuteReader(commandText, CommandType.Text, transaction, parameters);
        }

        /// <summary>
        /// Returns an open reader that the caller must dispose to release its connection.
        /// </summary>
        public static DbDataReader ExecuteReader(string commandText, CommandType commandType, DbTransaction transaction,
                                                 params DbParameter[] parameters)
        {
            DbCommand command = null;

            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                command = new SqlCommand(commandText);
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                command = new OdbcCommand(commandText);
            }
            command.CommandTimeout = CommandTimeout;
            command.CommandType = commandType;
            AssignParameters(command, parameters);

            LogCommand(command);

            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                if (transaction == null)
                {
                    // CloseConnection ties this new connection to the reader, so disposing the
                    // reader is the only thing that closes it; an exception from ExecuteReader
                    // leaves it unclosed.
                    DbConnection connection = new SqlConnection(SqlDb.ConnectionString);
                    command.Connection = connection;
                    connection.Open();
                    return command.ExecuteReader(CommandBehavior.CloseConnection);
                }
                // On a caller transaction the connection stays open after the reader closes, and
                // the reader should be closed before that connection runs another command or the
                // transaction is ended.
                command.Transaction = transaction;
                command.Connection = transaction.Connection;
                return command.ExecuteReader();
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                if (transaction != null)
                {
                    command.Connection = transaction.Connection;
                    command.Transaction = transaction;
                    return command.ExecuteReader();
                }
                // Same connection handling as the SQL Server path, with the transaction case
                // checked first.
                var connection = new OdbcConnection(ConnectionString);
                command.Connection = connection;
                connection.Open();
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            return null;
        }

        public static DataSet ExecuteDataSet(string commandText, params DbParameter[] parameters)
        {
            return ExecuteDataSet(commandText, null, parameters);
        }

        public static DataSet ExecuteDataSet(string commandText, DbTransaction transaction,
                                             params DbParameter[] parameters)
        {
            return ExecuteDataSet(commandText, CommandType.Text, transaction, parameters);
        }

        /// <summary>
        /// Loads every result set of the command into a new DataSet; several result sets become
        /// tables named Table, Table1 and so on.
        /// </summary>
        public static DataSet ExecuteDataSet(string commandText, CommandType commandType, DbTransaction transaction,
                                             params DbParameter[] parameters)
        {
            var dataSet = new DataSet();
            DbCommand command = null;
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                command = new SqlCommand(commandText);
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                command = new OdbcCommand(commandText);
            }
            command.CommandTimeout = CommandTimeout;
            command.CommandType = commandType;
            AssignParameters(command, parameters);

            LogCommand(command);

            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                if (transaction == null)
                {
                    using (DbConnection connection = new SqlConnection(ConnectionString))
                    {
                        command.Connection = connection;
                        connection.Open();
                        // Fill finds the connection already open and leaves it open; the using
                        // block around it closes it afterwards.
                        using (DbDataAdapter da = new SqlDataAdapter((SqlCommand)command))
                        {
                            da.Fill(dataSet);
                        }
                        connection.Close();
                    }
                }
                else
                {
                    command.Transaction = transaction;
                    command.Connection = transaction.Connection;
                    // Fill runs on the caller's transaction connection, which stays open for the
                    // caller's next step.
                    using (DbDataAdapter dataAdapter = new SqlDataAdapter((SqlCommand)command))
                    {
                        dataAdapter.Fill(dataSet);
                    }
                }
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                if (transaction == null)
                {
                    // Same fill pattern as the SQL Server branch, with the command cast to
                    // OdbcCommand so the ODBC adapter accepts it.
                    using (OdbcConnection connection = new OdbcConnection(ConnectionString))
                    {
                        command.Connection = connection;
                        connection.Open();
                        using (DbDataAdapter da = new OdbcDataAdapter((OdbcCommand)command))
                        {
                            da.Fill(dataSet);
                        }
                    }
                }
                else
                {
                    command.Connection = transaction.Connection;
                    command.Transaction = transaction;
                    using (DbDataAdapter da = new OdbcDataAdapter((OdbcCommand)command))
                    {
                        da.Fill(dataSet);
                    }
                }
            }
            return dataSet;
        }

        public static object ExecuteScalar(string commandText, params DbParameter[] parameters)
        {
            return ExecuteScalar(commandText, null, parameters);
        }

        public static object ExecuteScalar(string commandText, DbTransaction transaction, params DbParameter[] parameters)
        {
            return ExecuteScalar(commandText, CommandType.Text, transaction, parameters);
        }

        /// <summary>
        /// Returns the first column of the first row; null when the command returns no rows and
        /// DBNull.Value when that cell is NULL.
        /// </summary>
        public static object ExecuteScalar(string commandText, CommandType commandType, DbTransaction transaction,
                                           params DbParameter[] parameters)
        {
            object result = null;
            DbCommand command = null;
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                command = new SqlCommand(commandText);
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                command = new OdbcCommand(commandText);
            }
            command.CommandTimeout = CommandTimeout;
            command.CommandType = commandType;

            AssignParameters(command, parameters);
            LogCommand(command);

            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                if (transaction == null)
                {
                    using (DbConnection connection = new SqlConnection(ConnectionString))
                    {
                        command.Connection = connection;
                        connection.Open();
                        result = command.ExecuteScalar();
                        connection.Close();
                    }
                }
                else
                {
                    command.Transaction = transaction;
                    command.Connection = transaction.Connection;
                    result = command.ExecuteScalar();
                }
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                if (transaction == null)
                {
                    using (DbConnection connection = new OdbcConnection(ConnectionString))
                    {
                        command.Connection = connection;
                        connection.Open();
                        result = command.ExecuteScalar();
                    }
                }
                else
                {
                    command.Connection = transaction.Connection;
                    command.Transaction = transaction;
                    result = command.ExecuteScalar();
                }
            }
            return result;
        }

        /// <summary>
        /// Adds the caller's own parameter objects to the command, so changes made here are seen by
        /// the caller.
        /// </summary>
        private static void AssignParameters(DbCommand command, params DbParameter[] parameters)
        {
            foreach (DbParameter p in parameters)
            {
                // A parameter whose Value is null is treated by ADO.NET as not supplied, so it is
                // replaced with DBNull.Value to send a database NULL.
                if (p.Value == null)
                {
                    p.Value = DBNull.Value;
                }

                // The parameter now belongs to this command's collection; SqlClient refuses to add
                // a SqlParameter that already belongs to another command's collection, so callers
                // pass new parameter objects on each call.
                command.Parameters.Add(p);
            }
        }

        /// <summary>
        /// Looks the column up by name on each call; GetOrdinal throws IndexOutOfRangeException
        /// when no column has that name.
        /// </summary>
        public static bool IsReaderValueDBNull(DbDataReader reader, string name)
        {
            return reader.IsDBNull(reader.GetOrdinal(name));
        }

        /// <summary>
        /// Returns DBNull.Value, not null, for a NULL column.
        /// </summary>
        public static object GetReaderValue(DbDataReader reader, string name)
        {
            return reader.GetValue(reader.GetOrdinal(name));
        }

        /// <summary>
        /// Wraps the value in single quotes and doubles any quote inside it, so it's becomes
        /// 'it''s'; a null value throws a NullReferenceException.
        /// </summary>
        public static string GetSqlParamString(string value)
        {
            return string.Format("'{0}'", value.Replace("'", "''"));
        }

        /// <summary>
        /// Writes a script-like block between dashed lines: a declare and a set line for each
        /// parameter, then either an exec line for a stored procedure or the raw command text.
        /// </summary>
        private static void LogCommand(DbCommand command)
        {
            if (LoggingEnabled && Log != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("-------------------------------------------------------------");
                foreach (DbParameter p in command.Parameters)
                {
                    // The declared type is the DbType enum name, such as Int32 or String, not a
                    // SQL Server type name.
                    sb.AppendFormat("declare {0} {1} {2}", p.ParameterName, p.DbType.ToString(), Environment.NewLine);
                    sb.AppendFormat("set {0} = {1} {2}", p.ParameterName, GetFormattedValue(p), Environment.NewLine);
                }
                sb.AppendLine();
                // For a procedure GetItem with parameters @Id and @Name, the list builds as "@Id,
                // @Name, " and TrimEnd removes the trailing comma and space, giving "exec GetItem
                // @Id, @Name".
                if (command.CommandType == CommandType.StoredProcedure)
                {
                    string paramList = "";
                    foreach (DbParameter p in command.Parameters)
                    {
                        paramList = paramList + p.ParameterName + ", ";
                    }
                    sb.AppendFormat("exec {0} {1} {2}", command.CommandText,
                                    paramList.TrimEnd(new char[] { ' ', ',' }), Environment.NewLine);
                }
                else
                {
                    sb.AppendLine(command.CommandText);
                }
                sb.AppendLine();
                sb.AppendLine("-------------------------------------------------------------");
                Log.WriteLine(sb.ToString());
            }
        }

        /// <summary>
        /// Renders a parameter value as a literal for the log only; the result is never sent to the
        /// database.
        /// </summary>
        private static string GetFormattedValue(DbParameter p)
        {
            // This default stays for null or DBNull values, output and return-value parameters,
            // types not listed in the switch, and any exception swallowed below.
            string result = "null";
            if (GlobalInfo.DatabaseType == DatabaseType.SQLServer)
            {
                // Any exception here, including a failed cast or conversion, is swallowed so
                // logging cannot stop the command from running.
                try
                {
                    if (p.Value != null && !DBNull.Value.Equals(p.Value))
                    {
                        if (p.Direction != ParameterDirection.Output && p.Direction != ParameterDirection.ReturnValue)
                        {
                            // Switching on SqlDbType needs a SqlParameter; any other parameter
                            // type fails this cast and the value logs as null.
                            SqlParameter sqlParam = (SqlParameter)p;
                            switch (sqlParam.SqlDbType)
                            {
                                case SqlDbType.Bit:
                                    // Bit values log as 1 or 0, the way T-SQL writes them.
                                    result = Convert.ToBoolean(sqlParam.Value) ? "1" : "0";
                                    break;
                                case SqlDbType.DateTime:
                                case SqlDbType.SmallDateTime:
                                case SqlDbType.Date:
                                case SqlDbType.Time:
                                case SqlDbType.DateTime2:
                                case SqlDbType.DateTimeOffset:
                                    // The en-US culture supplies the "/" date separator, so a value
                                    // logs as '2020/01/31 14:05:00' whatever the machine culture is.
                                    result = string.Format(CultureInfo.GetCultureInfo("en-US"),
                                        "'{0:yyyy/MM/dd HH:mm:ss}'", sqlParam.Value);
                                    break;
                                case SqlDbType.Binary:
                                case SqlDbType.Image:
                                case SqlDbType.Timestamp:
                                case SqlDbType.VarBinary:
                                case SqlDbType.Variant:
                                case SqlDbType.Udt:
                                case SqlDbType.Structured:
                                    result = string.Format("null /* {0} */", sqlParam.Value);
                                    break;
                                case SqlDbType.BigInt:
                                case SqlDbType.Decimal:
                                case SqlDbType.Float:
                                case SqlDbType.Int:
                                case SqlDbType.Money:
                                case SqlDbType.Real:
                                case SqlDbType.SmallInt:
                                case SqlDbType.SmallMoney:
                                case SqlDbType.TinyInt:
                                    // The en-US number format keeps a period as the decimal
                                    // separator, so 3.5 logs as 3.5 even on a machine whose
                                    // culture uses a comma.
                                    result = string.Format(CultureInfo.GetCultureInfo("en-US").NumberFormat, "{0}",
                                        sqlParam.Value);
                                    break;
                                case SqlDbType.Char:
                                case SqlDbType.NChar:
                                case SqlDbType.NText:
                                case SqlDbType.NVarChar:
                                case SqlDbType.UniqueIdentifier:
                                case SqlDbType.Text:
                                case SqlDbType.VarChar:
                                case SqlDbType.Xml:
                                    // Text values are quoted, but quotes inside the value are
                                    // written unchanged.
                                    result = string.Format("'{0}'", sqlParam.Value);
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            else if (GlobalInfo.DatabaseType == DatabaseType.DBIsam)
            {
                try
                {
                    if (p.Value != null && !DBNull.Value.Equals(p.Value))
                    {
                        if (p.Direction != ParameterDirection.Output && p.Direction != ParameterDirection.ReturnValue)
                        {
                            // This branch switches on the generic DbType, because Odbc parameters
                            // carry no SqlDbType.
                            switch (p.DbType)
                            {
                                case DbType.Boolean:
                                    result = Convert.ToBoolean(p.Value) ? "1" : "0";
                                    break;
                                case DbType.Date:
                                case DbType.DateTime:
                                case DbType.Time:
                                case DbType.DateTime2:
                                case DbType.DateTimeOffset:
                                    result = string.Format(CultureInfo.GetCultureInfo("en-US"),
                                        "'{0:yyyy/MM/dd HH:mm:ss}'", p.Value);
                                    break;
                                case DbType.Binary:
                                case DbType.Byte:
                                case DbType.Object:
                                    result = string.Format("null /* {0} */", p.Value);
                                    break;
                                case DbType.Decimal:
                                case DbType.Double:
                                case DbType.Int16:
                                case DbType.Int32:
                                case DbType.Int64:
                                case DbType.UInt16:
                                case DbType.UInt32:
                                case DbType.UInt64:
                                    // As in the SQL Server branch, en-US formatting keeps the
                                    // period as the decimal separator.
                                    result = string.Format(CultureInfo.GetCultureInfo("en-US").NumberFormat, "{0}", p.Value);
                                    break;
                                case DbType.AnsiString:
                                case DbType.Guid:
                                case DbType.String:
                                case DbType.AnsiStringFixedLength:
                                case DbType.StringFixedLength:
                                    result = string.Format("'{0}'", p.Value);
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            // Returns the text built above, or the default null when no branch set one.
            return result;
        }
    }
}
