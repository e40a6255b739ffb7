// Stand-in for a SQL Server: RPC parameters in and result sets out, between TDS types and PostgreSQL values.
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

static class Parameters
{
    /// <summary>Reads one RPC parameter: name, status, TYPE_INFO, value.</summary>
    public static NpgsqlParameter Read(TokenReader r)
    {
        string name = r.BVarChar();
        r.Byte(); // status flags
        byte type = r.Byte();
        var p = new NpgsqlParameter { ParameterName = name };
        switch (type)
        {
            case 0x26: // INTN
            {
                r.Byte();
                int length = r.Byte();
                (p.NpgsqlDbType, p.Value) = length switch
                {
                    0 => (NpgsqlDbType.Integer, DBNull.Value),
                    1 => (NpgsqlDbType.Smallint, (short)r.Byte()),
                    2 => (NpgsqlDbType.Smallint, (short)r.UShort()),
                    4 => (NpgsqlDbType.Integer, r.Int()),
                    _ => (NpgsqlDbType.Bigint, (object)r.Long()),
                };
                break;
            }
            case 0x68: // BITN
                r.Byte();
                p.NpgsqlDbType = NpgsqlDbType.Boolean;
                p.Value = r.Byte() == 0 ? DBNull.Value : r.Byte() != 0;
                break;
            case 0x6D: // FLTN
            {
                r.Byte();
                int length = r.Byte();
                p.NpgsqlDbType = length == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double;
                p.Value = length switch
                {
                    0 => DBNull.Value,
                    4 => BitConverter.Int32BitsToSingle(r.Int()),
                    _ => BitConverter.Int64BitsToDouble(r.Long()),
                };
                break;
            }
            case 0x6F: // DATETIMN
                r.Byte();
                p.NpgsqlDbType = NpgsqlDbType.Timestamp;
                p.Value = r.Byte() == 0 ? DBNull.Value
                    : TokenWriter.Epoch.AddDays(r.Int()).AddTicks((long)Math.Round(r.Int() * (double)TimeSpan.TicksPerSecond / 300));
                break;
            case 0x6A or 0x6C: // DECIMALN, NUMERICN
            {
                r.Byte(); r.Byte();
                int scale = r.Byte(), length = r.Byte();
                p.NpgsqlDbType = NpgsqlDbType.Numeric;
                if (length == 0) { p.Value = DBNull.Value; break; }
                bool positive = r.Byte() == 1;
                var magnitude = new BigInteger(r.Bytes(length - 1), isUnsigned: true);
                var value = (decimal)magnitude / (decimal)BigInteger.Pow(10, scale);
                p.Value = positive ? value : -value;
                break;
            }
            case 0xE7 or 0xEF or 0xA7 or 0xAF: // NVARCHAR, NCHAR, BIGVARCHAR, BIGCHAR
            {
                int maxLength = r.UShort();
                r.Bytes(5); // collation
                var encoding = type is 0xE7 or 0xEF ? Encoding.Unicode : Encoding.Latin1;
                byte[] bytes = maxLength == 0xFFFF ? r.Plp() : ReadShortBytes(r);
                p.NpgsqlDbType = NpgsqlDbType.Text;
                p.Value = bytes == null ? DBNull.Value : encoding.GetString(bytes);
                break;
            }
            case 0xA5 or 0xAD: // BIGVARBINARY, BIGBINARY
            {
                int maxLength = r.UShort();
                byte[] bytes = maxLength == 0xFFFF ? r.Plp() : ReadShortBytes(r);
                p.NpgsqlDbType = NpgsqlDbType.Bytea;
                p.Value = (object)bytes ?? DBNull.Value;
                break;
            }
            default:
                throw new NotSupportedException($"The stand-in does not take parameters of TDS type 0x{type:X2} ({name}).");
        }
        return p;
    }

    private static byte[] ReadShortBytes(TokenReader r)
    {
        int length = r.UShort();
        return length == 0xFFFF ? null : r.Bytes(length);
    }
}

static class Results
{
    /// <summary>
    /// Writes the current result set: column metadata, rows, and a DONE with the row count. Column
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
        var types = new Type[reader.FieldCount];
        var scales = new byte[reader.FieldCount];
        reply.Byte(0x81);
        reply.UShort(reader.FieldCount);
        for (int i = 0; i < reader.FieldCount; i++)
        {
            types[i] = reader.GetFieldType(i);
            reply.Int(0);
            reply.UShort(0x0001); // nullable
            if (types[i] == typeof(int) || types[i] == typeof(long) || types[i] == typeof(short))
            {
                reply.Byte(0x26); reply.Byte((byte)(types[i] == typeof(int) ? 4 : types[i] == typeof(long) ? 8 : 2));
            }
            else if (types[i] == typeof(bool)) { reply.Byte(0x68); reply.Byte(1); }
            else if (types[i] == typeof(double) || types[i] == typeof(float))
            {
                reply.Byte(0x6D); reply.Byte((byte)(types[i] == typeof(double) ? 8 : 4));
            }
            else if (types[i] == typeof(DateTime)) { reply.Byte(0x6F); reply.Byte(8); }
            else if (types[i] == typeof(decimal))
            {
                scales[i] = (byte)rows.Select(row => row[i] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max();
                reply.Byte(0x6A); reply.Byte(17); reply.Byte(38); reply.Byte(scales[i]);
            }
            else if (types[i] == typeof(byte[])) { reply.Byte(0xA5); reply.UShort(0xFFFF); }
            else
            {
                types[i] = typeof(string);
                reply.Byte(0xE7); reply.UShort(0xFFFF); reply.Bytes(TokenWriter.Collation);
            }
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
                Type type = types[i];
                if (type == typeof(string))
                    reply.Plp(value == null ? null : Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
                else if (type == typeof(byte[]))
                    reply.Plp((byte[])value);
                else if (value == null)
                    reply.Byte(0);
                else if (type == typeof(int)) { reply.Byte(4); reply.Int((int)value); }
                else if (type == typeof(long)) { reply.Byte(8); reply.Long((long)value); }
                else if (type == typeof(short)) { reply.Byte(2); reply.UShort((short)value); }
                else if (type == typeof(bool)) { reply.Byte(1); reply.Byte((byte)((bool)value ? 1 : 0)); }
                else if (type == typeof(double)) { reply.Byte(8); reply.Long(BitConverter.DoubleToInt64Bits((double)value)); }
                else if (type == typeof(float)) { reply.Byte(4); reply.Int(BitConverter.SingleToInt32Bits((float)value)); }
                else if (type == typeof(DateTime)) reply.DateTime((DateTime)value);
                else reply.Decimal((decimal)value, scales[i]);
            }
        }
        reply.DoneToken(doneToken, TokenWriter.DoneMore | TokenWriter.DoneCount, rows.Count);
    }
}
