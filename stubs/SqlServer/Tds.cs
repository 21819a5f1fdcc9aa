// Stand-in for SQL Server: TDS (MS-TDS 7.4) wire helpers - packet framing, token writing, and the
// reading/writing of typed values - for the listener in Program.cs, which hands every request to MariaDB.
using System.Data.SqlTypes;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Reads a TDS message payload (little-endian fields).</summary>
sealed class Rd(byte[] b)
{
    public int Pos;
    public int Len => b.Length;
    public bool More => Pos < b.Length;
    public byte Peek() => b[Pos];
    public byte U8() => b[Pos++];
    public ushort U16() { var v = BitConverter.ToUInt16(b, Pos); Pos += 2; return v; }
    public int I32() { var v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
    public uint U32() => (uint)I32();
    public long I64() { var v = BitConverter.ToInt64(b, Pos); Pos += 8; return v; }
    public byte[] Bytes(int n) { var v = b.AsSpan(Pos, n).ToArray(); Pos += n; return v; }
    public string UStr(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public string BVarChar() => UStr(U8());
    public ulong UN(int n) { ulong v = 0; for (int i = 0; i < n; i++) v |= (ulong)b[Pos + i] << (8 * i); Pos += n; return v; }

    /// <summary>Skips ALL_HEADERS (mandatory before SQL batch, RPC and transaction requests since TDS 7.2).</summary>
    public void SkipAllHeaders() { if (Len - Pos >= 4) { int total = BitConverter.ToInt32(b, Pos); if (total >= 4 && total <= Len - Pos) Pos += total; } }
}

/// <summary>Builds the token stream of a reply and sends it as type-4 packets, flushing full packets as it grows.</summary>
sealed class Out(NetworkStream ns, Func<ushort> spid)
{
    byte[] buf = new byte[16384];
    int len;
    byte packetId = 1;
    public int PacketSize = 4096;

    void Need(int n) { if (len + n > buf.Length) Array.Resize(ref buf, Math.Max(buf.Length * 2, len + n)); }
    public void U8(byte v) { Need(1); buf[len++] = v; }
    public void U16(int v) { Need(2); BitConverter.TryWriteBytes(buf.AsSpan(len), (ushort)v); len += 2; }
    public void I32(int v) { Need(4); BitConverter.TryWriteBytes(buf.AsSpan(len), v); len += 4; }
    public void I64(long v) { Need(8); BitConverter.TryWriteBytes(buf.AsSpan(len), v); len += 8; }
    public void Raw(ReadOnlySpan<byte> s) { Need(s.Length); s.CopyTo(buf.AsSpan(len)); len += s.Length; }
    public void UN(ulong v, int n) { for (int i = 0; i < n; i++) U8((byte)(v >> (8 * i))); }
    public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; U8((byte)s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { s ??= ""; if (s.Length > 32000) s = s[..32000]; U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

    /// <summary>Writes a token whose body is prefixed by a USHORT length.</summary>
    public void Sized(byte token, Action body)
    {
        U8(token); int at = len; U16(0); body();
        BitConverter.TryWriteBytes(buf.AsSpan(at), (ushort)(len - at - 2));
    }

    /// <summary>Sends complete packets; with last=true also the rest, marked end-of-message.</summary>
    public void Flush(bool last, byte type = 4)
    {
        int max = PacketSize - 8, off = 0;
        while (len - off > max || (last && off <= len))
        {
            int n = Math.Min(max, len - off);
            bool eom = last && off + n == len;
            var pk = new byte[n + 8];
            pk[0] = type; pk[1] = (byte)(eom ? 1 : 0); pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8);
            ushort id = spid(); pk[4] = (byte)(id >> 8); pk[5] = (byte)id; pk[6] = packetId++; pk[7] = 0;
            Buffer.BlockCopy(buf, off, pk, 8, n);
            ns.Write(pk, 0, pk.Length);
            off += n;
            if (eom) break;
        }
        Buffer.BlockCopy(buf, off, buf, 0, len - off);
        len -= off;
        if (last) packetId = 1;
    }
    public bool Big => len > PacketSize * 4;

    // ---- tokens ----
    public const ushort DoneMore = 0x1, DoneError = 0x2, DoneInXact = 0x4, DoneCount = 0x10, DoneAttn = 0x20;
    public const byte TokDone = 0xFD, TokDoneProc = 0xFE, TokDoneInProc = 0xFF;
    public void Done(byte token, ushort status, ushort curCmd, long count) { U8(token); U16(status); U16(curCmd); I64(count); }
    public void EnvChange(byte type, string newV, string oldV) => Sized(0xE3, () => { U8(type); BVarChar(newV); BVarChar(oldV); });
    public void EnvChangeBin(byte type, byte[] newV, byte[] oldV) =>
        Sized(0xE3, () => { U8(type); U8((byte)newV.Length); Raw(newV); U8((byte)oldV.Length); Raw(oldV); });
    public void Message(bool error, int number, byte cls, string text, string proc) => Sized((byte)(error ? 0xAA : 0xAB), () =>
    {
        // The server name is always SQLSTANDIN, the state (the U8 after the number) is always 1
        // and the line number is always 1. SQL Server sends its own server name there, and the
        // real state and line of the statement.
        I32(number); U8(1); U8(cls); UsVarChar(text); BVarChar("SQLSTANDIN"); BVarChar(proc ?? ""); I32(1);
    });
    public void ReturnStatus(int v) { U8(0x79); I32(v); }
}

/// <summary>TYPE_INFO of a value the client sends (RPC parameters).</summary>
sealed class TypeInfo { public byte T; public int Len; public byte Prec, Scale; public bool Plp; }

/// <summary>Column kinds the stand-in sends back, and the TDS encoding of each.</summary>
enum Kind { Bit, I1, I2, I4, I8, Dec, F4, F8, DateTime, Time, NStr, NMax, Bin, BinMax, Guid }

static class Types
{
    /// <summary>Collation SQL_Latin1_General_CP1_CI_AS (LCID 0x409, CI/KI/WI, sort id 52 = code page 1252).</summary>
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    public static readonly Encoding Ansi;
    static readonly DateTime Base1900 = new(1900, 1, 1), MinSqlDate = new(1753, 1, 1);

    static Types() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); Ansi = Encoding.GetEncoding(1252); }

    // ---------------- client -> server ----------------
    public static TypeInfo ReadTypeInfo(Rd r)
    {
        var t = new TypeInfo { T = r.U8() };
        switch (t.T)
        {
            case 0x1F: t.Len = 0; break;                                      // NULLTYPE
            case 0x30: case 0x32: t.Len = 1; break;                           // INT1, BIT
            case 0x34: t.Len = 2; break;                                      // INT2
            case 0x38: case 0x3A: case 0x3B: case 0x7A: t.Len = 4; break;     // INT4, DATETIM4, FLT4, MONEY4
            case 0x7F: case 0x3C: case 0x3D: case 0x3E: t.Len = 8; break;     // INT8, MONEY, DATETIME, FLT8
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: // GUID, INTN, BITN, FLTN, MONEYN, DATETIMN
            case 0x2F: case 0x27: case 0x2D: case 0x25:                       // legacy CHAR, VARCHAR, BINARY, VARBINARY
                t.Len = r.U8(); break;
            case 0x37: case 0x3F: case 0x6A: case 0x6C:                       // DECIMAL(N), NUMERIC(N)
                t.Len = r.U8(); t.Prec = r.U8(); t.Scale = r.U8(); break;
            case 0x28: break;                                                 // DATE
            case 0x29: case 0x2A: case 0x2B: t.Scale = r.U8(); break;         // TIME, DATETIME2, DATETIMEOFFSET
            case 0xA5: case 0xAD: t.Len = r.U16(); t.Plp = t.Len == 0xFFFF; break;   // BIGVARBINARY, BIGBINARY
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:                       // BIGVARCHAR, BIGCHAR, NVARCHAR, NCHAR
                // The five collation bytes the client sends are read and ignored. Decode then
                // turns every BIGCHAR and BIGVARCHAR value into text with code page 1252, whereas
                // SQL Server uses the code page of the collation that was sent.
                t.Len = r.U16(); t.Plp = t.Len == 0xFFFF; r.Bytes(5); break;
            case 0x23: case 0x63: t.Len = r.I32(); r.Bytes(5); break;         // TEXT, NTEXT
            case 0x22: t.Len = r.I32(); break;                                // IMAGE
            case 0xF1:                                                        // XML
                t.Plp = true;
                if (r.U8() != 0) { r.BVarChar(); r.BVarChar(); r.UStr(r.U16()); }
                break;
            // Parameter types such as sql_variant, CLR UDT and table-valued parameters end here
            // with NotSupportedException, whereas SQL Server accepts them in RPC calls.
            default: throw new NotSupportedException($"TDS parameter type 0x{t.T:X2} is not supported by the stand-in");
        }
        return t;
    }

    public static object ReadValue(Rd r, TypeInfo t)
    {
        switch (t.T)
        {
            case 0x1F: return DBNull.Value;
            case 0x30: return r.U8();
            case 0x32: return r.U8() != 0;
            case 0x34: return (short)r.U16();
            case 0x38: return r.I32();
            case 0x7F: return r.I64();
            case 0x3B: return BitConverter.Int32BitsToSingle(r.I32());
            case 0x3E: return BitConverter.Int64BitsToDouble(r.I64());
            case 0x3A: return SmallDateTime(r);
            case 0x3D: return DateTime1900(r);
            case 0x7A: return r.I32() / 10000m;
            case 0x3C: return Money8(r);
        }
        if (t.Plp) return ReadPlp(r, t.T);
        int n;
        switch (t.T)
        {
            case 0x23: case 0x63: case 0x22:
                n = r.I32(); if (n == -1) return DBNull.Value;
                return Decode(t.T, r.Bytes(n));
            case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                n = r.U16(); if (n == 0xFFFF) return DBNull.Value;
                return Decode(t.T, r.Bytes(n));
        }
        n = r.U8();
        if (n == 0 && t.T is not (0x2F or 0x27 or 0x2D or 0x25)) return DBNull.Value;
        switch (t.T)
        {
            case 0x2F: case 0x27: case 0x2D: case 0x25:
                return n == 0xFF ? DBNull.Value : Decode(t.T, r.Bytes(n));
            case 0x24: return new Guid(r.Bytes(16));
            case 0x26: return n switch { 1 => r.U8(), 2 => (short)r.U16(), 4 => r.I32(), _ => (object)r.I64() };
            case 0x68: return r.U8() != 0;
            case 0x6D: return n == 4 ? BitConverter.Int32BitsToSingle(r.I32()) : BitConverter.Int64BitsToDouble(r.I64());
            case 0x6E: return n == 4 ? r.I32() / 10000m : Money8(r);
            case 0x6F: return n == 4 ? SmallDateTime(r) : DateTime1900(r);
            case 0x37: case 0x3F: case 0x6A: case 0x6C:
                {
                    bool pos = r.U8() == 1;
                    var mag = r.Bytes(n - 1); var data = new int[4];
                    for (int i = 0; i < mag.Length; i++) data[i / 4] |= mag[i] << (8 * (i % 4));
                    var d = new SqlDecimal(Math.Max(t.Prec, (byte)1), t.Scale, pos, data);
                    try { return d.Value; } catch (OverflowException) { return d.ToDouble(); }
                }
            case 0x28: return new DateTime(0).AddDays(r.UN(3));
            case 0x29: return new TimeSpan((long)r.UN(n) * Pow10(7 - t.Scale));
            case 0x2A:
                {
                    var time = (long)r.UN(n - 3) * Pow10(7 - t.Scale);
                    return new DateTime(0).AddDays(r.UN(3)).AddTicks(time);
                }
            case 0x2B:
                {
                    var time = (long)r.UN(n - 5) * Pow10(7 - t.Scale);
                    var utc = new DateTime(0).AddDays(r.UN(3)).AddTicks(time);
                    var off = TimeSpan.FromMinutes((short)r.U16());
                    // The offset is read and then dropped, so the result is a DateTime holding the
                    // local clock time. SQL Server keeps a datetimeoffset value together with its
                    // offset.
                    return new DateTimeOffset(utc.Add(off), off).DateTime;
                }
        }
        throw new NotSupportedException($"TDS parameter type 0x{t.T:X2} is not supported by the stand-in");
    }

    static long Pow10(int n) { long v = 1; while (n-- > 0) v *= 10; return v; }
    static decimal Money8(Rd r) { long hi = r.I32(); uint lo = r.U32(); return ((hi << 32) | lo) / 10000m; }
    static DateTime SmallDateTime(Rd r) { int d = r.U16(), m = r.U16(); return Base1900.AddDays(d).AddMinutes(m); }
    static DateTime DateTime1900(Rd r)
    {
        int d = r.I32(); uint t = r.U32();
        return Base1900.AddDays(d).AddTicks((long)(t / 0.3 + 0.5) * TimeSpan.TicksPerMillisecond);
    }

    static object Decode(byte t, byte[] b) => t switch
    {
        0xE7 or 0xEF or 0x63 or 0xF1 => Encoding.Unicode.GetString(b),
        0xA7 or 0xAF or 0x23 or 0x2F or 0x27 => Ansi.GetString(b),
        _ => b,
    };

    static object ReadPlp(Rd r, byte t)
    {
        ulong total = (ulong)r.I64();
        if (total == ulong.MaxValue) return DBNull.Value;
        var ms = new MemoryStream();
        for (int n; (n = r.I32()) != 0;) ms.Write(r.Bytes(n));
        return Decode(t, ms.ToArray());
    }

    // ---------------- server -> client ----------------
    public static void WriteTypeInfo(Out o, Kind k, byte prec, byte scale)
    {
        switch (k)
        {
            case Kind.Bit: o.U8(0x68); o.U8(1); break;
            case Kind.I1: o.U8(0x26); o.U8(1); break;
            case Kind.I2: o.U8(0x26); o.U8(2); break;
            case Kind.I4: o.U8(0x26); o.U8(4); break;
            case Kind.I8: o.U8(0x26); o.U8(8); break;
            case Kind.Dec: o.U8(0x6A); o.U8(DecLen(prec)); o.U8(prec); o.U8(scale); break;
            case Kind.F4: o.U8(0x6D); o.U8(4); break;
            case Kind.F8: o.U8(0x6D); o.U8(8); break;
            case Kind.DateTime: o.U8(0x6F); o.U8(8); break;
            case Kind.Time: o.U8(0x29); o.U8(7); break;
            // String columns are always announced as 8000 bytes in one fixed collation, and time
            // columns always with scale 7, whatever the column is. SQL Server sends each column's
            // declared length, collation and scale.
            case Kind.NStr: o.U8(0xE7); o.U16(8000); o.Raw(Collation); break;
            case Kind.NMax: o.U8(0xE7); o.U16(0xFFFF); o.Raw(Collation); break;
            case Kind.Bin: o.U8(0xA5); o.U16(8000); break;
            case Kind.BinMax: o.U8(0xA5); o.U16(0xFFFF); break;
            case Kind.Guid: o.U8(0x24); o.U8(16); break;
        }
    }

    static byte DecLen(byte p) => (byte)(p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17);

    public static void WriteValue(Out o, Kind k, byte prec, byte scale, object v)
    {
        if (v is DBNull || v == null) { WriteNull(o, k); return; }
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        switch (k)
        {
            case Kind.Bit: o.U8(1); o.U8((byte)(Convert.ToBoolean(v) ? 1 : 0)); break;
            case Kind.I1: o.U8(1); o.U8(Convert.ToByte(v)); break;
            case Kind.I2: o.U8(2); o.U16(Convert.ToInt16(v)); break;
            case Kind.I4: o.U8(4); o.I32(Convert.ToInt32(v)); break;
            case Kind.I8: o.U8(8); o.I64(Convert.ToInt64(v)); break;
            case Kind.F4: o.U8(4); o.I32(BitConverter.SingleToInt32Bits(Convert.ToSingle(v))); break;
            case Kind.F8: o.U8(8); o.I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(v))); break;
            case Kind.Dec:
                {
                    var d = SqlDecimal.ConvertToPrecScale(new SqlDecimal(Convert.ToDecimal(v)), prec, scale);
                    byte n = DecLen(prec); o.U8(n); o.U8((byte)(d.IsPositive ? 1 : 0));
                    var data = d.Data; for (int i = 0; i < (n - 1) / 4; i++) o.I32(data[i]);
                    break;
                }
            case Kind.DateTime:
                {
                    var dt = (DateTime)v;
                    // A date before 1753 goes out as NULL here. A SQL Server datetime column
                    // cannot hold such a value at all.
                    if (dt < MinSqlDate) { WriteNull(o, k); break; }
                    int days = (dt.Date - Base1900).Days;
                    long t = (long)(dt.TimeOfDay.Ticks / (double)TimeSpan.TicksPerMillisecond * 0.3 + 0.5);
                    if (t >= 300L * 86400) { days++; t = 0; }
                    o.U8(8); o.I32(days); o.I32((int)t);
                    break;
                }
            case Kind.Time:
                {
                    var ts = (TimeSpan)v;
                    if (ts < TimeSpan.Zero || ts >= TimeSpan.FromDays(1)) { WriteNull(o, k); break; }
                    o.U8(5); o.UN((ulong)ts.Ticks, 5);
                    break;
                }
            case Kind.NStr:
                {
                    var s = Convert.ToString(v, inv);
                    // Longer text is cut to 4000 characters here without any message, whereas SQL
                    // Server returns a stored value whole.
                    if (s.Length > 4000) s = s[..4000];
                    o.U16(s.Length * 2); o.Raw(Encoding.Unicode.GetBytes(s));
                    break;
                }
            case Kind.NMax: Plp(o, Encoding.Unicode.GetBytes(v is DateTime d2 ? d2.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", inv) : Convert.ToString(v, inv))); break;
            case Kind.Bin: { var b = (byte[])v; o.U16(b.Length); o.Raw(b); break; }
            case Kind.BinMax: Plp(o, (byte[])v); break;
            case Kind.Guid: o.U8(16); o.Raw(((Guid)v).ToByteArray()); break;
        }
    }

    static void WriteNull(Out o, Kind k)
    {
        switch (k)
        {
            case Kind.NStr: case Kind.Bin: o.U16(0xFFFF); break;
            case Kind.NMax: case Kind.BinMax: o.I64(-1); break;
            default: o.U8(0); break;
        }
    }

    static void Plp(Out o, byte[] b)
    {
        o.I64(b.Length);
        if (b.Length > 0) { o.I32(b.Length); o.Raw(b); }
        o.I32(0);
    }
}
