// Stand-in for SQL Server: runs a T-SQL batch on SQLite. It takes the T-SQL that the transfer tool
// sends: [bracketed] names, @name parameters, "delete <table> where" without FROM, [nvarchar](max),
// "select @variable = <expression>" (scope_identity() is the connection's last insert id), and
// "IF <condition> BEGIN ... END" blocks with COL_LENGTH('table','column').
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public enum SqlType { Int, BigInt, Bit, DateTime, Float, NVarChar }

public class TSqlException : Exception
{
    public TSqlException(string message) : base(message) { }
}

public class QueryResult
{
    public List<(string Name, SqlType Type)> Columns;
    public List<object[]> Rows = new List<object[]>();
    public bool IsQuery;
    public int RecordsAffected;
}

public class TSqlBatch
{
    readonly SqliteConnection db;
    readonly SqliteTransaction transaction;
    readonly List<RpcParameter> parameters;
    readonly List<QueryResult> results = new List<QueryResult>();

    public TSqlBatch(SqliteConnection db, SqliteTransaction transaction, List<RpcParameter> parameters)
    {
        this.db = db;
        this.transaction = transaction;
        this.parameters = parameters;
    }

    public List<QueryResult> Run(string sql)
    {
        RunBlock(Split(sql), 0, out _);
        return results;
    }

    /// <summary>Splits the batch at semicolons and at the keywords IF, BEGIN and END, outside quotes.</summary>
    static List<string> Split(string sql)
    {
        var parts = new List<string>();
        var pieces = Regex.Split(sql, @"('(?:[^']|'')*'|\[[^\]]*\]|;|\b(?:BEGIN|END)\b)", RegexOptions.IgnoreCase);
        var current = new System.Text.StringBuilder();
        void Flush()
        {
            if (current.ToString().Trim().Length > 0) parts.Add(current.ToString().Trim());
            current.Clear();
        }
        foreach (string piece in pieces)
        {
            if (piece == ";") { Flush(); }
            else if (Regex.IsMatch(piece, @"^(BEGIN|END)$", RegexOptions.IgnoreCase)) { Flush(); parts.Add(piece.ToUpperInvariant()); }
            else { current.Append(piece); }
        }
        Flush();
        return parts;
    }

    /// <summary>Runs statements from index i until an END or the end of the list.</summary>
    int RunBlock(List<string> parts, int i, out bool endFound, bool execute = true)
    {
        endFound = false;
        while (i < parts.Count)
        {
            string part = parts[i];
            if (part == "END") { endFound = true; return i + 1; }
            if (part == "BEGIN") { i = RunBlock(parts, i + 1, out _, execute); continue; }
            var condition = Regex.Match(part, @"^IF\s+(.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (condition.Success)
            {
                bool run = execute && Evaluate(condition.Groups[1].Value);
                i++;
                if (i < parts.Count && parts[i] == "BEGIN") i = RunBlock(parts, i + 1, out _, run);
                else if (i < parts.Count) { if (run) Statement(parts[i]); i++; }
                continue;
            }
            if (execute) Statement(part);
            i++;
        }
        return i;
    }

    bool Evaluate(string condition)
    {
        object value = Scalar("select case when " + Translate(condition) + " then 1 else 0 end");
        return Convert.ToInt64(value) == 1;
    }

    void Statement(string statement)
    {
        var assignment = Regex.Match(statement, @"^select\s+(@\w+)\s*=\s*(.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        if (assignment.Success)
        {
            // Only RPC parameters can be assigned. DECLARE is not handled, so a variable declared
            // in the batch itself raises this error here, although SQL Server accepts it.
            RpcParameter target = parameters.FirstOrDefault(p => string.Equals(p.Name, assignment.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                ?? throw new TSqlException($"Must declare the scalar variable \"{assignment.Groups[1].Value}\".");
            object value = Scalar("select " + Translate(assignment.Groups[2].Value));
            target.Value = value is DBNull ? null : value;
            results.Add(new QueryResult { IsQuery = true, RecordsAffected = 1 });
            return;
        }
        using var command = Command(Translate(statement));
        using var reader = command.ExecuteReader();
        if (reader.FieldCount == 0)
        {
            results.Add(new QueryResult { RecordsAffected = Math.Max(reader.RecordsAffected, 0) });
            return;
        }
        var result = new QueryResult { IsQuery = true, Columns = new List<(string, SqlType)>() };
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            result.Rows.Add(row);
        }
        for (int c = 0; c < reader.FieldCount; c++)
        {
            string declared = DeclaredType(reader, c);
            object sample = result.Rows.Select(r => r[c]).FirstOrDefault(v => v is not DBNull);
            result.Columns.Add((reader.GetName(c), TypeOf(declared, sample)));
        }
        results.Add(result);
    }

    static string DeclaredType(SqliteDataReader reader, int column)
    {
        try { return reader.GetDataTypeName(column); }
        catch (InvalidOperationException) { return ""; }
    }

    /// <summary>The SQL Server type of a column: from its declared type, else from its values.</summary>
    static SqlType TypeOf(string declared, object sample)
    {
        string t = (declared ?? "").ToLowerInvariant();
        if (t.Contains("bigint")) return SqlType.BigInt;
        if (t.Contains("int")) return SqlType.Int;
        if (t.Contains("bit")) return SqlType.Bit;
        if (t.Contains("date") || t.Contains("time")) return SqlType.DateTime;
        // Decimal, numeric and money columns are reported as float here, so their values arrive as
        // doubles. SQL Server sends them with their own decimal or money types.
        if (t.Contains("float") || t.Contains("real") || t.Contains("decimal") || t.Contains("numeric") || t.Contains("money")) return SqlType.Float;
        if (t.Contains("char") || t.Contains("text")) return SqlType.NVarChar;
        return sample switch { long => SqlType.Int, double => SqlType.Float, _ => SqlType.NVarChar };
    }

    /// <summary>Rewrites the T-SQL forms that SQLite spells differently.</summary>
    static string Translate(string sql)
    {
        sql = Regex.Replace(sql, @"^\s*delete\s+(?!from\b)", "delete from ", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"\bscope_identity\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
        // COL_LENGTH here gives 1 when the column exists and null when it does not. SQL Server
        // returns the column's defined length in bytes, so only tests for null or not null behave
        // alike.
        sql = Regex.Replace(sql, @"\bCOL_LENGTH\s*\(\s*'([^']*)'\s*,\s*'([^']*)'\s*\)",
            "(select 1 from pragma_table_info('$1') where name = '$2' collate nocase)", RegexOptions.IgnoreCase);
        sql = Regex.Replace(sql, @"(\bn?varchar\b|\[n?varchar\])\s*\(\s*max\s*\)", "$1", RegexOptions.IgnoreCase);
        return sql;
    }

    object Scalar(string sql)
    {
        using var command = Command(sql);
        return command.ExecuteScalar();
    }

    SqliteCommand Command(string sql)
    {
        var command = db.CreateCommand();
        command.Transaction = transaction;
        command.CommandText = sql;
        foreach (var p in parameters)
        {
            if (Regex.IsMatch(sql, Regex.Escape(p.Name) + @"\b", RegexOptions.IgnoreCase))
            {
                command.Parameters.AddWithValue(p.Name, Store(p.Value));
            }
        }
        return command;
    }

    /// <summary>Values as the old database stores them: dates as text, bits as 0 and 1.</summary>
    static object Store(object value) => value switch
    {
        null => DBNull.Value,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture),
        bool b => b ? 1 : 0,
        _ => value
    };
}
