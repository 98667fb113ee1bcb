// Stand-in for Microsoft SQL Server for local runs and tests: the TDS 7.4 side (packets, tokens, type encodings)
// that System.Data.SqlClient and EF6 talk to.
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using NpgsqlTypes;

namespace SqlServerStub;

enum TC { Int, Bit, Dec, Flt, Fecha2, Fecha, Hora, Guid, Texto, Bin }

class Col
{
    public TC T = TC.Texto;
    public byte Len, Prec, Escala;
    public string Nombre;

    // Tipo SQL Server de una columna a partir del tipo .NET que da Npgsql (todas anulables: tipos N).
    public static Col De(Type ft, string dt, string nombre, List<object[]> filas, int i)
    {
        // Every column is reported as nullable. Text is always nvarchar(max) and bytes
        // varbinary(max), whatever the declared length. All timestamps, including the datetime
        // domain, go out as datetime2(7), whereas SQL Server sends each column's declared type.
        var c = new Col { Nombre = nombre };
        if (ft == typeof(int)) (c.T, c.Len) = (TC.Int, 4);
        else if (ft == typeof(short)) (c.T, c.Len) = (TC.Int, 2);
        else if (ft == typeof(long)) (c.T, c.Len) = (TC.Int, 8);
        else if (ft == typeof(byte)) (c.T, c.Len) = (TC.Int, 1);
        else if (ft == typeof(bool)) (c.T, c.Len) = (TC.Bit, 1);
        else if (ft == typeof(double)) (c.T, c.Len) = (TC.Flt, 8);
        else if (ft == typeof(float)) (c.T, c.Len) = (TC.Flt, 4);
        else if (ft == typeof(Guid)) c.T = TC.Guid;
        else if (ft == typeof(byte[])) c.T = TC.Bin;
        else if (ft == typeof(TimeSpan) || ft == typeof(TimeOnly)) c.T = TC.Hora;
        else if (ft == typeof(DateOnly) || ft == typeof(DateTime) && dt == "date") c.T = TC.Fecha;
        else if (ft == typeof(DateTime) || ft == typeof(DateTimeOffset)) c.T = TC.Fecha2;
        else if (ft == typeof(decimal))
        {
            c.T = TC.Dec;
            var m = Regex.Match(dt, @"\((\d+),(\d+)\)");
            (c.Prec, c.Escala) = m.Success ? (byte.Parse(m.Groups[1].Value), byte.Parse(m.Groups[2].Value))
                : ((byte)38, (byte)filas.Select(f => f[i] is decimal d ? d.Scale : 0).DefaultIfEmpty(0).Max());
            (c.Prec, c.Escala) = (Math.Min(c.Prec, (byte)38), Math.Min(c.Escala, (byte)28));
        }
        return c;
    }
}

class Param
{
    public string Nombre, Clave;   // Nombre como lo envió el cliente (@x); Clave sin @ y en minúsculas
    public object Valor;
    public NpgsqlDbType Tipo;
    public bool Salida;
    public Col SalCol;
    public object SalValor;

    public string Texto() => Valor switch
    {
        null => null,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", Tds.Inv),
        bool b => b ? "true" : "false",
        byte[] b => "\\x" + Convert.ToHexString(b),
        IFormattable f => f.ToString(null, Tds.Inv),
        var v => v.ToString(),
    };
}

class TdsEscritor
{
    static readonly byte[] Colacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream m = new();

