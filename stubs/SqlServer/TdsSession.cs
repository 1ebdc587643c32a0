// Stand-in for SQL Server: one client connection speaking TDS 7.4 (pre-login, login, SQL
// batches, sp_executesql RPCs, transaction manager requests), answered from SQLite.
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>A parameter of an RPC call: its value and, for output parameters, its TYPE_INFO.</summary>
public class RpcParameter
{
    public string Name;
    public bool IsOutput;
    public byte[] TypeInfo;
    public object Value;
}

public class TdsSession
{
    const byte Batch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18, Reply = 4;

    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly SqliteConnection db;
    SqliteTransaction transaction;
    int packetSize = 4096;
    long transactionId;

    public TdsSession(TcpClient client, string connectionString)
    {
        this.client = client;
        stream = client.GetStream();
        db = new SqliteConnection(connectionString);
        db.Open();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte type = ReadMessage(out byte status, out byte[] payload);
                if ((status & 0x08) != 0)
                {
                    // The client's pool reuses this connection: a transaction left open is undone.
                    EndTransaction(false);
                }
                switch (type)
                {
                    case PreLogin: Send(PreLoginReply()); break;
                    case Login7: Send(LoginReply(payload)); break;
                    case Batch: Send(RunBatch(ReadBatchText(payload), new List<RpcParameter>(), false)); break;
                    case Rpc: Send(RunRpc(payload)); break;
                    case TransactionManager: Send(RunTransactionRequest(payload)); break;
                    case Attention: Send(Done(0xFD, 0x20, 0, 0)); break;
                }
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
        finally
        {
            EndTransaction(false);
            db.Dispose();
            client.Dispose();
        }
    }

    byte ReadMessage(out byte status, out byte[] payload)
    {
        var message = new MemoryStream();
        byte type = 0;
        status = 0;
        bool first = true;
        while (true)
        {
            byte[] header = ReadExactly(8);
            if (first)
            {
                type = header[0];
                status = header[1];
                first = false;
            }
            int length = (header[2] << 8) | header[3];
            message.Write(ReadExactly(length - 8));
            if ((header[1] & 0x01) != 0)
            {
                break;
            }
        }
        payload = message.ToArray();
        return type;
    }

