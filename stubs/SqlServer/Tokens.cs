// Stand-in for SQL Server: reading RPC parameters and writing TDS tokens (result sets, errors,
// environment changes, return values).
using System.Text;

namespace SqlServerStandIn;

public class TdsReader
{
    readonly byte[] data;
    int pos;

    public TdsReader(byte[] data, int pos)
    {
        this.data = data;
        this.pos = pos;
    }

    public bool AtEnd => pos >= data.Length;
    public byte Byte() => data[pos++];
    public int UShort() { int v = BitConverter.ToUInt16(data, pos); pos += 2; return v; }
    public int Int() { int v = BitConverter.ToInt32(data, pos); pos += 4; return v; }
    public byte[] Bytes(int n) { byte[] v = data[pos..(pos + n)]; pos += n; return v; }
    public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

    /// <summary>Reads one RPC parameter: name, status, TYPE_INFO and value.</summary>
    public RpcParameter Parameter()
    {
        var p = new RpcParameter { Name = Unicode(Byte()) };
        p.IsOutput = (Byte() & 0x01) != 0;
        int typeStart = pos;
        byte type = Byte();
        // Only int, bit, datetime and nvarchar parameters are read. SQL Server accepts every TDS
        // type, such as float, decimal or varbinary.
        switch (type)
        {
            case 0x26: case 0x68: case 0x6F:
            {
                Byte();
                p.TypeInfo = data[typeStart..pos];
                int length = Byte();
                p.Value = length == 0 ? null : Fixed(type, Bytes(length));
                break;
            }
            case 0xE7:
            {
                int maxLength = UShort();
                Bytes(5);
                p.TypeInfo = data[typeStart..pos];
                byte[] raw = maxLength == 0xFFFF ? Plp() : Short();
                p.Value = raw == null ? null : Encoding.Unicode.GetString(raw);
                break;
            }
            default:
                throw new TSqlException($"Parameter {p.Name}: TDS type 0x{type:X2} is not supported by this stand-in.");
        }
        return p;
    }

    byte[] Short()
    {
        int length = UShort();
        return length == 0xFFFF ? null : Bytes(length);
    }

    byte[] Plp()
    {
        ulong total = BitConverter.ToUInt64(data, pos);
        pos += 8;
        if (total == ulong.MaxValue)
        {
            return null;
        }
        var value = new MemoryStream();
        int chunk;
        while ((chunk = Int()) != 0)
        {
            value.Write(Bytes(chunk));
        }
        return value.ToArray();
    }

    static object Fixed(byte type, byte[] b)
    {
        switch (type)
        {
            case 0x68: return b[0] != 0;
            case 0x6F:
                if (b.Length == 4)
                {
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                }
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
            default:
                return b.Length switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => (object)BitConverter.ToInt64(b) };
        }
    }
}

public class TokenWriter
{
    readonly MemoryStream w = new MemoryStream();

    public byte[] ToArray() => w.ToArray();
    public void Byte(byte b) => w.WriteByte(b);
    public void Bytes(byte[] b) => w.Write(b);
    public void UShort(long v) => w.Write(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => w.Write(BitConverter.GetBytes(v));

    public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        Byte(0xE3);
        UShort(1 + newValue.Length + oldValue.Length);
        Byte(type);
        Bytes(newValue);
        Bytes(oldValue);
    }

    public void Error(int number, string message)
    {
        var body = new TokenWriter();
        body.Int(number);
        body.Byte(1);
        body.Byte(16);
        body.UShort(message.Length);
        body.Bytes(Encoding.Unicode.GetBytes(message));
        body.Bytes(TdsSession.BVarChar("standin"));
        body.Bytes(TdsSession.BVarChar(""));
        // The line number is always 1. SQL Server gives the line of the failing statement within
        // the batch.
        body.Int(1);
        byte[] b = body.ToArray();
        Byte(0xAA);
        UShort(b.Length);
        Bytes(b);
    }

    /// <summary>COLMETADATA and one ROW token per row; the column types come from SqlType.</summary>
    public void ResultSet(QueryResult result)
    {
        Byte(0x81);
        UShort(result.Columns.Count);
        foreach (var column in result.Columns)
        {
            Int(0);
            // Every column is flagged nullable, whatever its definition. SQL Server clears that
            // flag for NOT NULL columns.
            UShort(0x0009);
            Bytes(TypeInfo(column.Type));
            Bytes(TdsSession.BVarChar(column.Name));
        }
        foreach (var row in result.Rows)
        {
            Byte(0xD1);
            for (int i = 0; i < row.Length; i++)
            {
                Value(result.Columns[i].Type, row[i]);
            }
        }
    }

    public void ReturnValue(int ordinal, RpcParameter p)
    {
        Byte(0xAC);
        UShort(ordinal);
        Bytes(TdsSession.BVarChar(p.Name));
        Byte(0x01);
        Int(0);
        UShort(0);
        Bytes(p.TypeInfo);
        byte type = p.TypeInfo[0];
        int maxLength = p.TypeInfo[1];
        SqlType sqlType = type switch
        {
            0x26 => maxLength == 8 ? SqlType.BigInt : SqlType.Int,
            0x68 => SqlType.Bit,
            0x6F => SqlType.DateTime,
            0x6D => SqlType.Float,
            _ => SqlType.NVarChar
        };
        if (sqlType == SqlType.NVarChar && BitConverter.ToUInt16(p.TypeInfo, 1) != 0xFFFF)
        {
            string s = p.Value == null ? null : Convert.ToString(p.Value);
            if (s == null) UShort(0xFFFF); else { UShort(s.Length * 2); Bytes(Encoding.Unicode.GetBytes(s)); }
            return;
        }
        Value(sqlType, p.Value);
    }

    /// <summary>
    /// Text always goes out as nvarchar(max) with one fixed collation. SQL Server sends each
    /// column's declared length and collation.
    /// </summary>
    static byte[] TypeInfo(SqlType type) => type switch
    {
        SqlType.Int => new byte[] { 0x26, 4 },
        SqlType.BigInt => new byte[] { 0x26, 8 },
        SqlType.Bit => new byte[] { 0x68, 1 },
        SqlType.DateTime => new byte[] { 0x6F, 8 },
        SqlType.Float => new byte[] { 0x6D, 8 },
        _ => new byte[] { 0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34 }
    };

    void Value(SqlType type, object value)
    {
        if (type == SqlType.NVarChar)
        {
            if (value == null || value is DBNull)
            {
                Bytes(BitConverter.GetBytes(ulong.MaxValue));
                return;
            }
            byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            Bytes(BitConverter.GetBytes((ulong)text.Length));
            if (text.Length > 0)
            {
                Int(text.Length);
                Bytes(text);
            }
            Int(0);
            return;
        }
        if (value == null || value is DBNull)
        {
            Byte(0);
            return;
        }
        switch (type)
        {
            case SqlType.Int: Byte(4); Int(Convert.ToInt32(value)); break;
            case SqlType.BigInt: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToInt64(value))); break;
            case SqlType.Bit: Byte(1); Byte((byte)(Convert.ToBoolean(value) ? 1 : 0)); break;
            case SqlType.Float: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); break;
            case SqlType.DateTime:
                DateTime d = value is DateTime dt ? dt : DateTime.Parse(Convert.ToString(value), System.Globalization.CultureInfo.InvariantCulture);
                Byte(8);
                Int((d.Date - new DateTime(1900, 1, 1)).Days);
                Bytes(BitConverter.GetBytes((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)));
                break;
        }
    }
}
