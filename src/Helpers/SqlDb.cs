/*
 * Wraps ADO.NET access to one SQL Server database in static helpers that run text or
 * stored-procedure commands as non-queries, readers, DataSets or scalars. The static constructor
 * fills the shared connection string and timeout from the application settings. Every call reads
 * these shared fields, so changing ConnectionString or CommandTimeout affects all later calls.
 * Each Execute method has a short overload chain that ends in one method: it builds the command,
 * maps null parameter values to DBNull, logs the command, then opens its own connection or uses
 * the connection of a transaction from BeginTransaction. A transaction from BeginTransaction must
 * be ended with CommitTransaction or RollbackTransaction, which also close its connection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;


namespace LorvoNia.Helpers
{
	/// <summary>
	/// Description of SqlDb.
	/// </summary>
	public static class SqlDb
	{
		#region private members
		
		static string connectionString;
		/// <summary>
		/// Seconds applied to each command built here; 30 unless the SqlDb.CommandTimeout setting
		/// is present.
		/// </summary>
		static int commandTimeout;
		static bool loggingEnabled;
		/// <summary>
		/// Destination for LogCommand output; nothing is written while it is null, even with
		/// logging enabled.
		/// </summary>
		static TextWriter log;
		
		#endregion
		
		#region constructor / destructor
		
		/// <summary>
		/// Runs once, before the first use of SqlDb. A non-numeric SqlDb.CommandTimeout setting
		/// makes Convert.ToInt32 throw here, and every use of the class then fails with
		/// TypeInitializationException.
		/// </summary>
		static SqlDb()
		{
			// - Read ConnectionString from the Application-config file
			connectionString = ConfigurationManager.AppSettings.Get("SqlDb.ConnectionString");
			
			// When this setting exists, the text returned by Encryption.DecryptText for it is
			// appended to the plain ConnectionString setting. If the plain setting is absent, the
			// appended text alone becomes the connection string, because null concatenated with a
			// string gives that string.
			string encConnectionStringSecretPart = ConfigurationManager.AppSettings["SqlDb.ConnectionString.Encrypted"];
			if (null != encConnectionStringSecretPart)
			{
				connectionString += Encryption.DecryptText(string.Format("{0}", encConnectionStringSecretPart));
			}

			// - Read CommandTimeout from the Application-config file
			if (ConfigurationManager.AppSettings.Get("SqlDb.CommandTimeout") != null)
				commandTimeout = Convert.ToInt32(ConfigurationManager.AppSettings.Get("SqlDb.CommandTimeout"));
			else
				commandTimeout = 30;
			
			// - set the default log-endpoint
			loggingEnabled = false;
			// Logging stays off until a caller sets both LoggingEnabled and Log.
			log = null;
		}
		
		#endregion
		
		#region public properties
		
		public static string ConnectionString {
			get { return connectionString;	}
			set { connectionString = value; }
		}
		
		public static int CommandTimeout {
			get { return commandTimeout; }
			set { commandTimeout = value; }
		}
		
		public static bool LoggingEnabled {
			get { return loggingEnabled; }
			set { loggingEnabled = value; }
		}

		public static TextWriter Log {
			get { return log; }
			set { log = value; }
		}
		#endregion
		
		/// <summary>
		/// begin an database transaction
		/// </summary>
		public static SqlTransaction BeginTransaction()
		{
			return BeginTransaction(connectionString);
		}
		
		/// <summary>
		/// begin an database transaction
		/// </summary>
		public static SqlTransaction BeginTransaction(string connectionString)
		{
			// The opened connection is reachable only through trans.Connection. The Execute
			// overloads that take this transaction run on it, and CommitTransaction or
			// RollbackTransaction closes it.
			SqlConnection connection = new SqlConnection(connectionString);
			connection.Open();
			SqlTransaction trans = connection.BeginTransaction();
			return trans;
		}
		
		/// <summary>
		/// commit an database transaction
		/// </summary>
		public static void CommitTransaction(SqlTransaction trans)
		{
			// Commit must run before the connection is closed, because closing a connection with a
			// pending transaction rolls that transaction back. The connection is taken first, as
			// the transaction no longer holds it after the commit.
			SqlConnection connection = trans.Connection;
			trans.Commit();
			if (connection != null)
				connection.Close();
		}
		
		/// <summary>
		/// rollback an database transaction
		/// </summary>
		public static void RollbackTransaction(SqlTransaction trans)
		{
			// Taken before Rollback for the same reason as in CommitTransaction: after the
			// rollback the transaction no longer refers to its connection.
			SqlConnection connection = trans.Connection;
			trans.Rollback();
			if (connection != null)
				connection.Close();
		}
		
		/// <summary>
		/// execute a command (insert/delete)
		/// </summary>
		public static int ExecuteCommand(string commandText, params SqlParameter[] parameters)
		{
			return ExecuteCommand(commandText, null, parameters);
		}
		
		/// <summary>
		/// execute a command (insert/delete)
		/// </summary>
		public static int ExecuteCommand(string commandText, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			return ExecuteCommand(commandText, CommandType.Text, transaction, parameters);
		}
		
		/// <summary>
		/// execute a command (insert/delete)
		/// </summary>
		public static int ExecuteCommand(string commandText, CommandType commandType, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			// ExecuteNonQuery returns the rows affected by INSERT, UPDATE and DELETE statements
			// and -1 for other statements.
			int result = 0;
			SqlCommand command = new SqlCommand(commandText);
			command.CommandTimeout = commandTimeout;
			command.CommandType = commandType;
			
			AssignParameters(command, parameters);
			LogCommand(command);
			
			// Without a caller transaction, the command gets its own connection and a local
			// transaction. That transaction is committed only if ExecuteNonQuery succeeds, so a
			// failing batch is rolled back as a whole.
			if (transaction == null)
			{
				SqlConnection connection = new SqlConnection(connectionString);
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
					// Transaction is still null when Open or BeginTransaction threw, so there is
					// nothing to roll back; the original exception is rethrown in every case.
					if (command.Transaction != null)
						command.Transaction.Rollback();
					throw;
				}
				finally
				{
					connection.Close();
				}
			}
			else
			{
				// Nothing is committed here; the changes become permanent only when the caller
				// passes the transaction to CommitTransaction.
				command.Transaction = transaction;
				command.Connection = transaction.Connection;
				
				result = command.ExecuteNonQuery();
			}
			
			return result;
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static SqlDataReader ExecuteReader(string commandText, params SqlParameter[] parameters)
		{
			return ExecuteReader(commandText, null, parameters);
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static SqlDataReader ExecuteReader(string commandText, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			return ExecuteReader(commandText, CommandType.Text, transaction, parameters);
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static SqlDataReader ExecuteReader(string commandText, CommandType commandType, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			SqlCommand command = new SqlCommand(commandText);
			command.CommandTimeout = commandTimeout;
			command.CommandType = commandType;
			
			AssignParameters(command, parameters);
			LogCommand(command);
			
			// The reader returned here holds an open connection. With
			// CommandBehavior.CloseConnection, closing or disposing the reader closes that
			// connection, so the caller must close the reader.
			if (transaction == null)
			{
				SqlConnection connection = new SqlConnection(connectionString);
				command.Connection = connection;
				connection.Open();

				// - I don't close the connection (because I return the reader!)
				return command.ExecuteReader(CommandBehavior.CloseConnection);
			}
			
			else
			{
				// Here the connection belongs to the transaction and stays open after the reader
				// is closed. Unless the connection string enables MARS, a connection allows only
				// one open reader, so this reader must be closed before the next command on the
				// transaction.
				command.Transaction = transaction;
				command.Connection = transaction.Connection;
				
				return command.ExecuteReader();
			}
		}

		/// <summary>
		/// execute a select-command
		/// </summary>
		public static DataSet ExecuteDataSet(string commandText, params SqlParameter[] parameters)
		{
			return ExecuteDataSet(commandText, null, parameters);
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static DataSet ExecuteDataSet(string commandText, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			return ExecuteDataSet(commandText, CommandType.Text, transaction, parameters);
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static DataSet ExecuteDataSet(string commandText, CommandType commandType, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			// Fill adds one DataTable per result set, so a batch with two SELECT statements yields
			// Tables[0] and Tables[1].
			DataSet result = new DataSet();
			SqlCommand command = new SqlCommand(commandText);
			command.CommandTimeout = commandTimeout;
			command.CommandType = commandType;
			
			AssignParameters(command, parameters);
			LogCommand(command);
			
			if (transaction == null)
			{
				SqlConnection connection = new SqlConnection(connectionString);
				try
				{
					command.Connection = connection;
					connection.Open();
					
					using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
						dataAdapter.Fill(result);
				}
				finally
				{
					// Fill leaves a connection it did not open itself open, so the connection is
					// closed here, also when Fill throws.
					connection.Close();
					connection.Dispose();
				}
			}
			else
			{
				command.Transaction = transaction;
				command.Connection = transaction.Connection;

				using (SqlDataAdapter dataAdapter = new SqlDataAdapter(command))
					dataAdapter.Fill(result);
			}
			
			return result;
		}
		
		
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static object ExecuteScalar(string commandText, params SqlParameter[] parameters)
		{
			return ExecuteScalar(commandText, null, parameters);
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static object ExecuteScalar(string commandText, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			return ExecuteScalar(commandText, CommandType.Text, transaction, parameters);
		}
		
		/// <summary>
		/// execute a select-command
		/// </summary>
		public static object ExecuteScalar(string commandText, CommandType commandType, SqlTransaction transaction, params SqlParameter[] parameters)
		{
			// ExecuteScalar yields the first column of the first row. val stays null when no row
			// is returned and is DBNull.Value when that column holds SQL NULL.
			object val = null;
			
			using (SqlCommand command = new SqlCommand(commandText))
			{
				command.CommandTimeout = commandTimeout;
				command.CommandType = commandType;
				
				AssignParameters(command, parameters);
				LogCommand(command);
				
				if (transaction == null)
				{
					SqlConnection connection = new SqlConnection(connectionString);
					command.Connection = connection;
					try
					{
						connection.Open();
						val = command.ExecuteScalar();
					}
					finally
					{
						connection.Close();
					}
				}
				else
				{
					command.Transaction  = transaction;
					command.Connection = transaction.Connection;
					val = command.ExecuteScalar();
				}
			}
			return val;
		}
		
		private static void AssignParameters(SqlCommand command, params SqlParameter[] parameters)
		{
			// Calling with no parameters gives an empty array and adds nothing; an explicit null
			// array makes foreach throw NullReferenceException.
			foreach (SqlParameter param in parameters)
			{
				// The replacement is made on the caller's SqlParameter object itself, so SQL
				// receives NULL instead of treating the parameter as not supplied.
				if (param.Value == null) param.Value = DBNull.Value;
				command.Parameters.Add(param);
			}
		}
	
		#region Reader-Methods

		public static bool IsReaderValueDBNull(SqlDataReader reader, string name)
		{
			// GetOrdinal throws IndexOutOfRangeException when the current result set has no column
			// with this name. Both reader helpers therefore need an existing column name.
			return reader.IsDBNull(reader.GetOrdinal(name));
		}
		
		public static object GetReaderValue(SqlDataReader reader, string name)
		{
			// A SQL NULL column comes back as DBNull.Value, not null.
			return reader.GetValue(reader.GetOrdinal(name));
		}
		
		#endregion

		public static string GetSqlParamString(string value)
		{
			// Doubles every single quote and wraps the result in quotes, so O'Brien becomes
			// 'O''Brien'. A null value throws NullReferenceException.
			return string.Format("'{0}'", value.Replace("'","''"));
		}
		
		/// <summary>
		/// Writes a script-like block to Log: a declare line and a set line for each parameter,
		/// then either an exec line for stored procedures or the command text. Output and
		/// return-value parameters always show null.
		/// </summary>
		private static void LogCommand(SqlCommand command)
		{
			if (loggingEnabled && log != null)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("-------------------------------------------------------------");
				
				foreach(SqlParameter p in command.Parameters)
				{
					// The SqlDbType enum name is written as the type, for example "declare @id
					// Int".
					sb.AppendFormat("declare {0} {1} {2}",p.ParameterName, p.SqlDbType, Environment.NewLine);
					sb.AppendFormat("set {0} = {1} {2}",p.ParameterName, GetFormattedValue(p), Environment.NewLine);
				}
				sb.AppendLine();
				
				if (command.CommandType == CommandType.StoredProcedure)
				{
					string parameters = "";
					foreach(SqlParameter p in command.Parameters)
					{
						parameters += p.ParameterName + ", ";
					}
					// For parameters @a and @b the loop builds "@a, @b, ", and TrimEnd strips the
					// trailing comma and space, giving "exec dbo.Proc @a, @b".
					sb.AppendFormat("exec {0} {1} {2}", command.CommandText, parameters.TrimEnd(' ',','), Environment.NewLine);
				}
				else
				{
					sb.AppendLine(command.CommandText);
				}
				
				sb.AppendLine();
				sb.AppendLine("-------------------------------------------------------------");
	
				log.WriteLine(sb.ToString());
			}
		}
		
      private static string GetFormattedValue(SqlParameter p)
      {
          // Stays "null" for null or DBNull values, for Output and ReturnValue parameters and for
          // types not listed below. It also stays "null" when formatting throws, because the catch
          // keeps this value.
          string val = "null";
          try
          {
              // en-US keeps '.' as the decimal point and '/' as the date separator, so 1234.5 is
              // logged as 1234.5 whatever the UI culture is.
              CultureInfo usCulture = CultureInfo.GetCultureInfo("en-US");
              
              if (p.Value != null && !DBNull.Value.Equals(p.Value) && p.Direction != ParameterDirection.Output && p.Direction != ParameterDirection.ReturnValue)
              {
                  switch (p.SqlDbType)
                  {
                      case SqlDbType.BigInt:
                      case SqlDbType.Decimal:
                      case SqlDbType.Float:
                      case SqlDbType.Int:
                      case SqlDbType.Money:
                      case SqlDbType.Real:
                      case SqlDbType.SmallInt:
                      case SqlDbType.SmallMoney:
                      case SqlDbType.TinyInt:
                          val = string.Format(usCulture.NumberFormat, "{0}", p.Value);
                          break;

                      case SqlDbType.Bit:
                          // Convert.ToBoolean accepts bool and numeric values, so true or 5 logs
                          // 1, and false or 0 logs 0.
                          if(Convert.ToBoolean(p.Value))
                              val = "1";
                          else
                              val = "0";
                          break;

                      case SqlDbType.Binary:
                      case SqlDbType.Image:
                      case SqlDbType.Timestamp:
                      case SqlDbType.VarBinary:
                      case SqlDbType.Variant:
                      case SqlDbType.Udt:
					  case SqlDbType.Structured:
                          val = string.Format("null /* {0} */", p.Value);
                          break;

                      case SqlDbType.DateTime:
                      case SqlDbType.SmallDateTime:
					  case SqlDbType.Date:
        			  case SqlDbType.Time:
					  case SqlDbType.DateTime2:
					  case SqlDbType.DateTimeOffset:
					  	// Seconds are the smallest unit shown; fractions of a second are dropped
					  	// from the logged value.
					  	val = string.Format(usCulture,"'{0:yyyy/MM/dd HH:mm:ss}'", p.Value);
                          break;
                      case SqlDbType.Char:
                      case SqlDbType.NChar:
                      case SqlDbType.NText:
                      case SqlDbType.NVarChar:
                      case SqlDbType.UniqueIdentifier:
                      case SqlDbType.Text:
                      case SqlDbType.VarChar:
					  case SqlDbType.Xml:
                          // Strings and GUIDs are written inside the quotes as they are, without
                          // the quote doubling of GetSqlParamString.
                          val = string.Format("'{0}'", p.Value);
                          break;
                  }
              }

          }
          catch (Exception)
          { }

          return val;
      }
	}
}
