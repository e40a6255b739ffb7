// Stand-in for a SQL Server: one client connection, from prelogin and login to its batches and RPCs.
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStandIn;

sealed class Session(Stream stream)
{
    private readonly TdsStream _tds = new(stream);
    private NpgsqlConnection _pg;

    /// <summary>
    /// Version of the PostgreSQL server, which PRELOGIN reports before the client has logged in: read
    /// once through the stand-in's own login (PGUSER, PGPASSWORD).
    /// </summary>
    private static readonly Lazy<Version> ServerVersion = new(() =>
    {
        using var pg = Connect(null, null, "postgres");
        return pg.PostgreSqlVersion;
    }, LazyThreadSafetyMode.PublicationOnly);

    public void Run()
    {
        var preLogin = _tds.Read();
        if (preLogin?.Type != 0x12) return;
        _tds.Send(PreLoginReply());
        var login = _tds.Read();
        if (login?.Type != 0x10 || !Login(login.Value.Payload)) return;
        using (_pg)
        {
            for (var message = _tds.Read(); message != null; message = _tds.Read())
            {
                var (type, payload) = message.Value;
                var reply = new TokenWriter();
                switch (type)
                {
                    case 0x01: // SQL batch: headers, then the text
                        var batch = new TokenReader(payload);
                        batch.Position = batch.Int();
                        Execute(batch.Rest(), [], reply, rpc: false);
                        break;
                    case 0x03:
                        Rpc(payload, reply);
                        break;
                    default:
                        // An attention (0x06) or any other message type gets this error, where SQL
                        // Server answers an attention by cancelling the batch and sending a DONE
                        // with its attention bit set.
                        reply.Error(50000, 1, 16, $"The stand-in does not handle TDS message type 0x{type:X2}.");
                        reply.DoneToken(TokenWriter.Done, TokenWriter.DoneError, 0);
                        break;
                }
                _tds.Send(reply.ToArray());
            }
        }
    }

    /// <summary>The server's version and no encryption (ENCRYPT_NOT_SUP), no instance check, no MARS.</summary>
    private static byte[] PreLoginReply()
    {
        byte[][] options = [[.. VersionBytes(ServerVersion.Value), 0, 0], [0x02], [0x00], [], [0x00]];
        var reply = new List<byte>();
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            reply.AddRange([(byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length]);
            offset += options[i].Length;
        }
        reply.Add(0xFF);
        foreach (var option in options) reply.AddRange(option);
        return reply.ToArray();
    }

    /// <summary>A version as TDS carries it (major, minor, two-byte build), PostgreSQL 15.4 as 15.00.0004, as the DB2 stand-in reports it.</summary>
    private static byte[] VersionBytes(Version version) => [(byte)version.Major, 0, (byte)(version.Minor >> 8), (byte)version.Minor];

    private static NpgsqlConnection Connect(string user, string password, string database)
    {
        var pg = new NpgsqlConnection(new NpgsqlConnectionStringBuilder
        {
            Host = Environment.GetEnvironmentVariable("PGHOST") ?? "127.0.0.1",
            Port = int.Parse(Environment.GetEnvironmentVariable("PGPORT") ?? "5433"),
            Username = user,
            Password = password,
            Database = database,
            SearchPath = "dbo,public,sqlserver",
            Pooling = false,
        }.ConnectionString);
        pg.Open();
        return pg;
    }

