// A stand-in for Microsoft SQL Server: one client connection. It speaks the part of TDS 7.4 that
// Mono's SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batches, RPC requests and
// transaction manager requests) and does the work in one PostgreSQL connection, whose search_path
// starts with the login's database (each SQL Server database is a PostgreSQL schema).
using System.Text;
using Npgsql;

sealed class Session(Stream net, string postgres)
{
    const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

    NpgsqlConnection pg;
    NpgsqlTransaction tx;
    long txId;
    int packetSize = 4096;

    public void Run()
    {
        try
        {
            while (ReadMessage() is var (type, status, data))
            {
                // A pooled connection taken again starts with a reset: its transaction ends.
                if ((status & 0x08) != 0 && tx != null)
                    EndTransaction(commit: false);
                var w = new Tokens();
                try
                {
                    switch (type)
                    {
                        case 0x12: Send(PreLogin()); continue;
                        case 0x10: Login(data, w); break;
                        case 0x01: Execute(Translator.Statements(Text(data, AllHeaders(data))), [], Done, w); break;
                        case 0x03: Rpc(data, w); break;
                        case 0x0E: Transaction(data, w); break;
                        case 0x06: w.Done(Done, DoneAttention, 0, 0); break;
                        default: throw new NotSupportedException($"TDS packet type 0x{type:X2}");
                    }
                }
                catch (Exception e)
                {
                    w.Error(e is PostgresException p ? p.MessageText : e.Message);
                    w.Done(type == 0x03 ? DoneProc : Done, DoneError, 0, 0);
                }
                Send(w.ToArray());
            }
        }
        finally
        {
            tx?.Dispose();
            pg?.Dispose();
        }
    }

    /// <summary>One client message: its packets up to the one marked end of message.</summary>
    (byte, byte, byte[])? ReadMessage()
    {
        var data = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        for (bool first = true; ; first = false)
        {
            if (net.ReadAtLeast(header, 8, throwOnEndOfStream: false) < 8)
                return null;
            if (first)
                (type, status) = (header[0], header[1]);
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (net.ReadAtLeast(body, body.Length, throwOnEndOfStream: false) < body.Length)
                return null;
            data.Write(body);
            if ((header[1] & 0x01) != 0)
                return (type, status, data.ToArray());
        }
    }

    /// <summary>Sends a reply as tabular-result packets no larger than the agreed packet size.</summary>
    void Send(byte[] data)
    {
        int max = packetSize - 8;
        byte id = 1;
        for (int at = 0; ; at += max)
        {
            int n = Math.Min(max, data.Length - at);
            bool last = at + n == data.Length;
            net.Write([0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 1, id++, 0]);
            net.Write(data, at, n);
            if (last)
                break;
        }
    }

