using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace LorvoNia.Helpers
{
    public static class MyDBISAMDb
    {
        public static OdbcConnectionStringBuilder connectionStringBuilder { get; set; }
        public static string ConnectionString { get; set; }
        
        /// <summary>
        /// Comando timeout.
        /// </summary>
        public static int CommandTimeout { get; set; }

        /// <summary>
        /// Identifica se o log esta ativo ou nao.
        /// </summary>
        public static bool LoggingEnabled { get; set; }

        /// <summary>
        /// Container onde os comandos estao sendo jogados.
        /// </summary>
        public static TextWriter Log { get; set; }

        /// <summary>
        /// The static constructor runs on the first use of this class. If a setting is missing or
        /// ReplaceConstants throws, the error comes out as a TypeInitializationException, and every
        /// later use of the class fails in the same way.
        /// </summary>
        static MyDBISAMDb()
        {
            string DataBaseName = GlobalInfo.ReplaceConstants(ConfigurationManager.AppSettings.Get("DBPath"));

            // The base settings come from the file DSN. The keys added below are put in the
            // connection string on top of what the DSN file supplies.
            connectionStringBuilder = new OdbcConnectionStringBuilder(string.Format("filedsn={0}", GlobalInfo.ReplaceConstants(ConfigurationManager.AppSettings.Get("DataBaseDNSPath"))));
            connectionStringBuilder.Add("PrivateDirectory", GlobalInfo.ReplaceConstants("{$StartupPath}\\Temp\\"));
            connectionStringBuilder.Add("MRUPrivateDirectory1", GlobalInfo.ReplaceConstants("{$StartupPath}\\Temp\\"));
            connectionStringBuilder.Add("CatalogName", DataBaseName);
            connectionStringBuilder.Add("MRUDatabase2", DataBaseName);
            connectionStringBuilder.Add("UID", "admin");
            connectionStringBuilder.Add("PWD", "");
            connectionStringBuilder.Add("TablePassword1", "TABLE_PASSWORD_PLACEHOLDER");
            
            // ConnectionString is taken as a copy at this point. If connectionStringBuilder is
            // changed later, the commands do not see it unless ConnectionString is set again.
            ConnectionString = connectionStringBuilder.ToString();
            LoggingEnabled = false;
            Log = null;
        }

        /// <summary>
        /// Executa um commando.
        /// </summary>
        public static int ExecuteCommand(string commandText, params OdbcParameter[] parameters)
        {
            return ExecuteCommand(commandText, CommandType.Text, parameters);
        }

        /// <summary>
        /// Executa um commando.
        /// </summary>
        public static int ExecuteCommand(string commandText, CommandType commandType, params OdbcParameter[] parameters)
        {
            int affectedRecords = 0;
            
            // A new command and a new connection are made for every call. Nothing is shared
            // between calls, and the command itself is never disposed here.
            OdbcCommand command = new OdbcCommand(commandText);
            command.CommandType = commandType;

            AssignParameters(command, parameters);
            LogCommand(command);

            using (OdbcConnection conn = new OdbcConnection(ConnectionString))
            {
                command.Connection = conn;

                conn.Open();

                // The connection is closed when the using block ends, even if ExecuteNonQuery
                // throws.
                affectedRecords = command.ExecuteNonQuery();
            }

            return affectedRecords;
        }

        /// <summary>
        /// Executa um commando na transacao dada; a conexao dela continua aberta.
        /// </summary>
        public static int ExecuteCommand(string commandText, OdbcTransaction transaction, params OdbcParameter[] parameters)
        {
            OdbcCommand command = new OdbcCommand(commandText, transaction.Connection, transaction);

            AssignParameters(command, parameters);
            LogCommand(command);

            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// Executa uma consulta.
        /// </summary>
        public static OdbcDataReader ExecuteReader(string commandText, params OdbcParameter[] parameters)
        {
            return ExecuteReader(commandText, CommandType.Text, parameters);
        }

        /// <summary>
        /// Executa uma consulta.
        /// </summary>
        public static OdbcDataReader ExecuteReader(string commandText, CommandType commandType, params OdbcParameter[] parameters)
        {
            OdbcCommand command = new OdbcCommand(commandText);
            command.CommandType = commandType;

            AssignParameters(command, parameters);
            LogCommand(command);

            // The connection is deliberately kept outside a using block: disposing it here would
            // close it before the caller could read any row.
            OdbcConnection conn = new OdbcConnection(ConnectionString);
            command.Connection = conn;

            conn.Open();
            // CommandBehavior.CloseConnection ties the connection's lifetime to the returned
            // reader, so the caller must dispose or close the reader; that is the only thing that
            // closes this connection, because it is not wrapped in a using block here.
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Preenche um DataSet com o resultado de uma consulta.
        /// </summary>
        public static DataSet ExecuteDataSet(string commandText, params OdbcParameter[] parameters)
        {
            return ExecuteDataSet(commandText, CommandType.Text, parameters);
        }

        /// <summary>
        /// Preenche um DataSet com o resultado de uma consulta.
        /// </summary>
        public static DataSet ExecuteDataSet(string commandText, CommandType commandType, params OdbcParameter[] parameters)
        {
            DataSet ds = new DataSet();

            OdbcCommand command = new OdbcCommand(commandText);
            command.CommandType = commandType;
            

            AssignParameters(command, parameters);
            LogCommand(command);

            using (OdbcConnection conn = new OdbcConnection(ConnectionString))
            {
                command.Connection = conn;

                conn.Open();

                using (OdbcDataAdapter da = new OdbcDataAdapter(command))
                {
                    // Fill adds one DataTable for each result set the command returns.
                    da.Fill(ds);
                }
            }

            return ds;
        }

        /// <summary>
        /// Retorna a primeira coluna da primeira linha do recordset obtido por uma query.
        /// </summary>
        public static object ExecuteScalar(string commandText, params OdbcParameter[] parameters)
        {
            return ExecuteScalar(commandText, CommandType.Text, parameters);
        }

        /// <summary>
        /// Retorna a primeira coluna da primeira linha do recordset obtido por uma query.
        /// </summary>
        public static object ExecuteScalar(string commandText, CommandType commandType, params OdbcParameter[] parameters)
        {
            object result = null;

            using (OdbcCommand command = new OdbcCommand(commandText))
            {
                command.CommandType = commandType;

                AssignParameters(command, parameters);
                LogCommand(command);

                using(OdbcConnection conn = new OdbcConnection(ConnectionString))
                {
                    command.Connection = conn;

                    conn.Open();
                    // Returns null when there are no rows, and DBNull.Value when the first column
                    // of the first row is NULL.
                    result = command.ExecuteScalar();
                }
            }

            return result;
        }

        /// <summary>
        /// Retorna a primeira coluna da primeira linha, lida na transacao dada.
        /// </summary>
        public static object ExecuteScalar(string commandText, OdbcTransaction transaction, params OdbcParameter[] parameters)
        {
            using (OdbcCommand command = new OdbcCommand(commandText, transaction.Connection, transaction))
            {
                AssignParameters(command, parameters);
                LogCommand(command);

                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Atribui parametros a um commando.
        /// </summary>
        private static void AssignParameters(OdbcCommand command, params OdbcParameter[] parameters)
        {
            // A null parameters array throws here, but calling with no parameters is fine, since
            // params then passes an empty array.
            foreach (OdbcParameter parameter in parameters)
            {
                // A parameter whose Value is null is given DBNull.Value instead, so that it is
                // sent as SQL NULL rather than being treated as having no value. The caller's
                // OdbcParameter object is changed in place.
                if (parameter.Value == null)
                {
                    parameter.Value = DBNull.Value;
                }

                // An OdbcParameter can belong to only one parameter collection at a time, so the
                // same instances cannot be passed to a second command while the first one still
                // holds them.
                command.Parameters.Add(parameter);
            }
        }

        /// <summary>
        /// Identifica se o campo da linha atual, de acordo com o tipo de dados é igual a DBNull.
        /// </summary>
        public static bool IsReaderValueDBNull(OdbcDataReader reader, string name)
        {
            // GetOrdinal throws IndexOutOfRangeException when no column has that name.
            return reader.IsDBNull(reader.GetOrdinal(name));
        }

        /// <summary>
        /// Retorna o valor do campo da linha atual, de acordo com o tipo de dados.
        /// </summary>
        public static object GetReaderValue(OdbcDataReader reader, string name)
        {
            return reader.GetValue(reader.GetOrdinal(name));
        }

        /// <summary>
        /// Gera a string de parametro a ser usada dentro de um SQL de acordo com o valor do parametro passado.
        /// </summary>
        public static string GetSqlParamString(string value)
        {
            // Every single quote is doubled and the result is wrapped in quotes. For example,
            // O'Brien becomes 'O''Brien'. A null value throws a NullReferenceException.
            return string.Format("'{0}'", value.Replace("'", "''"));
        }

        /// <summary>
        /// Jogas as informacoes do commando (resultado final) no container de log.
        /// </summary>
        private static void LogCommand(OdbcCommand command)
        {
            // Logging happens only when both LoggingEnabled is true and Log is set. The
            // constructor leaves it turned off.
            if (LoggingEnabled && Log != null)
            {
                StringBuilder sb = new StringBuilder();

                sb.AppendLine("-------------------------------------------------------------");

                foreach (OdbcParameter p in command.Parameters)
                {
                    // Each parameter is written as a declare line and a set line, in the style of
                    // a script. This text is only for the log and is never run.
                    sb.AppendFormat("declare {0} {1} {2}", p.ParameterName, p.DbType, Environment.NewLine);
                    sb.AppendFormat("set {0} = {1} {2}",

                        p.ParameterName,
                        GetFormattedValue(p),
                        Environment.NewLine);
                }

                sb.AppendLine();

                // Caso seja uma procedure, constroi o commando.
                if (command.CommandType == CommandType.StoredProcedure)
                {
                    string parms = "";

                    foreach (OdbcParameter p in command.Parameters)
                    {
                        // Every parameter name is followed by ", ". TrimEnd below removes the last
                        // separator, so with p1 and p2 the command reads "exec proc p1, p2".
                        parms += p.ParameterName + ", ";
                    }

                    sb.AppendFormat("exec {0} {1} {2}", command.CommandText, parms.TrimEnd(' ', ','), Environment.NewLine);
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
        /// Retorna o valor formatado de um parametro de comando.
        /// </summary>
        private static string GetFormattedValue(OdbcParameter p)
        {
            string val = "null";

            try
            {
                // A value that is null, DBNull, an Output value or a ReturnValue stays as the text
                // "null".
                if (p.Value != null &&
                   !DBNull.Value.Equals(p.Value) &&
                    p.Direction != ParameterDirection.Output &&
                    p.Direction != ParameterDirection.ReturnValue)
                {
                    switch (p.DbType)
                    {
                        case DbType.Decimal:
                        case DbType.Double:
                        case DbType.Int16:
                        case DbType.Int32:
                        case DbType.Int64:
                        case DbType.UInt16:
                        case DbType.UInt32:
                        case DbType.UInt64:
                            // The en-US format always uses a period as the decimal separator,
                            // whatever culture the machine is set to. For example, 3.5 is written
                            // as 3.5, not 3,5.
                            val = string.Format(CultureInfo.GetCultureInfo("en-US").NumberFormat, "{0}", p.Value);
                            break;

                        case DbType.Boolean:
                            val = Convert.ToBoolean(p.Value) ? "1" : "0";
                            break;

                        case DbType.Binary:
                        case DbType.Byte:
                        case DbType.Object:
                            val = string.Format("null /* {0} */", p.Value);
                            break;

                        case DbType.Date:
                        case DbType.DateTime:
                        case DbType.Time:

                        // SQL Server 2008 types
                        case DbType.DateTime2:
                        case DbType.DateTimeOffset:
                            // The value is written as a date such as '2020/01/31 14:05:00'. The
                            // slash is the date separator of the en-US culture passed here. The
                            // time zone offset is not written.
                            val = string.Format(CultureInfo.GetCultureInfo("en-US"), "'{0:yyyy/MM/dd HH:mm:ss}'", p.Value);
                            break;

                        case DbType.AnsiString:
                        case DbType.Guid:
                        case DbType.String:
                        case DbType.AnsiStringFixedLength:
                        case DbType.StringFixedLength:
                            val = string.Format("'{0}'", p.Value);
                            break;
                    }
                }
            }
            catch { }

            return val;
        }

        #region Funcoes para debug!

        /// <summary>
        /// Testa se pode conectar no banco de dados
        /// </summary>
        /// <returns>True se pode conectar</returns>
        public static bool CanConnect()
        {
            return CanConnect(1);
        }

        /// <summary>
        /// Testa se pode conectar com o banco de dados durante o tempo para timeout definido.
        /// </summary>
        /// <param name="timeOut">Tempo em Segundos</param>
        /// <returns>True se pode conectar</returns>
        public static bool CanConnect(int timeOut)
        {
            bool Result = false;
            try
            {
                using (OdbcConnection conn = new OdbcConnection(ConnectionString))
                {
                    conn.ConnectionTimeout = timeOut;
                    conn.Open();
                    Result = true;
                }
            }
            catch { }

            return Result;
        }

        #endregion

        /// <summary>
        /// Tries every schema change one at a time. Each statement has its own empty catch, so a
        /// failure, for example a column that already exists, is skipped and does not stop the
        /// changes after it. Running this again is therefore harmless. The database is marked as
        /// patched only when every added column can be read afterwards.
        /// </summary>
        public static void PatchDataBase()
        {
            string SQLAcoustician =
                @"CREATE TABLE IF NOT EXISTS ""acoustician"" ( ""AcousticianID"" AUTOINC, ""Lastname"" VARCHAR(100), ""Firstname"" VARCHAR(100), ""Street"" VARCHAR(100), ""City"" VARCHAR(100), ""State"" VARCHAR(100), ""Country"" VARCHAR(100), ""ZIP"" VARCHAR(100), ""PhoneBusiness"" VARCHAR(100), ""PhoneMobile"" VARCHAR(100), ""CompanyName"" VARCHAR(100)  LANGUAGE ""ANSI Standard"" SORT ""Default Order"" USER MAJOR VERSION 1  );";
            string SQLDataLeftAC3 = "Alter Table Audio ADD DataLeftAC3 Memo";
            string SQLDataRightAC3 = "Alter Table Audio ADD DataRightAC3 Memo";
            string SQLNotes = "Alter Table Sessions ADD Notes Memo";
            string SQLProductLeft = "Alter Table Sessions ADD ProductLeft VARCHAR(50)";
            string SQLProductRight = "Alter Table Sessions ADD ProductRight VARCHAR(50)";
            string SQLSerialnumberLeft = "Alter Table Sessions ADD SerialnumberLeft VARCHAR(50)";
            string SQLSerialnumberRight = "Alter Table Sessions ADD SerialnumberRight VARCHAR(50)";
            string SQLIsPanRecord = "Alter Table Sessions ADD IsPanRecord BOOLEAN";
            string SQLLeftFeModeP1 = "Alter Table Sessions ADD LeftFeModeP1 INTEGER";
            string SQLRightFeModeP1 = "Alter Table Sessions ADD RightFeModeP1 INTEGER";
            string SQLLeftFeModeP2 = "Alter Table Sessions ADD LeftFeModeP2 INTEGER";
            string SQLRightFeModeP2 = "Alter Table Sessions ADD RightFeModeP2 INTEGER";
            string SQLLeftFeModeP3 = "Alter Table Sessions ADD LeftFeModeP3 INTEGER";
            string SQLRightFeModeP3 = "Alter Table Sessions ADD RightFeModeP3 INTEGER";
            string SQLLeftFeModeP4 = "Alter Table Sessions ADD LeftFeModeP4 INTEGER";
            string SQLRightFeModeP4 = "Alter Table Sessions ADD RightFeModeP4 INTEGER";
            string SQLEmail = "Alter Table Customers ADD Email VARCHAR(50)";
            string SQLHealthInsuranceCompany = "Alter Table Customers ADD HealthInsuranceCompany VARCHAR(100)";
            string SQLAddCustomerNumber = "Alter Table Customers ADD CustomerNumber VARCHAR(20)";

            
            try
            {
                try
                {
                    try { MyDBISAMDb.ExecuteCommand(SQLAcoustician); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLDataLeftAC3); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLDataRightAC3); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLNotes); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLProductLeft); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLProductRight); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLSerialnumberLeft); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLSerialnumberRight); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLIsPanRecord); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLLeftFeModeP1); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLRightFeModeP1); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLLeftFeModeP2); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLRightFeModeP2); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLLeftFeModeP3); }                   
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLRightFeModeP3); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLLeftFeModeP4); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLRightFeModeP4); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLEmail); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLHealthInsuranceCompany); }
                    catch { }
                    try { MyDBISAMDb.ExecuteCommand(SQLAddCustomerNumber); }
                    catch { }

                    // An unreachable database or a column still missing throws here, and the mark
                    // below is skipped.
                    MyDBISAMDb.ExecuteScalar("select DataLeftAC3, DataRightAC3 from Audio where 1 = 0");
                    MyDBISAMDb.ExecuteScalar("select Notes, ProductLeft, ProductRight, SerialnumberLeft, SerialnumberRight, IsPanRecord, LeftFeModeP1, RightFeModeP1, LeftFeModeP2, RightFeModeP2, LeftFeModeP3, RightFeModeP3, LeftFeModeP4, RightFeModeP4 from Sessions where 1 = 0");
                    MyDBISAMDb.ExecuteScalar("select Email, HealthInsuranceCompany, CustomerNumber from Customers where 1 = 0");

                    // Confirma a alteracao na base para que o processo principal possa fazer a migracao.
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    // The old key is removed before the new one is added, because Add throws when
                    // the key is already there.
                    config.AppSettings.Settings.Remove("DBPatched");
                    config.AppSettings.Settings.Add("DBPatched", "true");
                    // DBPatched is set to "true" even when an ALTER statement failed because its
                    // column was already there.
                    config.Save(ConfigurationSaveMode.Modified);

                    // Confirma a alteracao na configuracao da applicacao.
                    ConfigurationManager.RefreshSection("appSettings");
                }
                catch 
                {
                }
            }
            finally
            {

            }
        }
    }
}