    byte[] ReadExactly(int count)
    {
        byte[] buffer = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = stream.Read(buffer, read, count - read);
            if (n == 0)
            {
                throw new EndOfStreamException();
            }
            read += n;
        }
        return buffer;
    }

    void Send(byte[] data)
    {
        int chunk = packetSize - 8;
        int offset = 0;
        byte packetId = 1;
        do
        {
            int n = Math.Min(chunk, data.Length - offset);
            bool last = offset + n >= data.Length;
            byte[] packet = new byte[n + 8];
            packet[0] = Reply;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = packetId++;
            Array.Copy(data, offset, packet, 8, n);
            stream.Write(packet);
            offset += n;
        } while (offset < data.Length);
    }

    static byte[] PreLoginReply()
    {
        // Options: version, encryption (2 = not supported), instance, thread id, MARS off.
        var options = new (byte Token, byte[] Data)[]
        {
            (0, new byte[] { 16, 0, 0, 0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }),
            (3, new byte[0]), (4, new byte[] { 0 })
        };
        var w = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var option in options)
        {
            w.Write(new[] { option.Token, (byte)(offset >> 8), (byte)offset, (byte)(option.Data.Length >> 8), (byte)option.Data.Length });
            offset += option.Data.Length;
        }
        w.WriteByte(0xFF);
        foreach (var option in options)
        {
            w.Write(option.Data);
        }
        return w.ToArray();
    }

    byte[] LoginReply(byte[] login)
    {
        // Any user and password are accepted; the client's packet size is used from here on.
        int asked = BitConverter.ToInt32(login, 8);
        var w = new TokenWriter();
        w.EnvChange(1, BVarChar("olddb"), BVarChar("master"));
        w.EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
        w.EnvChange(4, BVarChar(asked.ToString()), BVarChar(packetSize.ToString()));
        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        ack.Write(BVarChar("Microsoft SQL Server"));
        ack.Write(new byte[] { 16, 0, 0x07, 0xD0 });
        w.Byte(0xAD);
        w.UShort(ack.Length);
        w.Bytes(ack.ToArray());
        w.Bytes(Done(0xFD, 0, 0, 0));
        if (asked >= 512 && asked <= 32767)
        {
            packetSize = asked;
        }
        return w.ToArray();
    }

    static int SkipAllHeaders(byte[] payload)
    {
        return BitConverter.ToInt32(payload, 0);
    }

    static string ReadBatchText(byte[] payload)
    {
        int start = SkipAllHeaders(payload);
        return Encoding.Unicode.GetString(payload, start, payload.Length - start);
    }

    byte[] RunTransactionRequest(byte[] payload)
    {
        int pos = SkipAllHeaders(payload);
        int request = BitConverter.ToUInt16(payload, pos);
        var w = new TokenWriter();
        byte[] descriptor = BitConverter.GetBytes(transactionId);
        switch (request)
        {
            // The isolation level and name in the request are not read. SQL Server applies the
            // requested isolation level.
            case 5:
                EndTransaction(false);
                transaction = db.BeginTransaction();
                transactionId++;
                descriptor = BitConverter.GetBytes(transactionId);
                w.EnvChange(8, Prefix(descriptor), new byte[] { 0 });
                break;
            case 7:
                EndTransaction(true);
                w.EnvChange(9, new byte[] { 0 }, Prefix(descriptor));
                break;
            case 8:
                EndTransaction(false);
                w.EnvChange(10, new byte[] { 0 }, Prefix(descriptor));
                break;
        }
        w.Bytes(Done(0xFD, 0, 0, 0));
        return w.ToArray();
    }

    void EndTransaction(bool commit)
    {
        if (transaction != null)
        {
            if (commit)
            {
                transaction.Commit();
            }
            else
            {
                transaction.Rollback();
            }
            transaction.Dispose();
            transaction = null;
        }
    }

    byte[] RunRpc(byte[] payload)
    {
        var r = new TdsReader(payload, SkipAllHeaders(payload));
        int nameLength = r.UShort();
        if (nameLength != 0xFFFF)
        {
            string name = r.Unicode(nameLength);
            throw new NotSupportedException("procedure " + name);
        }
        // The procedure id is read but not checked, so every RPC called by id runs as
        // sp_executesql. SQL Server runs whichever procedure the id names.
        r.UShort(); // procedure id: 10, sp_executesql
        r.UShort(); // option flags
        var parameters = new List<RpcParameter>();
        while (!r.AtEnd)
        {
            parameters.Add(r.Parameter());
        }
        string statement = Convert.ToString(parameters[0].Value);
        // The second parameter, the declaration list, is skipped unread. SQL Server parses it and
        // checks the values against it.
        return RunBatch(statement, parameters.Skip(2).ToList(), true);
    }

    byte[] RunBatch(string sql, List<RpcParameter> parameters, bool isRpc)
    {
        var w = new TokenWriter();
        byte doneToken = isRpc ? (byte)0xFF : (byte)0xFD;
        try
        {
            // An error ends the whole batch, and no DONE tokens are sent for statements that
            // already ran, though their changes stay. SQL Server reports each statement and goes
            // on after most statement errors.
            var executor = new TSqlBatch(db, transaction, parameters);
            foreach (var result in executor.Run(sql))
            {
                if (result.Columns != null)
                {
                    w.ResultSet(result);
                    w.Bytes(Done(doneToken, 0x11, 0xC1, result.Rows.Count));
                }
                else
                {
                    w.Bytes(Done(doneToken, 0x11, result.IsQuery ? 0xC1 : 0xC3, result.RecordsAffected));
                }
            }
        }
        catch (Exception ex) when (ex is SqliteException || ex is InvalidOperationException || ex is FormatException || ex is TSqlException)
        {
            // Error numbers are the SQLite result code plus 50000, not SQL Server's own numbers. A
            // client that tests for a specific number, such as 2627 for a duplicate key, will not
            // match.
            w.Error(ex is SqliteException sqlite ? sqlite.SqliteErrorCode + 50000 : 50000, ex.Message);
            w.Bytes(Done(doneToken, 0x03, 0, 0));
        }
        if (isRpc)
        {
            w.Byte(0x79);
            w.Int(0);
            int ordinal = 0;
            foreach (var p in parameters.Where(p => p.IsOutput))
            {
                w.ReturnValue(ordinal++, p);
            }
            w.Bytes(Done(0xFE, 0, 0, 0));
        }
        else
        {
            w.Bytes(Done(0xFD, 0, 0, 0));
        }
        return w.ToArray();
    }

    static byte[] Done(byte token, int status, int command, long count)
    {
        var w = new TokenWriter();
        w.Byte(token);
        w.UShort(status);
        w.UShort(command);
        w.Bytes(BitConverter.GetBytes(count));
        return w.ToArray();
    }

    static byte[] Prefix(byte[] data)
    {
        return new[] { (byte)data.Length }.Concat(data).ToArray();
    }

    public static byte[] BVarChar(string text)
    {
        return new[] { (byte)text.Length }.Concat(Encoding.Unicode.GetBytes(text)).ToArray();
    }
}