    /// <summary>LOGIN7: the login's user and password open the PostgreSQL database named by the login.</summary>
    private bool Login(byte[] payload)
    {
        var r = new TokenReader(payload);
        string Field(int at)
        {
            r.Position = at;
            int offset = r.UShort(), length = r.UShort();
            r.Position = offset;
            return r.Unicode(length);
        }
        r.Position = 4;
        byte[] tdsVersion = r.Bytes(4);
        int packetSize = r.Int();
        string user = Field(40), database = Field(68);
        r.Position = 44;
        int passwordOffset = r.UShort(), passwordLength = r.UShort();
        var password = new TokenReader(payload, passwordOffset).Bytes(passwordLength * 2);
        for (int i = 0; i < password.Length; i++)
        {
            int b = password[i] ^ 0xA5;
            password[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
        }
        // An empty database name opens postgres, where SQL Server opens the login's default
        // database.
        if (database.Length == 0) database = "postgres";

        var reply = new TokenWriter();
        try
        {
            _pg = Connect(user, Encoding.Unicode.GetString(password), database);
        }
        catch (PostgresException ex)
        {
            if (ex.SqlState == "3D000")
                reply.Error(4060, 1, 11, $"Cannot open database \"{database}\" requested by the login. The login failed.");
            else
                reply.Error(18456, 1, 14, $"Login failed for user '{user}'.");
            reply.DoneToken(TokenWriter.Done, TokenWriter.DoneError, 0);
            _tds.Send(reply.ToArray());
            return false;
        }

        // A requested packet size above 512 is taken with no upper bound, while SQL Server keeps
        // it within 512 to 32767.
        if (packetSize > 512) _tds.PacketSize = packetSize;
        reply.EnvChange(1, _pg.Database, "master");
        reply.Sized(0xE3, w => { w.Byte(7); w.Byte(5); w.Bytes(TokenWriter.Collation); w.Byte(0); });
        reply.EnvChange(4, _tds.PacketSize.ToString(), "4096");
        reply.Sized(0xAD, w =>
        {
            w.Byte(1);
            // The client's own TDS version is echoed back, its bytes reversed from LOGIN7's order,
            // where SQL Server answers with the version it will speak; the program name and
            // PostgreSQL's version stand in place of SQL Server's own.
            w.Bytes([tdsVersion[3], tdsVersion[2], tdsVersion[1], tdsVersion[0]]);
            w.BVarChar("SQL Server stand-in");
            w.Bytes(VersionBytes(_pg.PostgreSqlVersion));
        });
        reply.DoneToken(TokenWriter.Done, 0, 0);
        _tds.Send(reply.ToArray());
        return true;
    }

    /// <summary>RPC: only sp_executesql (procedure id 10): statement, declarations, then the parameters.</summary>
    private void Rpc(byte[] payload, TokenWriter reply)
    {
        var r = new TokenReader(payload);
        r.Position = r.Int();
        int nameLength = r.UShort();
        // Only procedure id 10 is known: any other well-known id, such as 13 for sp_prepexec,
        // leaves the name empty, and every procedure but sp_executesql gets error 2812 below,
        // where SQL Server would run it.
        string name = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "") : r.Unicode(nameLength);
        r.UShort(); // option flags
        if (!name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            reply.Error(2812, 62, 16, $"Could not find stored procedure '{name}'.");
            reply.DoneToken(TokenWriter.DoneProc, TokenWriter.DoneError, 0);
            return;
        }
        var parameters = new List<NpgsqlParameter>();
        while (!r.AtEnd) parameters.Add(Parameters.Read(r));
        string statement = (string)parameters[0].Value;
        Execute(statement, parameters.Skip(2).ToList(), reply, rpc: true);
    }

