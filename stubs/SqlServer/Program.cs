// Stand-in for SQL Server: listens on 127.0.0.1, speaks the part of TDS 7.4 (MS-TDS) that Mono's
// System.Data.SqlClient uses, and hands every request to MariaDB through MySqlConnector.
// Nothing is canned: every answer comes from MariaDB.
//
// Settings (a command-line option wins over its environment variable):
//   --port N         SQLSTANDIN_PORT        TDS port on 127.0.0.1            (default 1433)
//   --mysql-host H   SQLSTANDIN_MYSQL_HOST  MariaDB host                     (default 127.0.0.1)
//   --mysql-port N   SQLSTANDIN_MYSQL_PORT  MariaDB port                     (default 3306)
//   --verbose        SQLSTANDIN_VERBOSE=1   log each request to stderr
// The client's connection string names the MariaDB database (Initial Catalog), user and password
// (User ID / Password); they are passed through to MariaDB unchanged. Encryption is not supported.
//
// Mapping: SQL text keeps its wording; only [name] -> `name` and dbo./[dbo]. are dropped. A procedure
// RPC stp_X becomes CALL stp_X(...), each @Name going to the procedure parameter p_Name (case-blind),
// parameters not sent are NULL. sp_executesql runs its text with the @name values as parameters.
using System.Collections.Concurrent;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

namespace SqlServerStandIn;

static class Program
{
    public static string MyHost = "127.0.0.1";
    public static int MyPort = 3306;
    public static bool Verbose;
    static int nextSpid = 51;

    static int Main(string[] args)
    {
        string Opt(string name, string env)
        {
            int i = Array.IndexOf(args, name);
            if (i >= 0 && i + 1 < args.Length) return args[i + 1];
            return Environment.GetEnvironmentVariable(env);
        }
        int port = int.Parse(Opt("--port", "SQLSTANDIN_PORT") ?? "1433");
        MyHost = Opt("--mysql-host", "SQLSTANDIN_MYSQL_HOST") ?? MyHost;
        MyPort = int.Parse(Opt("--mysql-port", "SQLSTANDIN_MYSQL_PORT") ?? "3306");
        Verbose = args.Contains("--verbose") || Environment.GetEnvironmentVariable("SQLSTANDIN_VERBOSE") == "1";

        // Binds to the loopback address only, so clients on other hosts cannot connect; a SQL
        // Server instance can accept connections on its configured network addresses.
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start(200);
        Console.Error.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, MariaDB at {MyHost}:{MyPort}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            ushort spid = (ushort)Interlocked.Increment(ref nextSpid);
            new Thread(() => new Session(client, spid).Run()) { IsBackground = true }.Start();
        }
    }

    public static void Log(string s) { if (Verbose) Console.Error.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {s}"); }
}

/// <summary>One client connection and its own MariaDB connection.</summary>
sealed class Session(TcpClient client, ushort spid)
{
    readonly NetworkStream ns = client.GetStream();
    Out o;
    MySqlConnection db;
    MySqlTransaction tx;
    string connString, loginDb;
    long txCounter;
    byte[] txDesc = [];
    static readonly ConcurrentDictionary<string, (DateTime At, List<(string Name, string Mode)> Params)> procCache = new();