    /// <summary>Answers PRELOGIN: version 16.0, encryption not supported, no instance, no MARS.</summary>
    static byte[] PreLogin()
    {
        byte[] version = [16, 0, 0x07, 0xD0, 0, 0];
        var options = new (byte Token, byte[] Value)[] { (0, version), (1, [0x02]), (2, [0]), (4, [0]) };
        var w = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, value) in options)
        {
            w.Write([token, (byte)(offset >> 8), (byte)offset, 0, (byte)value.Length]);
            offset += value.Length;
        }
        w.WriteByte(0xFF);
        foreach (var (_, value) in options)
            w.Write(value);
        return w.ToArray();
    }

    /// <summary>LOGIN7: any user and password; opens PostgreSQL with the login's database first in the path.</summary>
    void Login(byte[] d, Tokens w)
    {
        packetSize = Math.Clamp((int)BitConverter.ToUInt32(d, 8), 512, 32767);
        string database = Text(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70)).ToLowerInvariant();
        pg = new NpgsqlConnection(postgres);
        pg.Open();
        using (var cmd = new NpgsqlCommand("select set_config('search_path', @path, false)", pg))
        {
            cmd.Parameters.AddWithValue("path", "\"" + database.Replace("\"", "\"\"") + "\", public");
            cmd.ExecuteNonQuery();
        }
        w.Env(1, database, "master");
        w.Env(7, Tokens.Collation, []);
        w.LoginAck();
        w.Env(4, packetSize.ToString(), "4096");
        w.Done(Done, 0, 0, 0);
    }

    /// <summary>
    /// RPC: sp_executesql (statement, declarations, then named parameters), or a stored procedure,
    /// which is the PostgreSQL function of the same name called with its parameters by name.
    /// </summary>
    void Rpc(byte[] d, Tokens w)
    {
        int p = AllHeaders(d);
        int nameLength = BitConverter.ToUInt16(d, p);
        p += 2;
        string proc = null;
        if (nameLength == 0xFFFF)
        {
            if (BitConverter.ToUInt16(d, p) != 10)
                throw new NotSupportedException($"system procedure {BitConverter.ToUInt16(d, p)}");
            p += 2;
        }
        else
        {
            proc = Text(d, p, nameLength);
            p += nameLength * 2;
        }
        p += 2; // option flags
        var parameters = new List<(string Name, object Value)>();
        while (p < d.Length)
        {
            string name = Text(d, p + 1, d[p]).TrimStart('@');
            p += 1 + d[p] * 2 + 1; // name, then status flags
            parameters.Add((name, Tokens.ReadValue(d, ref p)));
        }
        if (proc == null)
            Execute(Translator.Statements((string)parameters[0].Value), parameters.Skip(2).ToList(), DoneProc, w);
        else
            Execute([$"select * from {Translator.Statements(proc).Single()}({string.Join(", ", parameters.Select(x => $"{x.Name} => @{x.Name}"))})"],
                parameters, DoneProc, w);
    }

    /// <summary>
    /// Runs PostgreSQL statements one by one (each commits on its own outside a transaction), and
    /// writes each result set or row count with its DONE, then the final DONE. A void function
    /// result is no result set. The first failing statement ends the batch.
    /// </summary>
    void Execute(List<string> statements, List<(string Name, object Value)> parameters, byte final, Tokens w)
    {
        byte done = final == DoneProc ? DoneInProc : Done;
        foreach (var sql in statements)
        {
            using var cmd = new NpgsqlCommand(sql, pg, tx);
            foreach (var (name, value) in parameters)
                cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);
            using var r = cmd.ExecuteReader();
            if (r.FieldCount > 0 && !(r.FieldCount == 1 && r.GetDataTypeName(0) == "void"))
            {
                var rows = new List<object[]>();
                while (r.Read())
                {
                    var row = new object[r.FieldCount];
                    r.GetValues(row);
                    rows.Add(row);
                }
                w.Results(r, rows);
                w.Done(done, DoneMore | DoneCount, 0xC1, rows.Count);
            }
            r.Close();
            if (r.RecordsAffected >= 0)
                w.Done(done, DoneMore | DoneCount, 0, r.RecordsAffected);
        }
        w.Done(final, 0, 0, 0);
    }

    /// <summary>Transaction manager request: begin, commit or rollback of the connection's transaction.</summary>
    void Transaction(byte[] d, Tokens w)
    {
        switch (BitConverter.ToUInt16(d, AllHeaders(d)))
        {
            case 5:
                tx = pg.BeginTransaction();
                w.Env(8, BitConverter.GetBytes(++txId), []);
                break;
            case 7:
                EndTransaction(commit: true);
                w.Env(9, [], BitConverter.GetBytes(txId));
                break;
            case 8:
                EndTransaction(commit: false);
                w.Env(10, [], BitConverter.GetBytes(txId));
                break;
            default:
                throw new NotSupportedException($"transaction request {BitConverter.ToUInt16(d, AllHeaders(d))}");
        }
        w.Done(Done, 0, 0, 0);
    }

    void EndTransaction(bool commit)
    {
        if (commit)
            tx.Commit();
        else
            tx.Rollback();
        tx.Dispose();
        tx = null;
    }

    static int AllHeaders(byte[] d) => (int)BitConverter.ToUInt32(d, 0);

    static string Text(byte[] d, int at, int chars = -1) =>
        Encoding.Unicode.GetString(d, at, chars < 0 ? d.Length - at : chars * 2);
}