    private static readonly Regex LeadingComments = new(@"\A(\s*--[^\n]*(\n|\z))*\s*");
    private static readonly Regex IfExistsDrop = new(@"\AIF\s+EXISTS\s*\((?<query>.*)\)\s*(?<drop>DROP\s+PROC(EDURE)?\s+.*)\z", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex Drop = new(@"\ADROP\s+PROC(EDURE)?\s+(?<name>[^\s;]+)[\s;]*\z", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex Create = new(@"\ACREATE\s+PROC(EDURE)?\s+(?<name>(\[[^\]]+\]|[\w#$@]+)(\.(\[[^\]]+\]|[\w#$@]+))?)", RegexOptions.IgnoreCase);
    private static readonly Regex InformationSchema = new(@"('([^']|'')*')|(""[^""]*"")|\bINFORMATION_SCHEMA\s*\.", RegexOptions.IgnoreCase);
    private static readonly Regex ColumnsManaged = new(@"\AEXEC\s+sys\.sp_columns_managed\s+(?<arguments>.*)\z", RegexOptions.IgnoreCase | RegexOptions.Singleline);

    /// <summary>
    /// Runs one batch and writes its results. Procedure DDL is recorded in the catalog instead of
    /// being run; anything else goes to PostgreSQL with INFORMATION_SCHEMA pointed at the catalog.
    /// </summary>
    private void Execute(string sql, List<NpgsqlParameter> parameters, TokenWriter reply, bool rpc)
    {
        byte inner = rpc ? TokenWriter.DoneInProc : TokenWriter.Done;
        ushort status = 0;
        long count = 0;
        try
        {
            string text = LeadingComments.Replace(sql, "", 1);
            Match m;
            if ((m = IfExistsDrop.Match(text)).Success)
            {
                using var exists = new NpgsqlCommand("SELECT EXISTS (" + Translate(m.Groups["query"].Value) + ")", _pg);
                exists.Parameters.AddRange(parameters.ToArray());
                if ((bool)exists.ExecuteScalar())
                    DropProcedure(Drop.Match(m.Groups["drop"].Value).Groups["name"].Value, reply);
            }
            else if ((m = Drop.Match(text)).Success)
                DropProcedure(m.Groups["name"].Value, reply);
            else if ((m = Create.Match(text)).Success)
                CreateProcedure(m.Groups["name"].Value, text, reply);
            else
            {
                using var command = new NpgsqlCommand(Translate(sql), _pg);
                command.Parameters.AddRange(parameters.ToArray());
                using var reader = command.ExecuteReader();
                do
                {
                    if (reader.FieldCount > 0)
                        Results.Write(reader, sql, reply, inner);
                } while (reader.NextResult());
                count = reader.RecordsAffected;
                if (count >= 0) status = TokenWriter.DoneCount;
            }
            if (reply.HasError) status |= TokenWriter.DoneError;
        }
        catch (Exception ex)
        {
            string message = ex is PostgresException pg ? pg.MessageText : ex.Message;
            // Every failure, whatever its SQLSTATE, becomes error 50000, state 1, severity 16 with
            // PostgreSQL's text, where SQL Server gives each error its own number.
            reply.Error(50000, 1, 16, message);
            status = TokenWriter.DoneError;
            count = 0;
        }
        if (rpc)
        {
            reply.Byte(0x79); reply.Int(status == TokenWriter.DoneError ? 1 : 0);
            reply.DoneToken(TokenWriter.DoneProc, status, Math.Max(count, 0));
        }
        else
            reply.DoneToken(TokenWriter.Done, status, Math.Max(count, 0));
    }

    private static string Translate(string sql) =>
        ColumnsManaged.Replace(InformationSchema.Replace(sql, m => m.Value.StartsWith('\'') || m.Value.StartsWith('"') ? m.Value : "sqlserver."),
            "SELECT * FROM sqlserver.sp_columns_managed(${arguments})");

    /// <summary>Splits "[dbo].[name]", "dbo.name" or "name" into schema (dbo by default) and name.</summary>
    private static (string Schema, string Name) SplitName(string name)
    {
        var parts = name.Replace("[", "").Replace("]", "").Split('.');
        return parts.Length == 2 ? (parts[0], parts[1]) : ("dbo", parts[0]);
    }

    private void DropProcedure(string written, TokenWriter reply)
    {
        var (schema, name) = SplitName(written);
        using var command = new NpgsqlCommand("DELETE FROM sqlserver.procedures WHERE schema_name = @schema AND name = @name", _pg);
        command.Parameters.AddWithValue("schema", schema);
        command.Parameters.AddWithValue("name", name);
        if (command.ExecuteNonQuery() == 0)
            reply.Error(3701, 5, 11, $"Cannot drop the procedure '{written.Replace("[", "").Replace("]", "")}', because it does not exist or you do not have permission.");
    }

    private void CreateProcedure(string written, string definition, TokenWriter reply)
    {
        var (schema, name) = SplitName(written);
        // The definition is stored as text and never compiled, unlike SQL Server, which parses the
        // body at CREATE.
        using var command = new NpgsqlCommand("INSERT INTO sqlserver.procedures (schema_name, name, definition) VALUES (@schema, @name, @definition) ON CONFLICT DO NOTHING", _pg);
        command.Parameters.AddWithValue("schema", schema);
        command.Parameters.AddWithValue("name", name);
        command.Parameters.AddWithValue("definition", definition);
        if (command.ExecuteNonQuery() == 0)
            reply.Error(2714, 3, 16, $"There is already an object named '{name}' in the database.");
    }
}