    public void Run()
    {
        client.NoDelay = true;
        o = new Out(ns, () => spid);
        try
        {
            if (!Handshake()) return;
            new Thread(Receive) { IsBackground = true }.Start();
            while (true)
            {
                var (type, status, data) = inbox.Take();
                if (data == null) break;
                if (type == 6)      // ATTENTION: the running command (if any) was cancelled; acknowledge
                {
                    Program.Log($"[{spid}] ATTENTION");
                    attention = false;
                    o.Done(Out.TokDone, Out.DoneAttn, 0, 0); o.Flush(true); continue;
                }
                if ((status & 0x18) != 0) Reset((status & 0x08) != 0);
                try
                {
                    switch (type)
                    {
                        case 1: Batch(data); break;
                        case 3: Rpc(data); break;
                        case 14: TransactionRequest(data); break;
                        // Bulk load (type 7) and any other request type besides SQL batch, RPC and
                        // transaction manager end in an error here, while SQL Server also serves
                        // bulk load.
                        default: throw new NotSupportedException($"TDS message type {type} is not supported by the stand-in");
                    }
                }
                catch (Exception ex) when (ex is not IOException)
                {
                    Program.Log($"[{spid}] failure: {ex}");
                    // Faults from MariaDB keep MariaDB's own error numbers and any other exception
                    // is reported as 50000, so the numbers a client sees are not the ones SQL
                    // Server gives for the same fault.
                    o.Message(true, ex is MySqlException me ? me.Number : 50000, 16, ex.Message, null);
                    o.Done(Out.TokDone, Out.DoneError, 0, 0);
                }
                o.Flush(true);
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception ex) { Console.Error.WriteLine($"[{spid}] connection failed: {ex}"); }
        finally
        {
            try { tx?.Rollback(); } catch { }
            db?.Dispose();
            client.Dispose();
        }
    }

    // ------------------------------------------------------------ framing
    readonly System.Collections.Concurrent.BlockingCollection<(byte Type, byte Status, byte[] Data)> inbox = new();
    volatile MySqlCommand running;
    volatile bool attention;

    /// <summary>Reads requests as they come, so that an ATTENTION can cancel the command that is running.</summary>
    void Receive()
    {
        try
        {
            while (true)
            {
                var m = ReadMessage();
                if (m.Type == 6) { Program.Log($"[{spid}] attention received"); attention = true; try { running?.Cancel(); } catch { } }
                inbox.Add(m);
                if (m.Data == null) return;
            }
        }
        catch { inbox.Add((0, 0, null)); }
    }

    void ReadExact(byte[] b, int n) { for (int off = 0; off < n;) { int k = ns.Read(b, off, n - off); if (k == 0) throw new EndOfStreamException(); off += k; } }

    /// <summary>Reads one message (packets up to end-of-message); data is null when the client has gone.</summary>
    (byte Type, byte Status, byte[] Data) ReadMessage()
    {
        while (true)
        {
            var ms = new MemoryStream(); byte type = 0, first = 0; bool start = true, ignore = false;
            var h = new byte[8];
            while (true)
            {
                try { ReadExact(h, 8); } catch (EndOfStreamException) { return (0, 0, null); }
                int len = (h[2] << 8) | h[3];
                var body = new byte[len - 8]; ReadExact(body, len - 8);
                if (start) { type = h[0]; first = h[1]; start = false; }
                ms.Write(body);
                if ((h[1] & 0x02) != 0) ignore = true;
                if ((h[1] & 0x01) != 0) break;
            }
            if (!ignore) return (type, first, ms.ToArray());
        }
    }

    // ------------------------------------------------------------ PRELOGIN / LOGIN7
    bool Handshake()
    {
        var (type, _, data) = ReadMessage();
        if (data == null) return false;
        if (type == 18)
        {
            // Options: VERSION, ENCRYPTION (2 = not supported), INSTOPT (0 = ok), THREADID (empty), MARS (off).
            byte[][] vals = [[15, 0, 0x07, 0xD0, 0, 0], [2], [0], [], [0]];
            int off = vals.Length * 5 + 1;
            for (int i = 0; i < vals.Length; i++)
            {
                o.U8((byte)i); o.U8((byte)(off >> 8)); o.U8((byte)off); o.U8((byte)(vals[i].Length >> 8)); o.U8((byte)vals[i].Length);
                off += vals[i].Length;
            }
            o.U8(0xFF);
            foreach (var v in vals) o.Raw(v);
            o.Flush(true);
            (type, _, data) = ReadMessage();
            if (data == null) return false;
        }
        if (type != 16) throw new InvalidDataException($"expected LOGIN7, got message type {type}");
        var r = new Rd(data);
        uint tdsVersion = BitConverter.ToUInt32(data, 4);
        int packetSize = BitConverter.ToInt32(data, 8);
        string Field(int at) { r.Pos = BitConverter.ToUInt16(data, at); return r.UStr(BitConverter.ToUInt16(data, at + 2)); }
        string user = Field(40), app = Field(48), database = Field(68);
        var pwd = Encoding.Unicode.GetString(Unscramble(data, BitConverter.ToUInt16(data, 44), BitConverter.ToUInt16(data, 46)));
        bool featureExt = (data[27] & 0x10) != 0;    // OptionFlags3.fExtension
        Program.Log($"[{spid}] LOGIN7 TDS 0x{tdsVersion:X8} packet {packetSize} user '{user}' db '{database}' app '{app}' ext {featureExt}");
        // Logins older than TDS 7.3 are refused here, whereas SQL Server also accepts earlier TDS
        // 7 versions such as 7.1 and 7.2.
        if (tdsVersion < 0x730A0003)
            throw new InvalidDataException($"TDS version 0x{tdsVersion:X8} is older than the stand-in supports (7.3/7.4)");

        var csb = new MySqlConnectionStringBuilder
        {
            Server = Program.MyHost, Port = (uint)Program.MyPort, UserID = user, Password = pwd, Database = database,
            AllowUserVariables = true, ConvertZeroDateTime = true, GuidFormat = MySqlGuidFormat.None, Pooling = false,
            CharacterSet = "utf8mb4", DefaultCommandTimeout = 300, AllowLoadLocalInfile = false, SslMode = MySqlSslMode.None,
        };
        connString = csb.ConnectionString;
        loginDb = database;
        try { db = new MySqlConnection(connString); db.Open(); }
        catch (Exception ex)
        {
            o.Message(true, 18456, 14, $"Login failed for user '{user}'. {ex.Message}", null);
            o.Done(Out.TokDone, Out.DoneError, 0, 0);
            o.Flush(true);
            return false;
        }
        o.EnvChange(1, db.Database ?? "", "master");
        o.EnvChangeBin(7, Types.Collation, []);
        o.EnvChange(2, "us_english", "");
        // LOGINACK: interface SQL_TSQL, the client's TDS version (7.4 from Mono's SqlClient), program name, server version 15.0.2000.
        o.Sized(0xAD, () => { o.U8(1); o.Raw([(byte)(tdsVersion >> 24), (byte)(tdsVersion >> 16), (byte)(tdsVersion >> 8), (byte)tdsVersion]); o.BVarChar("Microsoft SQL Server"); o.Raw([15, 0, 0x07, 0xD0]); });
        if (packetSize < 512 || packetSize > 32767) packetSize = 4096;
        o.EnvChange(4, packetSize.ToString(), "4096");
        if (featureExt) { o.U8(0xAE); o.U8(0xFF); }     // FEATUREEXTACK: acknowledges no feature
        o.Done(Out.TokDone, 0, 0, 0);
        o.Flush(true);
        o.PacketSize = packetSize;
        return true;
    }

    static byte[] Unscramble(byte[] data, int at, int chars)
    {
        var b = data.AsSpan(at, chars * 2).ToArray();
        for (int i = 0; i < b.Length; i++) { byte x = (byte)(b[i] ^ 0xA5); b[i] = (byte)((x << 4) | (x >> 4)); }
        return b;
    }

    void EnsureOpen()
    {
        if (db.State == ConnectionState.Open) return;
        tx = null;
        db.Dispose();
        db = new MySqlConnection(connString);
        db.Open();
    }

    /// <summary>Pooled connection taken again (sp_reset_connection flag): drop the session's state.</summary>
    void Reset(bool withTransaction)
    {
        Program.Log($"[{spid}] reset connection{(withTransaction ? "" : " (keep transaction)")}");
        // A reset that keeps the transaction only sends the acknowledgement below; SQL Server
        // still clears the rest of the session's state in that case and keeps just the open
        // transaction.
        if (withTransaction)
        {
            try { tx?.Rollback(); } catch { }
            tx = null;
            try
            {
                EnsureOpen();
                db.ResetConnectionAsync().GetAwaiter().GetResult();
                if (!string.IsNullOrEmpty(loginDb) && !string.Equals(db.Database, loginDb, StringComparison.OrdinalIgnoreCase)) db.ChangeDatabase(loginDb);
            }
            catch (Exception ex) { Program.Log($"[{spid}] reset: {ex.Message}"); }
        }
        o.EnvChangeBin(18, [], []);      // reset connection acknowledgement
    }

    // ------------------------------------------------------------ SQL batch
    void Batch(byte[] data)
    {
        var r = new Rd(data); r.SkipAllHeaders();
        string text = r.UStr((r.Len - r.Pos) / 2);
        Program.Log($"[{spid}] BATCH {text}");
        if (string.IsNullOrWhiteSpace(text)) { o.Done(Out.TokDone, 0, 0, 0); return; }
        var (ok, count) = Execute(Rewrite(text), [], false, null);
        ushort st = (ushort)(ok ? 0 : Out.DoneError);
        if (count >= 0) st |= Out.DoneCount;
        o.Done(Out.TokDone, st, 0xC3, Math.Max(count, 0));
    }

    // ------------------------------------------------------------ RPC
    void Rpc(byte[] data)
    {
        var r = new Rd(data); r.SkipAllHeaders();
        while (r.More)
        {
            string name = null; int procId = 0;
            ushort nl = r.U16();
            if (nl == 0xFFFF) procId = r.U16(); else name = r.UStr(nl);
            r.U16();   // option flags
            var ps = new List<(string Name, byte Status, object Value)>();
            while (r.More)
            {
                byte b = r.Peek();
                if (b is 0x80 or 0xFF or 0xFE) { r.U8(); break; }   // next RPC in the same batch
                string pn = r.BVarChar(); byte st = r.U8();
                var ti = Types.ReadTypeInfo(r);
                ps.Add((pn, st, Types.ReadValue(r, ti)));
            }
            bool more = r.More;
            string shortName = name == null ? null : ShortName(name);
            if (Program.Verbose) Program.Log($"[{spid}] RPC {name ?? "#" + procId} ({string.Join(", ", ps.Select(p => $"{p.Name}={Show(p.Value)}"))})");
            bool ok; long count;
            // Procedure id 10 (sp_executesql) is the only numbered procedure served; SQL Server
            // also serves the other numbered system procedures, such as sp_prepexec and the cursor
            // procedures.
            if (procId == 10 || string.Equals(shortName, "sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var text = ps.Count > 0 ? Convert.ToString(ps[0].Value) : "";
                // The second parameter, the declaration list, is skipped, so declared types and
                // OUTPUT markers are ignored and no output values come back, unlike SQL Server's
                // sp_executesql.
                var mps = ps.Skip(2).Select(p => new MySqlParameter(p.Name.StartsWith('@') ? p.Name : "@" + p.Name, p.Value)).ToList();
                (ok, count) = Execute(Rewrite(text), mps, true, "sp_executesql");
            }
            else if (procId != 0)
            {
                o.Message(true, 50000, 16, $"RPC procedure id {procId} is not supported by the SQL Server stand-in", null);
                (ok, count) = (false, -1);
            }
            else (ok, count) = CallProcedure(shortName, ps);
            if (count >= 0) o.Done(Out.TokDoneInProc, Out.DoneMore | Out.DoneCount, 0xC3, count);
            // The return status is 0 or -6 by outcome alone; a procedure's own RETURN value, which
            // SQL Server sends here, is never read.
            o.ReturnStatus(ok ? 0 : -6);
            o.Done(Out.TokDoneProc, (ushort)((more ? Out.DoneMore : 0) | (ok ? 0 : Out.DoneError)), 0, 0);
        }
    }

    static string Show(object v) => v is DBNull ? "NULL" : v is string s && s.Length > 60 ? $"'{s[..60]}...'" : v is string s2 ? $"'{s2}'" : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>"[dbo].[stp_X]" / "dbo.stp_X" / "stp_X" -> "stp_X".</summary>
    static string ShortName(string name)
    {
        var parts = name.Split('.');
        return parts[^1].Trim().Trim('[', ']', '`', '"');
    }

    (bool, long) CallProcedure(string proc, List<(string Name, byte Status, object Value)> sent)
    {
        for (int attempt = 0; ; attempt++)
        {
            List<(string Name, string Mode)> plist;
            try { EnsureOpen(); plist = ProcParams(proc, attempt > 0); }
            catch (MySqlException ex) { o.Message(true, ex.Number, 16, ex.Message, proc); return (false, -1); }
            var byName = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (plist.Count == 0 && attempt > 0)     // no such procedure, or one without parameters: let MariaDB say why
            {
                plist = sent.Select((p, k) => ("p_" + k, "IN")).ToList();
                for (int k = 0; k < sent.Count; k++) byName[k.ToString()] = sent[k].Value;
            }
            else for (int i = 0; i < sent.Count; i++)
            {
                var n = sent[i].Name.TrimStart('@');
                if (n.Length == 0 && i < plist.Count) n = plist[i].Name[2..];
                if (!plist.Any(p => string.Equals(p.Name, "p_" + n, StringComparison.OrdinalIgnoreCase)))
                {
                    if (attempt == 0) goto retry;
                    o.Message(true, 8145, 16, $"@{n} is not a parameter for procedure {proc}.", proc);
                    return (false, -1);
                }
                byName[n] = sent[i].Value;
            }
            var pre = new StringBuilder(); var args = new List<string>(); var mps = new List<MySqlParameter>();
            for (int i = 0; i < plist.Count; i++)
            {
                bool has = byName.TryGetValue(plist[i].Name[2..], out var v);
                if (has) mps.Add(new MySqlParameter("@__p" + i, v));
                // A parameter the client did not send is passed as NULL, where SQL Server raises
                // an error for a missing parameter that has no default; the OUT and INOUT values
                // left in the @__o variables are never sent back to the client as output
                // parameters.
                if (plist[i].Mode == "IN") args.Add(has ? "@__p" + i : "NULL");
                else { pre.Append($"SET @__o{i} = {(has ? "@__p" + i : "NULL")}; "); args.Add("@__o" + i); }
            }
            var sql = $"{pre}CALL `{proc.Replace("`", "``")}`({string.Join(", ", args)})";
            var (ok, count, err) = TryExecute(sql, mps, true, proc);
            if (err is MySqlException { Number: 1318 } && attempt == 0) goto retry;   // wrong number of args: cache stale
            if (err != null) o.Message(true, err is MySqlException me ? me.Number : 50000, 16, err.Message, proc);
            return (ok, count);
        retry:
            procCache.TryRemove(CacheKey(proc), out _);
            if (attempt > 0) return (false, -1);
        }
    }

    string CacheKey(string proc) => (db.Database ?? "").ToLowerInvariant() + "." + proc.ToLowerInvariant();

    /// <summary>The procedure's parameters in order, from information_schema (cached for a few seconds).</summary>
    List<(string Name, string Mode)> ProcParams(string proc, bool fresh)
    {
        var key = CacheKey(proc);
        if (!fresh && procCache.TryGetValue(key, out var c) && DateTime.UtcNow - c.At < TimeSpan.FromSeconds(10)) return c.Params;
        var list = new List<(string, string)>();
        using (var cmd = new MySqlCommand("SELECT PARAMETER_NAME, PARAMETER_MODE FROM information_schema.PARAMETERS " +
            "WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @n AND ROUTINE_TYPE = 'PROCEDURE' AND ORDINAL_POSITION > 0 " +
            "ORDER BY ORDINAL_POSITION", db, tx))
        {
            cmd.Parameters.AddWithValue("@n", proc);
            using var rd = cmd.ExecuteReader();
            while (rd.Read()) list.Add((rd.GetString(0), rd.GetString(1)));
        }
        procCache[key] = (DateTime.UtcNow, list);
        return list;
    }

    // ------------------------------------------------------------ execution and results
    (bool Ok, long Count) Execute(string sql, List<MySqlParameter> ps, bool inProc, string proc)
    {
        var (ok, count, err) = TryExecute(sql, ps, inProc, proc);
        if (err != null) o.Message(true, err is MySqlException me ? me.Number : 50000, 16, err.Message, proc);
        return (ok, count);
    }

    /// <summary>Runs the SQL and streams each result set (COLMETADATA, ROWs, DONE[INPROC]); returns the rows changed.</summary>
    (bool Ok, long Count, Exception Err) TryExecute(string sql, List<MySqlParameter> ps, bool inProc, string proc)
    {
        Program.Log($"[{spid}]   -> {sql}");
        try
        {
            EnsureOpen();
            using var cmd = new MySqlCommand(sql, db, tx);
            cmd.Parameters.AddRange(ps.ToArray());
            running = cmd;
            if (attention) return (false, -1, null);
            using var rd = cmd.ExecuteReader();
            do
            {
                if (rd.FieldCount == 0) continue;
                var cols = rd.GetColumnSchema();
                var kinds = new (Kind K, byte P, byte S)[cols.Count];
                o.U8(0x81); o.U16(cols.Count);
                for (int i = 0; i < cols.Count; i++)
                {
                    kinds[i] = cols[i].DataTypeName == "BIT" ? (cols[i].ColumnSize == 1 ? Kind.Bit : Kind.I8, (byte)0, (byte)0)
                        : KindOf(rd.GetFieldType(i), cols[i].ColumnSize ?? 0, cols[i].NumericPrecision ?? 38, cols[i].NumericScale ?? 0);
                    // Every column is declared nullable, whatever MariaDB reports, unlike SQL
                    // Server, which gives each column's real nullability.
                    o.I32(0); o.U16(0x0009);   // user type; flags: nullable, updateable-unknown
                    Types.WriteTypeInfo(o, kinds[i].K, kinds[i].P, kinds[i].S);
                    o.BVarChar(cols[i].ColumnName.Length > 128 ? cols[i].ColumnName[..128] : cols[i].ColumnName);
                }
                long rows = 0;
                while (!attention && rd.Read())
                {
                    o.U8(0xD1);
                    for (int i = 0; i < kinds.Length; i++)
                        Types.WriteValue(o, kinds[i].K, kinds[i].P, kinds[i].S, rd.IsDBNull(i) ? DBNull.Value : rd.GetValue(i));
                    rows++;
                    if (o.Big) o.Flush(false);
                }
                o.Done(inProc ? Out.TokDoneInProc : Out.TokDone, Out.DoneMore | Out.DoneCount, 0xC1, rows);
            } while (rd.NextResult());
            rd.Close();
            return (true, rd.RecordsAffected, null);
        }
        catch (Exception ex) when (ex is MySqlException or InvalidCastException or OverflowException or FormatException or System.Data.SqlTypes.SqlTypeException or NotSupportedException)
        {
            Program.Log($"[{spid}]   error: {ex.Message}");
            return (false, -1, attention ? null : ex);
        }
        finally { running = null; }
    }

    static (Kind, byte, byte) KindOf(Type t, int size, int prec, int scale)
    {
        if (t == typeof(bool)) return (Kind.Bit, 0, 0);
        if (t == typeof(byte)) return (Kind.I1, 0, 0);
        if (t == typeof(sbyte) || t == typeof(short)) return (Kind.I2, 0, 0);
        if (t == typeof(ushort) || t == typeof(int)) return (Kind.I4, 0, 0);
        if (t == typeof(uint) || t == typeof(long)) return (Kind.I8, 0, 0);
        if (t == typeof(ulong)) return (Kind.Dec, 20, 0);
        if (t == typeof(decimal))
        {
            prec = Math.Clamp(prec, 1, 38); scale = Math.Clamp(scale, 0, prec);
            return (Kind.Dec, (byte)prec, (byte)scale);
        }
        if (t == typeof(double)) return (Kind.F8, 0, 0);
        if (t == typeof(float)) return (Kind.F4, 0, 0);
        if (t == typeof(DateTime)) return (Kind.DateTime, 0, 0);
        if (t == typeof(TimeSpan)) return (Kind.Time, 0, 0);
        if (t == typeof(Guid)) return (Kind.Guid, 0, 0);
        if (t == typeof(byte[])) return (size > 0 && size <= 8000 ? Kind.Bin : Kind.BinMax, 0, 0);
        if (t == typeof(string) || t == typeof(char)) return (size > 0 && size <= 4000 ? Kind.NStr : Kind.NMax, 0, 0);
        return (Kind.NMax, 0, 0);
    }

    // ------------------------------------------------------------ transaction manager
    void TransactionRequest(byte[] data)
    {
        var r = new Rd(data); r.SkipAllHeaders();
        ushort type = r.U16();
        Program.Log($"[{spid}] TM request {type}");
        EnsureOpen();
        switch (type)
        {
            case 5: Begin(r.U8()); break;
            case 7: case 8:
                {
                    string name = r.More ? TmName(r) : "";
                    bool beginNew = r.More && (r.U8() & 1) != 0;
                    if (type == 8 && name.Length > 0 && tx != null)
                    {
                        using var sp = new MySqlCommand($"ROLLBACK TO SAVEPOINT `{name.Replace("`", "``")}`", db, tx);
                        sp.ExecuteNonQuery();
                        break;
                    }
                    var old = txDesc;
                    if (tx != null) { if (type == 7) tx.Commit(); else tx.Rollback(); tx.Dispose(); tx = null; }
                    o.EnvChangeBin((byte)(type == 7 ? 9 : 10), [], old);
                    txDesc = [];
                    if (beginNew) Begin(r.More ? r.U8() : (byte)0);
                    break;
                }
            case 9:
                {
                    using var sp = new MySqlCommand($"SAVEPOINT `{TmName(r).Replace("`", "``")}`", db, tx);
                    sp.ExecuteNonQuery();
                    break;
                }
            default: throw new NotSupportedException($"transaction manager request {type} is not supported by the stand-in");
        }
        o.Done(Out.TokDone, (ushort)(tx != null ? Out.DoneInXact : 0), 0, 0);
    }

    /// <summary>Transaction names in these requests carry their length in bytes.</summary>
    static string TmName(Rd r) => r.UStr(r.U8() / 2);

    void Begin(byte iso)
    {
        if (tx != null) throw new InvalidOperationException("A transaction is already open on this connection.");
        // Snapshot (level 5) runs as repeatable read here, while in SQL Server it is its own
        // row-versioned isolation level.
        tx = db.BeginTransaction(iso switch
        {
            1 => IsolationLevel.ReadUncommitted, 3 => IsolationLevel.RepeatableRead,
            4 => IsolationLevel.Serializable, 5 => IsolationLevel.RepeatableRead, _ => IsolationLevel.ReadCommitted,
        });
        txDesc = BitConverter.GetBytes(((long)spid << 32) | (uint)++txCounter);
        o.EnvChangeBin(8, txDesc, []);
    }

    // ------------------------------------------------------------ SQL text
    /// <summary>[name] -> `name`, drops dbo. and [dbo]. outside string literals and comments; nothing else changes.</summary>
    static string Rewrite(string s)
    {
        var sb = new StringBuilder(s.Length);
        for (int i = 0; i < s.Length; i++)
        {
            char c = s[i];
            if (c == '\'' || c == '"')
            {
                int j = i + 1;
                while (j < s.Length && (s[j] != c || (j + 1 < s.Length && s[j + 1] == c && ++j > 0))) j++;
                sb.Append(s, i, Math.Min(j + 1, s.Length) - i); i = j; continue;
            }
            if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
            {
                int j = s.IndexOf('\n', i); if (j < 0) j = s.Length - 1;
                sb.Append(s, i, j - i + 1); i = j; continue;
            }
            if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
            {
                int j = s.IndexOf("*/", i + 2, StringComparison.Ordinal); j = j < 0 ? s.Length - 1 : j + 1;
                sb.Append(s, i, j - i + 1); i = j; continue;
            }
            if (c == '[')
            {
                var name = new StringBuilder(); int j = i + 1;
                for (; j < s.Length; j++)
                {
                    if (s[j] == ']') { if (j + 1 < s.Length && s[j + 1] == ']') { name.Append(']'); j++; } else break; }
                    else name.Append(s[j]);
                }
                if (name.ToString().Equals("dbo", StringComparison.OrdinalIgnoreCase) && j + 1 < s.Length && s[j + 1] == '.') { i = j + 1; continue; }
                sb.Append('`').Append(name.Replace("`", "``")).Append('`'); i = j; continue;
            }
            if ((c == 'd' || c == 'D') && string.Compare(s, i, "dbo.", 0, 4, StringComparison.OrdinalIgnoreCase) == 0
                && (i == 0 || !(char.IsLetterOrDigit(s[i - 1]) || s[i - 1] is '_' or '@' or '#' or '$' or '`' or '.')))
            { i += 3; continue; }
            sb.Append(c);
        }
        return sb.ToString();
    }
}