    public void B(int b) => m.WriteByte((byte)b);
    public void Bs(byte[] b) => m.Write(b);
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) => Bs(BitConverter.GetBytes(v));
    public void I64(long v) => Bs(BitConverter.GetBytes(v));
    void Ent(long v, int n) { for (int k = 0; k < n; k++) B((int)(v >> (8 * k))); }
    public void Str(string s) => Bs(Encoding.Unicode.GetBytes(s));
    public void BVar(string s) { B(s.Length); Str(s); }

    public void Env(byte tipo, byte[] nuevo, byte[] viejo)
    {
        B(0xE3); U16(3 + nuevo.Length + viejo.Length); B(tipo);
        B(nuevo.Length); Bs(nuevo); B(viejo.Length); Bs(viejo);
    }
    public void EnvTexto(byte tipo, string nuevo, string viejo)
    {
        B(0xE3); U16(3 + 2 * (nuevo.Length + viejo.Length)); B(tipo); BVar(nuevo); BVar(viejo);
    }
    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        // The same server version and TDS 7.4 are always reported, whatever PostgreSQL server is
        // behind the session.
        B(0xAD); U16(10 + 2 * prog.Length); B(1); Bs(new byte[] { 0x74, 0, 0, 4 }); BVar(prog); Bs(new byte[] { 15, 0, 0x07, 0xD0 });
    }
    public void Colacion7() => Env(7, Colacion, Array.Empty<byte>());
    public void Done(byte tok, int estado, int cmd, long filas) { B(tok); U16(estado); U16(cmd); I64(filas); }
    public void Error(int num, string msg, byte estado = 1, byte clase = 16)
    {
        if (msg.Length > 4000) msg = msg[..4000];
        const string srv = "SqlServerStub";
        B(clase > 10 ? 0xAA : 0xAB); U16(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * srv.Length + 1 + 4);
        I32(num); B(estado); B(clase); U16(msg.Length); Str(msg); BVar(srv); B(0); I32(1);
    }

    public void Columnas(List<Col> cols)
    {
        B(0x81); U16(cols.Count);
        foreach (var c in cols) { I32(0); U16(0x0001); TipoInfo(c); BVar(c.Nombre); }
    }
    public void Fila(List<Col> cols, object[] f) { B(0xD1); for (int i = 0; i < cols.Count; i++) Valor(cols[i], f[i]); }
    public void RetornoValor(int ordinal, string nombre, Col c, object v)
    {
        B(0xAC); U16(ordinal); BVar(nombre); B(1); I32(0); U16(0x0001); TipoInfo(c); Valor(c, v);
    }

    void TipoInfo(Col c)
    {
        switch (c.T)
        {
            case TC.Int: B(0x26); B(c.Len); break;
            case TC.Bit: B(0x68); B(1); break;
            case TC.Flt: B(0x6D); B(c.Len); break;
            case TC.Guid: B(0x24); B(16); break;
            case TC.Dec: B(0x6A); B(17); B(c.Prec); B(c.Escala); break;
            case TC.Fecha2: B(0x2A); B(7); break;
            case TC.Fecha: B(0x28); break;
            case TC.Hora: B(0x29); B(7); break;
            case TC.Texto: B(0xE7); U16(0xFFFF); Bs(Colacion); break;
            case TC.Bin: B(0xA5); U16(0xFFFF); break;
        }
    }

    void Plp(byte[] d)
    {
        I64(d.Length);
        if (d.Length > 0) { I32(d.Length); Bs(d); }
        I32(0);
    }

    void Valor(Col c, object v)
    {
        if (v == null || v is DBNull) { if (c.T is TC.Texto or TC.Bin) I64(-1); else B(0); return; }
        switch (c.T)
        {
            case TC.Int: B(c.Len); Ent(Convert.ToInt64(v), c.Len); break;
            case TC.Bit: B(1); B(Convert.ToBoolean(v) ? 1 : 0); break;
            case TC.Flt: B(c.Len); Bs(c.Len == 4 ? BitConverter.GetBytes(Convert.ToSingle(v)) : BitConverter.GetBytes(Convert.ToDouble(v))); break;
            case TC.Guid: B(16); Bs(((Guid)v).ToByteArray()); break;
            case TC.Dec:
                var d = Math.Round(Convert.ToDecimal(v), c.Escala);
                var bits = decimal.GetBits(d);
                var mag = (new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64)
                          * BigInteger.Pow(10, c.Escala - d.Scale);
                var mb = mag.ToByteArray(true, false);
                B(17); B(d < 0 ? 0 : 1); Bs(mb); Bs(new byte[16 - mb.Length]);
                break;
            case TC.Fecha2:
                // A DateTimeOffset is sent as its UTC time in a datetime2 value, so its offset is
                // lost, unlike SQL Server's datetimeoffset type.
                var dt = v is DateTimeOffset o ? o.UtcDateTime : (DateTime)v;
                B(8); Ent(dt.TimeOfDay.Ticks, 5); Ent(dt.Date.Ticks / TimeSpan.TicksPerDay, 3);
                break;
            case TC.Fecha:
                var f = v is DateOnly x ? x.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
                B(3); Ent(f.Ticks / TimeSpan.TicksPerDay, 3);
                break;
            case TC.Hora: B(5); Ent(v is TimeOnly to ? to.Ticks : ((TimeSpan)v).Ticks, 5); break;
            case TC.Texto: Plp(Encoding.Unicode.GetBytes(v is IFormattable fo ? fo.ToString(null, Tds.Inv) : v.ToString())); break;
            case TC.Bin: Plp((byte[])v); break;
        }
    }

    // Respuesta partida en paquetes del tamaño negociado (tipo 4, último con EOM).
    public void Enviar(Stream s, int tam)
    {
        var d = m.ToArray();
        int pos = 0; byte id = 1;
        do
        {
            int n = Math.Min(tam - 8, d.Length - pos);
            bool ult = pos + n >= d.Length;
            // The header carries the same fixed session id for every connection, whereas SQL
            // Server gives each session its own.
            s.Write(new byte[] { 4, (byte)(ult ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x34, id++, 0 });
            s.Write(d, pos, n);
            pos += n;
        } while (pos < d.Length);
        s.Flush();
    }
}

