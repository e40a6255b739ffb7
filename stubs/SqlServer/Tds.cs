// Stand-in for a SQL Server: TDS packet framing and the token writer/reader used by Session.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Reads client messages (one or more packets up to end-of-message) and sends server replies split into packets.</summary>
sealed class TdsStream(Stream stream)
{
    public int PacketSize = 4096;

    /// <summary>Returns the message type and its payload, or null when the client has gone.</summary>
    public (byte Type, byte[] Payload)? Read()
    {
        var payload = new MemoryStream();
        var header = new byte[8];
        byte type;
        while (true)
        {
            if (!Fill(header)) return null;
            type = header[0];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!Fill(body)) return null;
            payload.Write(body);
            if ((header[1] & 0x01) != 0) break;
        }
        return (type, payload.ToArray());
    }

    private bool Fill(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    public void Send(byte[] data, byte type = 0x04)
    {
        int chunk = PacketSize - 8, offset = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(chunk, data.Length - offset);
            var packet = new byte[n + 8];
            packet[0] = type;
            packet[1] = (byte)(offset + n >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)(n + 8));
            packet[6] = id++;
            Array.Copy(data, offset, packet, 8, n);
            stream.Write(packet);
            offset += n;
        } while (offset < data.Length);
        stream.Flush();
    }
}

/// <summary>Builds a reply out of TDS tokens.</summary>
sealed class TokenWriter
{
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
    public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
    /// <summary>Latin1_General_CI_AS-style collation: LCID 0x0409, case-insensitive, sort id 52.</summary>
    public static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    private readonly MemoryStream _buffer = new();
    public byte[] ToArray() => _buffer.ToArray();

    public void Byte(byte b) => _buffer.WriteByte(b);
    public void Bytes(byte[] b) => _buffer.Write(b);
    public void UShort(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); _buffer.Write(s); }
    public void Int(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); _buffer.Write(s); }
    public void Long(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); _buffer.Write(s); }
    /// <summary>String with a one-byte character count.</summary>
    public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    /// <summary>String with a two-byte character count.</summary>
    public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>Writes a token whose body is prefixed by its two-byte length.</summary>
    public void Sized(byte token, Action<TokenWriter> body)
    {
        var inner = new TokenWriter();
        body(inner);
        var bytes = inner.ToArray();
        Byte(token);
        UShort(bytes.Length);
        Bytes(bytes);
    }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });

    public bool HasError;

    public void Error(int number, byte state, byte severity, string message)
    {
        HasError = true;
        Sized(0xAA, w =>
        {
            w.Int(number); w.Byte(state); w.Byte(severity);
            w.UsVarChar(message); w.BVarChar(Environment.MachineName); w.BVarChar(""); w.Int(1);
        });
    }

    public void DoneToken(byte token, ushort status, long rowCount)
    {
        Byte(token); UShort(status); UShort(0); Long(rowCount);
    }

    /// <summary>Partially length-prefixed value: total length, one chunk, terminator; null as all ones.</summary>
    public void Plp(byte[] data)
    {
        if (data == null) { Long(-1); return; }
        Long(data.Length);
        if (data.Length > 0) { Int(data.Length); Bytes(data); }
        Int(0);
    }
}

/// <summary>Reads little-endian values out of a client message.</summary>
sealed class TokenReader(byte[] data, int position = 0)
{
    public int Position = position;
    public byte Byte() => data[Position++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(Position)); Position += 2; return v; }
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(Position)); Position += 4; return v; }
    public byte[] Bytes(int n) { var b = data.AsSpan(Position, n).ToArray(); Position += n; return b; }
    public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public string BVarChar() => Unicode(Byte());
    public string Rest() => Encoding.Unicode.GetString(data, Position, data.Length - Position);
    public bool AtEnd => Position >= data.Length;
}
