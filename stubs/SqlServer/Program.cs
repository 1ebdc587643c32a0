// Stand-in for SQL Server: a TDS 7.4 server on 127.0.0.1 that hands every statement to SQLite.
// Usage: dotnet run -- <port> <database file> [<schema file>]
// A missing database file is created from the schema file (schema.sql beside this file).
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        string dbFile = Path.GetFullPath(args[1]);
        string schema = args.Length > 2 ? args[2] : Path.Combine(AppContext.BaseDirectory, "schema.sql");
        string connectionString = new SqliteConnectionStringBuilder { DataSource = dbFile, Pooling = false }.ToString();
        bool create = !File.Exists(dbFile);
        using (var db = new SqliteConnection(connectionString))
        {
            db.Open();
            using var wal = db.CreateCommand();
            wal.CommandText = "pragma journal_mode=wal";
            wal.ExecuteNonQuery();
            if (create)
            {
                using var cmd = db.CreateCommand();
                cmd.CommandText = File.ReadAllText(schema);
                cmd.ExecuteNonQuery();
            }
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, database {dbFile}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client, connectionString).Run()) { IsBackground = true }.Start();
        }
    }
}
