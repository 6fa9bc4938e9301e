// A stand-in for Microsoft SQL Server: the TDS token stream it answers with, and the parameter
// values it reads from RPC requests. Column types: int, bigint, smallint, bit, float, real,
// datetime, decimal, and nvarchar(max) for everything else.
using System.Globalization;
using System.Numerics;
using System.Text;
using Npgsql;

sealed class Tokens
{
    /// <summary>Latin1_General_CI_AS: the default collation, needed by the client for character parameters.</summary>
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    const byte IntN = 0x26, BitN = 0x68, FloatN = 0x6D, DateTimeN = 0x6F, DecimalN = 0x6A, NumericN = 0x6C, NVarChar = 0xE7;
    static readonly DateTime Epoch = new(1900, 1, 1);

    readonly MemoryStream buffer = new();
    readonly BinaryWriter w;

    public Tokens() => w = new BinaryWriter(buffer);

    public byte[] ToArray() => buffer.ToArray();

    void Byte(int value) => w.Write((byte)value);

    void BVarChar(string s)
    {
        Byte(s.Length);
        w.Write(Encoding.Unicode.GetBytes(s));
    }

    /// <summary>A token whose body follows a USHORT length.</summary>
    void Sized(byte token, Action<Tokens> body)
    {
        var t = new Tokens();
        body(t);
        var bytes = t.ToArray();
        Byte(token);
        w.Write((ushort)bytes.Length);
        w.Write(bytes);
    }

    public void Env(byte type, string newValue, string oldValue) =>
        Sized(0xE3, t => { t.Byte(type); t.BVarChar(newValue); t.BVarChar(oldValue); });

    public void Env(byte type, byte[] newValue, byte[] oldValue) =>
        Sized(0xE3, t => { t.Byte(type); t.Byte(newValue.Length); t.w.Write(newValue); t.Byte(oldValue.Length); t.w.Write(oldValue); });

    /// <summary>LOGINACK for T-SQL over TDS 7.4, server version 16.0.2000.</summary>
    public void LoginAck() =>
        Sized(0xAD, t => { t.Byte(1); t.w.Write(new byte[] { 0x74, 0, 0, 0x04 }); t.BVarChar("SQL Server stand-in"); t.w.Write(new byte[] { 16, 0, 0x07, 0xD0 }); });

    public void Error(string message) =>
        Sized(0xAA, t =>
        {
            t.w.Write(50000);
            t.Byte(1);  // state
            t.Byte(16); // class: an error the client raises
            t.w.Write((ushort)message.Length);
            t.w.Write(Encoding.Unicode.GetBytes(message));
            t.BVarChar("stand-in");
            t.BVarChar("");
            t.w.Write(1);
        });