static class Tds
{
    public static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;

    // Lee un mensaje completo (uno o varios paquetes hasta EOM). null al cerrar el cliente.
    public static (byte Tipo, byte Estado, byte[] Datos)? Leer(Stream s)
    {
        var datos = new MemoryStream(); byte tipo = 0, estado = 0; bool primero = true;
        var h = new byte[8];
        while (true)
        {
            if (!Exacto(s, h)) return null;
            var cuerpo = new byte[(h[2] << 8 | h[3]) - 8];
            if (!Exacto(s, cuerpo)) return null;
            if (primero) { tipo = h[0]; estado = h[1]; primero = false; }
            datos.Write(cuerpo);
            if ((h[1] & 1) != 0) return (tipo, estado, datos.ToArray());
        }
    }

    static bool Exacto(Stream s, byte[] b)
    {
        for (int n = 0, k; n < b.Length; n += k)
            if ((k = s.Read(b, n, b.Length - n)) == 0) return false;
        return true;
    }

    public static string Ucs2(byte[] d, int p, int chars) => Encoding.Unicode.GetString(d, p, 2 * chars);

    // Un valor de parámetro RPC: TYPE_INFO y valor, como los envía SqlClient.
    public static (object, NpgsqlDbType) LeerValor(byte[] d, ref int p)
    {
        int q = p;
        var r = Valor();
        p = q;
        return r;

        (object, NpgsqlDbType) Valor()
        {
            byte t = d[q++];
            int u16() { int v = d[q] | d[q + 1] << 8; q += 2; return v; }
            long ent(int n) { long v = 0; for (int k = 0; k < n; k++) v |= (long)d[q + k] << (8 * k); q += n; return v; }
            byte[] bytes(bool largo)
            {
                if (largo)
                {
                    if (BitConverter.ToUInt64(d, q) == ulong.MaxValue) { q += 8; return null; }
                    q += 8; var ms = new MemoryStream();
                    for (int n; (n = (int)ent(4)) > 0; q += n) ms.Write(d, q, n);
                    return ms.ToArray();
                }
                int len = u16();
                if (len == 0xFFFF) return null;
                q += len; return d[(q - len)..q];
            }
            DateTime fecha(long dias) => DateTime.MinValue.AddDays(dias);
            switch (t)
            {
                case 0x30: return ((short)d[q++], NpgsqlDbType.Smallint);
                case 0x34: return ((short)ent(2), NpgsqlDbType.Smallint);
                case 0x38: return ((int)ent(4), NpgsqlDbType.Integer);
                case 0x7F: return (ent(8), NpgsqlDbType.Bigint);
                case 0x32: return (d[q++] != 0, NpgsqlDbType.Boolean);
                case 0x3B: q += 4; return (BitConverter.ToSingle(d, q - 4), NpgsqlDbType.Real);
                case 0x3E: q += 8; return (BitConverter.ToDouble(d, q - 8), NpgsqlDbType.Double);
                case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24:
                {
                    q++;
                    int len = d[q++];
                    var tipo = t switch
                    {
                        0x26 => len == 8 ? NpgsqlDbType.Bigint : len == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint,
                        0x68 => NpgsqlDbType.Boolean, 0x6D => len == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double,
                        0x6E => NpgsqlDbType.Numeric, 0x6F => NpgsqlDbType.Timestamp, _ => NpgsqlDbType.Uuid,
                    };
                    if (len == 0) return (null, tipo);
                    object v = t switch
                    {
                        0x26 => len switch { 1 => (short)ent(1), 2 => (short)ent(2), 4 => (int)ent(4), _ => ent(8) },
                        0x68 => ent(1) != 0,
                        0x6D => len == 4 ? BitConverter.Int32BitsToSingle((int)ent(4)) : BitConverter.Int64BitsToDouble(ent(8)),
                        0x6E => len == 4 ? (int)ent(4) / 10000m : ((long)(int)ent(4) << 32 | ent(4)) / 10000m,
                        0x6F => len == 4 ? new DateTime(1900, 1, 1).AddDays(ent(2)).AddMinutes(ent(2))
                                         : new DateTime(1900, 1, 1).AddDays((int)ent(4)).AddTicks((long)Math.Round(ent(4) * 100000m / 3)),
                        _ => new Guid(d.AsSpan((q += 16) - 16, 16)),
                    };
                    return (v, tipo);
                }
                case 0x6A or 0x6C:
                {
                    q += 2;
                    int escala = d[q++], len = d[q++];
                    if (len == 0) return (null, NpgsqlDbType.Numeric);
                    bool pos = d[q++] == 1;
                    var m = new byte[16]; d.AsSpan(q, len - 1).CopyTo(m); q += len - 1;
                    return (new decimal(BitConverter.ToInt32(m, 0), BitConverter.ToInt32(m, 4), BitConverter.ToInt32(m, 8), !pos, (byte)escala), NpgsqlDbType.Numeric);
                }
                case 0x28 or 0x29 or 0x2A or 0x2B:
                {
                    int escala = t == 0x28 ? 0 : d[q++], len = d[q++];
                    var tipo = t switch { 0x28 => NpgsqlDbType.Date, 0x29 => NpgsqlDbType.Time, 0x2A => NpgsqlDbType.Timestamp, _ => NpgsqlDbType.TimestampTz };
                    if (len == 0) return (null, tipo);
                    int nt = t == 0x28 ? 0 : len - (t == 0x29 ? 0 : t == 0x2A ? 3 : 5);
                    long tics = ent(nt) * (long)Math.Pow(10, 7 - escala);
                    if (t == 0x29) return (new TimeSpan(tics), tipo);
                    var f = fecha(ent(3)).AddTicks(tics);
                    // The two offset bytes are skipped, so a datetimeoffset parameter arrives only
                    // as its UTC time.
                    if (t == 0x2B) { q += 2; return (DateTime.SpecifyKind(f, DateTimeKind.Utc), tipo); }
                    return (f, tipo);
                }
                case 0xE7 or 0xEF or 0xA7 or 0xAF:
                {
                    // The five collation bytes are skipped, and varchar data is always decoded as
                    // Latin-1. SQL Server uses the code page of the parameter's collation.
                    bool largo = u16() == 0xFFFF; q += 5;
                    var b = bytes(largo);
                    return (b == null ? null : t is 0xE7 or 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b), NpgsqlDbType.Citext);
                }
                case 0xA5 or 0xAD:
                    return (bytes(u16() == 0xFFFF), NpgsqlDbType.Bytea);
                case 0x63 or 0x23:
                {
                    // NTEXT/TEXT: SqlClient sends sp_executesql's @stmt this way when it is over 4000 characters.
                    q += 9;
                    long len = ent(4);
                    if (len == 0xFFFFFFFF) return (null, NpgsqlDbType.Citext);
                    q += (int)len;
                    var b = d[(q - (int)len)..q];
                    return (t == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b), NpgsqlDbType.Citext);
                }
                // Types not handled above, such as xml, sql_variant or table-valued parameters,
                // end in an error here, though SQL Server accepts them.
                default: throw new NotSupportedException($"TDS type 0x{t:X2} is not supported");
            }
        }
    }
}
