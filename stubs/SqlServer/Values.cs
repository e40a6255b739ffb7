// Stand-in for a SQL Server: RPC parameters in and result sets out, between TDS types and PostgreSQL values.
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

static class Parameters
{
    /// <summary>Reads one RPC parameter: name, status, TYPE_INFO, value. Callers send strings, as NVARCHAR up to 4000 characters.</summary>
    public static NpgsqlParameter Read(TokenReader r)
    {
        string name = r.BVarChar();
        r.Byte(); // status flags
        byte type = r.Byte();
        int maxLength = r.UShort();
        if (type != 0xE7 || maxLength == 0xFFFF)
            throw new NotSupportedException($"The stand-in takes NVARCHAR parameters up to 4000 characters, not TDS type 0x{type:X2} ({name}).");
        r.Bytes(5); // collation
        int length = r.UShort();
        return new NpgsqlParameter
        {
            ParameterName = name,
            NpgsqlDbType = NpgsqlDbType.Text,
            Value = length == 0xFFFF ? DBNull.Value : r.Unicode(length / 2),
        };
    }
}

static class Results
{
    /// <summary>
    /// Writes the current result set: column metadata, rows, and a DONE with the row count. Callers
    /// read int and string columns: an int column goes as INTN, any other as NVARCHAR(MAX) text. Column
    /// names keep the case in which the statement wrote them, as PostgreSQL folds them to lower case.
    /// </summary>
    public static void Write(NpgsqlDataReader reader, string sql, TokenWriter reply, byte doneToken)
    {
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        var ints = new bool[reader.FieldCount];
        reply.Byte(0x81);
        reply.UShort(reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            ints[i] = reader.GetFieldType(i) == typeof(int);
            reply.Int(0);
            reply.UShort(0x0001); // nullable
            if (ints[i]) { reply.Byte(0x26); reply.Byte(4); }
            else { reply.Byte(0xE7); reply.UShort(0xFFFF); reply.Bytes(TokenWriter.Collation); }
            string name = reader.GetName(i);
            var written = Regex.Match(sql, @"(?<![\w@])" + Regex.Escape(name) + @"(?!\w)", RegexOptions.IgnoreCase);
            reply.BVarChar(written.Success ? written.Value : name);
        }
        foreach (var row in rows)
        {
            reply.Byte(0xD1);
            for (int i = 0; i < row.Length; i++)
            {
                object value = row[i] is DBNull ? null : row[i];
                if (!ints[i])
                    reply.Plp(value == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                else if (value == null)
                    reply.Byte(0);
                else { reply.Byte(4); reply.Int((int)value); }
            }
        }
        reply.DoneToken(doneToken, TokenWriter.DoneMore | TokenWriter.DoneCount, rows.Count);
    }
}