    public void Done(byte token, ushort status, ushort command, long count)
    {
        Byte(token);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    /// <summary>COLMETADATA, then a ROW for each row.</summary>
    public void Results(NpgsqlDataReader r, List<object[]> rows)
    {
        var columns = new (byte Type, byte Size, byte Scale)[r.FieldCount];
        Byte(0x81);
        w.Write((ushort)columns.Length);
        for (int i = 0; i < columns.Length; i++)
        {
            // Any PostgreSQL type not listed in Column is sent as nvarchar(max) text, whereas SQL
            // Server sends each column's own type.
            var c = columns[i] = Column(r.GetFieldType(i), rows.Select(row => row[i]));
            w.Write(0u);           // user type
            // Every column is marked nullable, whereas SQL Server reports each column's own
            // nullability.
            w.Write((ushort)0x01); // nullable
            Byte(c.Type);
            if (c.Type == NVarChar)
            {
                w.Write((ushort)0xFFFF);
                w.Write(Collation);
            }
            else
            {
                Byte(c.Size);
                if (c.Type == DecimalN)
                {
                    // Precision is always 38, and the scale is the largest scale among the
                    // returned values (0 with no rows), whereas SQL Server sends the column's
                    // declared precision and scale.
                    Byte(38);
                    Byte(c.Scale);
                }
            }
            BVarChar(r.GetName(i));
        }
        foreach (var row in rows)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Length; i++)
                Value(columns[i], row[i]);
        }
    }

    static (byte, byte, byte) Column(Type type, IEnumerable<object> values) => type switch
    {
        _ when type == typeof(short) => (IntN, 2, 0),
        _ when type == typeof(int) => (IntN, 4, 0),
        _ when type == typeof(long) => (IntN, 8, 0),
        _ when type == typeof(bool) => (BitN, 1, 0),
        _ when type == typeof(float) => (FloatN, 4, 0),
        _ when type == typeof(double) => (FloatN, 8, 0),
        _ when type == typeof(DateTime) => (DateTimeN, 8, 0),
        _ when type == typeof(decimal) => (DecimalN, 17, (byte)values.OfType<decimal>().Select(v => v.Scale).DefaultIfEmpty().Max()),
        _ => (NVarChar, 0, 0),
    };

    void Value((byte Type, byte Size, byte Scale) c, object v)
    {
        if (v is DBNull)
        {
            if (c.Type == NVarChar)
                w.Write(ulong.MaxValue);
            else
                Byte(0);
            return;
        }
        if (c.Type != NVarChar)
            Byte(c.Size);
        switch (c.Type)
        {
            case IntN when c.Size == 2: w.Write((short)v); break;
            case IntN when c.Size == 4: w.Write((int)v); break;
            case IntN: w.Write((long)v); break;
            case BitN: Byte((bool)v ? 1 : 0); break;
            case FloatN when c.Size == 4: w.Write((float)v); break;
            case FloatN: w.Write((double)v); break;
            case DateTimeN:
                var t = (DateTime)v;
                int days = (t.Date - Epoch).Days;
                var ticks = (uint)Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks == 300u * 86400)
                    (days, ticks) = (days + 1, 0);
                w.Write(days);
                w.Write(ticks);
                break;
            case DecimalN:
                // Sign, then the value times 10^scale as a 16-byte integer.
                var d = (decimal)v;
                var bits = decimal.GetBits(d);
                var digits = (new BigInteger((uint)bits[2]) << 64 | new BigInteger((uint)bits[1]) << 32 | (uint)bits[0])
                    * BigInteger.Pow(10, c.Scale - d.Scale);
                var integer = new byte[16];
                digits.TryWriteBytes(integer, out _, isUnsigned: true);
                Byte(d < 0 ? 0 : 1);
                w.Write(integer);
                break;
            default:
                // PLP: total length, one chunk, terminator.
                var bytes = Encoding.Unicode.GetBytes(v as string ?? Convert.ToString(v, CultureInfo.InvariantCulture));
                w.Write((ulong)bytes.Length);
                if (bytes.Length > 0)
                {
                    w.Write(bytes.Length);
                    w.Write(bytes);
                }
                w.Write(0);
                break;
        }
    }

    /// <summary>Reads one RPC parameter value: TYPE_INFO, then the value; null for a NULL.</summary>
    public static object ReadValue(byte[] d, ref int p)
    {
        byte type = d[p++];
        if (type == NVarChar)
        {
            int max = BitConverter.ToUInt16(d, p);
            p += 2 + Collation.Length;
            if (max != 0xFFFF)
            {
                int length = BitConverter.ToUInt16(d, p);
                p += 2;
                if (length == 0xFFFF)
                    return null;
                p += length;
                return Encoding.Unicode.GetString(d, p - length, length);
            }
            if (BitConverter.ToUInt64(d, p) == ulong.MaxValue)
            {
                p += 8;
                return null;
            }
            p += 8;
            var text = new MemoryStream();
            for (int chunk; (chunk = BitConverter.ToInt32(d, p)) != 0; p += chunk)
                text.Write(d, p += 4, chunk);
            p += 4;
            return Encoding.Unicode.GetString(text.ToArray());
        }
        // Parameters of any other type, such as varchar, throw here, whereas SQL Server accepts
        // them.
        if (type is not (IntN or BitN or FloatN or DateTimeN or DecimalN or NumericN))
            throw new NotSupportedException($"parameter type 0x{type:X2}");
        p++; // maximum length
        byte scale = 0;
        if (type is DecimalN or NumericN)
        {
            scale = d[p + 1];
            p += 2;
        }
        int n = d[p++];
        int at = p;
        p += n;
        if (n == 0)
            return null;
        return type switch
        {
            IntN => n switch { 1 => d[at], 2 => BitConverter.ToInt16(d, at), 4 => BitConverter.ToInt32(d, at), _ => (object)BitConverter.ToInt64(d, at) },
            BitN => d[at] != 0,
            FloatN => n == 4 ? BitConverter.ToSingle(d, at) : BitConverter.ToDouble(d, at),
            DateTimeN => n == 4
                ? Epoch.AddDays(BitConverter.ToUInt16(d, at)).AddMinutes(BitConverter.ToUInt16(d, at + 2))
                : Epoch.AddDays(BitConverter.ToInt32(d, at)).AddTicks((long)Math.Round(BitConverter.ToUInt32(d, at + 4) * TimeSpan.TicksPerSecond / 300.0)),
            _ => Decimal(d.AsSpan(at, n), scale),
        };
    }

    /// <summary>A DECIMALN value: sign byte (0 negative), then the integer of up to 96 bits times 10^scale.</summary>
    static decimal Decimal(ReadOnlySpan<byte> v, byte scale)
    {
        var integer = new byte[16];
        v[1..].CopyTo(integer);
        return new decimal(BitConverter.ToInt32(integer, 0), BitConverter.ToInt32(integer, 4), BitConverter.ToInt32(integer, 8), v[0] == 0, scale);
    }
}
