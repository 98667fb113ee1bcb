// Stand-in for Microsoft SQL Server for local runs and tests: speaks TDS 7.4 on 127.0.0.1 and hands the work to PostgreSQL.
//   SqlServerStub --port 14330 --pg "<Npgsql connection string>"                    serves SqlClient/EF6
//   SqlServerStub --pg "..." [--create] --run a.sql b.sql ...                         runs T-SQL scripts (batches split by GO)
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStub;

static class Program
{
    // Lo que T-SQL da por hecho y PostgreSQL no trae: esquema dbo, citext (intercalación CI), bit comparado con 0/1,
    // '+' de cadenas, el rango de datetime (1753-01-01 .. 9999-12-31) y las funciones de SQL Server que EF6 y los scripts usan.
    static readonly string[] Preludio =
    {
        "CREATE SCHEMA IF NOT EXISTS dbo",
        "CREATE EXTENSION IF NOT EXISTS citext SCHEMA public",
        "UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'int4'::regtype AND casttarget = 'bool'::regtype",
        "CREATE OR REPLACE FUNCTION public.tds_bi_eq(boolean, int) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)'",
        "CREATE OR REPLACE FUNCTION public.tds_ib_eq(int, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) = $2'",
        "CREATE OR REPLACE FUNCTION public.tds_bi_ne(boolean, int) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)'",
        "CREATE OR REPLACE FUNCTION public.tds_ib_ne(int, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) <> $2'",
        "CREATE OPERATOR public.= (LEFTARG = boolean, RIGHTARG = int, FUNCTION = public.tds_bi_eq)",
        "CREATE OPERATOR public.= (LEFTARG = int, RIGHTARG = boolean, FUNCTION = public.tds_ib_eq)",
        "CREATE OPERATOR public.<> (LEFTARG = boolean, RIGHTARG = int, FUNCTION = public.tds_bi_ne)",
        "CREATE OPERATOR public.<> (LEFTARG = int, RIGHTARG = boolean, FUNCTION = public.tds_ib_ne)",
        "CREATE OPERATOR public.+ (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat)",
        "CREATE DOMAIN public.datetime AS timestamp(3) CHECK (VALUE >= '1753-01-01' AND VALUE < '10000-01-01')",
        "CREATE OR REPLACE FUNCTION public.len(text) RETURNS int LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim($1))'",
        "CREATE OR REPLACE FUNCTION public.charindex(text, text, int DEFAULT 1) RETURNS int LANGUAGE sql IMMUTABLE AS " +
            "'SELECT CASE WHEN strpos(lower(substr($2, greatest($3, 1))), lower($1)) = 0 THEN 0 ELSE strpos(lower(substr($2, greatest($3, 1))), lower($1)) + greatest($3, 1) - 1 END'",
        "CREATE OR REPLACE FUNCTION public.getdate() RETURNS timestamp LANGUAGE sql VOLATILE AS 'SELECT clock_timestamp()::timestamp(3)'",
        "CREATE OR REPLACE FUNCTION public.sysdatetime() RETURNS timestamp LANGUAGE sql VOLATILE AS 'SELECT clock_timestamp()::timestamp'",
        "CREATE OR REPLACE FUNCTION public.getutcdate() RETURNS timestamp LANGUAGE sql VOLATILE AS $$SELECT (clock_timestamp() AT TIME ZONE 'UTC')::timestamp(3)$$",
        "CREATE OR REPLACE FUNCTION public.dateadd(text, double precision, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $$SELECT $3 + CASE " +
            "WHEN $1 = 'quarter' THEN $2 * 3 * interval '1 month' WHEN $1 IN ('dow', 'doy') THEN $2 * interval '1 day' ELSE $2 * ('1 ' || $1)::interval END$$",
        "CREATE OR REPLACE FUNCTION public.datediff(text, timestamp, timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS $$SELECT (CASE $1 " +
            "WHEN 'year' THEN date_part('year', $3) - date_part('year', $2) " +
            "WHEN 'quarter' THEN (date_part('year', $3) - date_part('year', $2)) * 4 + date_part('quarter', $3) - date_part('quarter', $2) " +
            "WHEN 'month' THEN (date_part('year', $3) - date_part('year', $2)) * 12 + date_part('month', $3) - date_part('month', $2) " +
            "WHEN 'week' THEN (($3::date - date_part('dow', $3)::int) - ($2::date - date_part('dow', $2)::int)) / 7 " +
            "WHEN 'hour' THEN date_part('epoch', date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600 " +
            "WHEN 'minute' THEN date_part('epoch', date_trunc('minute', $3) - date_trunc('minute', $2)) / 60 " +
            "WHEN 'second' THEN date_part('epoch', date_trunc('second', $3) - date_trunc('second', $2)) " +
            "WHEN 'millisecond' THEN date_part('epoch', $3 - $2) * 1000 ELSE $3::date - $2::date END)::int$$",
        "CREATE OR REPLACE FUNCTION public.datepart(text, timestamp) RETURNS int LANGUAGE sql IMMUTABLE AS " +
            "$$SELECT CASE WHEN $1 = 'dow' THEN date_part('dow', $2)::int + 1 ELSE date_part($1, $2)::int END$$",
        "CREATE OR REPLACE FUNCTION public.serverproperty(text) RETURNS text LANGUAGE sql IMMUTABLE AS $$SELECT CASE lower($1) " +
            "WHEN 'engineedition' THEN '3' WHEN 'productversion' THEN '15.0.2000.5' WHEN 'productlevel' THEN 'RTM' WHEN 'edition' THEN 'Developer Edition (64-bit)' " +
            "WHEN 'collation' THEN 'SQL_Latin1_General_CP1_CI_AS' WHEN 'servername' THEN 'localhost' WHEN 'isfulltextinstalled' THEN '0' END$$",
        "CREATE OR REPLACE FUNCTION public.db_name() RETURNS text LANGUAGE sql STABLE AS 'SELECT current_database()::text'",
        "CREATE OR REPLACE FUNCTION public.object_id(text, text DEFAULT NULL) RETURNS oid LANGUAGE sql STABLE AS $$SELECT coalesce(to_regclass(n)::oid, " +
            "(SELECT min(p.oid) FROM pg_proc p WHERE p.proname = regexp_replace(n, '^.*\\.', ''))) FROM (SELECT replace(replace(lower($1), '[', ''), ']', '') AS n) s$$",
    };

    static string Arg(string[] args, string nombre) { int i = Array.IndexOf(args, nombre); return i >= 0 && i + 1 < args.Length ? args[i + 1] : null; }

    static int Main(string[] args)
    {
        var pg = Arg(args, "--pg");
        if (pg == null) { Console.Error.WriteLine("usage: SqlServerStub --pg <connection string> [--port 14330] | [--create] --run file.sql ..."); return 2; }
        var cs = new NpgsqlConnectionStringBuilder(pg);
        if (string.IsNullOrEmpty(cs.SearchPath)) cs.SearchPath = "dbo,public";
        cs.IncludeErrorDetail = true;
        try
        {
            if (args.Contains("--create"))
            {
                var adm = new NpgsqlConnectionStringBuilder(cs.ConnectionString) { Database = "postgres" };
                using var c = new NpgsqlConnection(adm.ConnectionString);
                c.Open();
                foreach (var s in new[] { $"DROP DATABASE IF EXISTS {Traductor.Id(cs.Database)} WITH (FORCE)", $"CREATE DATABASE {Traductor.Id(cs.Database)}" })
                    new NpgsqlCommand(s, c).ExecuteNonQuery();
            }
            using (var c = new NpgsqlConnection(cs.ConnectionString))
            {
                c.Open();
                foreach (var s in Preludio)
                    try { new NpgsqlCommand(s, c).ExecuteNonQuery(); }
                    catch (PostgresException e) when (e.SqlState is "42723" or "42710" or "42501") { }
            }
        }
        catch (Exception e) { Console.Error.WriteLine("PostgreSQL: " + e.Message); return 1; }

        int run = Array.IndexOf(args, "--run");
        if (run >= 0)
        {
            using var ses = new Sesion(cs.ConnectionString);
            foreach (var f in args.Skip(run + 1).TakeWhile(a => !a.StartsWith("--")))
                foreach (var lote in Regex.Split(File.ReadAllText(f), @"^[ \t]*GO[ \t]*\r?$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                    if (!string.IsNullOrWhiteSpace(lote) && !ses.Lote(lote, new(), new TdsEscritor(), false))
                    {
                        Console.Error.WriteLine($"{f}: {ses.UltimoError}");
                        return 1;
                    }
            return 0;
        }

        var l = new TcpListener(IPAddress.Loopback, int.Parse(Arg(args, "--port") ?? "14330"));
        l.Start();
        Console.WriteLine($"SqlServerStub listening on 127.0.0.1:{((IPEndPoint)l.LocalEndpoint).Port} -> {cs.Host}:{cs.Port}/{cs.Database}");
        while (true)
        {
            var cli = l.AcceptTcpClient();
            new Thread(() => Atender(cli, cs.ConnectionString)) { IsBackground = true }.Start();
        }
    }

    static void Atender(TcpClient cli, string cs)
    {
        Sesion ses = null;
        int tam = 4096;
        try
        {
            using var s = cli.GetStream();
            while (Tds.Leer(s) is (byte tipo, byte estado, byte[] d))
            {
                var w = new TdsEscritor();
                int nuevoTam = tam;
                if (ses != null && (estado & 0x08) != 0 && (estado & 0x10) == 0) ses.Reiniciar();
                switch (tipo)
                {
                    case 0x12: // PRELOGIN: versión 15.0.2000, sin cifrado (0x02), sin MARS
                        w.Bs(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
                        break;
                    case 0x10: // LOGIN7: se acepta cualquier usuario
                        ses = new Sesion(cs);
                        int pedido = BitConverter.ToInt32(d, 8);
                        nuevoTam = pedido == 0 ? 4096 : Math.Clamp(pedido, 512, 32767);
                        var db = Tds.Ucs2(d, BitConverter.ToUInt16(d, 68), BitConverter.ToUInt16(d, 70));
                        // The requested database is only echoed back in this ENVCHANGE. Every
                        // session uses the database named in the --pg connection string, unlike
                        // SQL Server, which switches to the requested database or fails the login
                        // when it does not exist.
                        w.EnvTexto(1, db == "" ? "master" : db, "master");
                        w.Colacion7();
                        w.LoginAck();
                        w.EnvTexto(4, nuevoTam.ToString(), tam.ToString());
                        w.Done(0xFD, 0, 0, 0);
                        break;
                    case 0x01: // SQL batch
                        int h = BitConverter.ToInt32(d, 0);
                        w.Done(0xFD, ses.Lote(Tds.Ucs2(d, h, (d.Length - h) / 2), new(), w, false) ? 0 : 2, 0, 0);
                        break;
                    case 0x03: ses.Rpc(d, w); break;
                    case 0x0E: ses.Tm(d, w); break;
                    case 0x06: w.Done(0xFD, 0x20, 0, 0); break; // atención: las órdenes ya terminaron
                    default: w.Error(50000, $"TDS packet type 0x{tipo:X2} is not supported"); w.Done(0xFD, 2, 0, 0); break;
                }
                w.Enviar(s, tam);
                tam = nuevoTam;
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("connection: " + e); }
        finally { ses?.Dispose(); cli.Dispose(); }
    }
}

// Una conexión PostgreSQL por conexión de cliente.
class Sesion : IDisposable
{
    readonly NpgsqlConnection pg;
    bool enTx;
    long desc;
    public string UltimoError;

    public Sesion(string cs) { pg = new NpgsqlConnection(cs); pg.Open(); }
    public void Dispose() => pg.Dispose();

    void Sql(string s) { using var c = new NpgsqlCommand(s, pg); c.ExecuteNonQuery(); }

    /// <summary>
    /// A reset-connection request only rolls back an open transaction here. SQL Server also resets
    /// the rest of the session state, such as temporary tables and SET options.
    /// </summary>
    public void Reiniciar() { if (enTx) { enTx = false; try { Sql("ROLLBACK"); } catch (NpgsqlException) { } } }

    // Ejecuta un lote T-SQL: por cada sentencia, resultado + DONE (DONEINPROC dentro de sp_executesql). false si hubo error.
    public bool Lote(string tsql, List<Param> ps, TdsEscritor w, bool enProc)
    {
        var nombres = new Dictionary<string, string>();
        string sql = tsql;
        try
        {
            // The first failing statement ends the whole batch here. SQL Server goes on with the
            // remaining statements after a statement-level error such as a constraint violation.
            foreach (var s in Traductor.Traducir(tsql, nombres))
            {
                if (s.Resync != null) { Resync(s.Resync); continue; }
                using var cmd = new NpgsqlCommand(sql = s.Sql, pg);
                foreach (var n in s.Params)
                {
                    var p = ps.Find(x => x.Clave == n) ?? throw new ArgumentException($"Must declare the scalar variable \"@{n}\".");
                    cmd.Parameters.Add(new NpgsqlParameter { Value = p.Valor ?? DBNull.Value, NpgsqlDbType = p.Tipo });
                }
                using var r = cmd.ExecuteReader();
                long filas = Resultado(r, w, nombres);
                r.Close();
                w.Done(enProc ? (byte)0xFF : (byte)0xFD, s.Cmd == 0 ? 0x01 : 0x11, s.Cmd, s.Cmd is 0xC3 or 0xC4 or 0xC5 ? r.RecordsAffected : filas);
            }
            return true;
        }
        catch (Exception e) { Fallo(e, w, sql); return false; }
    }

    long Resultado(NpgsqlDataReader r, TdsEscritor w, Dictionary<string, string> nombres)
    {
        if (r.FieldCount == 0) return 0;
        var filas = new List<object[]>();
        while (r.Read()) { var f = new object[r.FieldCount]; r.GetValues(f); filas.Add(f); }
        var cols = Enumerable.Range(0, r.FieldCount).Select(i => Col.De(r.GetFieldType(i), r.GetDataTypeName(i),
            r.GetName(i) == "?column?" ? "" : nombres.GetValueOrDefault(r.GetName(i), r.GetName(i)), filas, i)).ToList();
        w.Columnas(cols);
        foreach (var f in filas) w.Fila(cols, f);
        return filas.Count;
    }

    void Fallo(Exception e, TdsEscritor w, string sql)
    {
        // SQL states without an entry here, and every non-PostgreSQL failure other than an
        // ArgumentException, are reported as number 50000. The message is PostgreSQL's own text,
        // unlike SQL Server's specific numbers and wording.
        int num = e is PostgresException pe
            ? pe.SqlState switch { "23505" => 2627, "23503" => 547, "23502" => 515, "42P01" => 208, "42703" => 207, "42883" => 2812,
                "23514" when pe.DataTypeName == "datetime" => 242, _ => 50000 }
            : e is ArgumentException ? 137 : 50000;
        var msg = e is PostgresException p ? p.MessageText + (p.Detail != null ? " (" + p.Detail + ")" : "") : e.Message;
        UltimoError = msg + "\n  SQL: " + sql;
        Console.Error.WriteLine("error: " + UltimoError);
        if (num != 242) { w.Error(num, msg); return; }
        w.Error(num, "The conversion of a datetime2 data type to a datetime data type resulted in an out-of-range value.", 3);
        w.Error(3621, "The statement has been terminated.", 0, 0);
    }

    void Resync(string tabla)
    {
        using var c = new NpgsqlCommand("SELECT attname::text FROM pg_attribute WHERE attrelid = $1::regclass AND attidentity <> ''", pg);
        c.Parameters.AddWithValue(tabla);
        if (c.ExecuteScalar() is string col)
            Sql($"SELECT setval(pg_get_serial_sequence('{tabla.Replace("'", "''")}', '{col}'), coalesce((SELECT max(\"{col}\") FROM {tabla}), 0) + 1, false)");
    }

    // RPC: sp_executesql (ProcID 10) o un procedimiento por nombre con parámetros con nombre.
    public void Rpc(byte[] d, TdsEscritor w)
    {
        int p = BitConverter.ToInt32(d, 0), largo = BitConverter.ToUInt16(d, p), proc = 0;
        string nombre = null;
        p += 2;
        if (largo == 0xFFFF) { proc = BitConverter.ToUInt16(d, p); p += 2; }
        else { nombre = Tds.Ucs2(d, p, largo); p += 2 * largo; }
        p += 2;
        var ps = new List<Param>();
        bool ok;
        try
        {
            while (p < d.Length && d[p] is not (0x80 or 0xFF or 0xFE))
            {
                int n = d[p++];
                var par = new Param { Nombre = Tds.Ucs2(d, p, n) };
                p += 2 * n;
                par.Clave = par.Nombre.TrimStart('@').ToLowerInvariant();
                par.Salida = (d[p++] & 1) != 0;
                (par.Valor, par.Tipo) = Tds.LeerValor(d, ref p);
                ps.Add(par);
            }
            // Among procedures sent by id, only sp_executesql is accepted. Any other id ends in an
            // error, although SQL Server runs its other system procedures sent this way.
            if (proc == 10) ok = Lote((string)ps[0].Valor, ps.Skip(2).ToList(), w, true);
            else if (nombre != null) ok = Procedimiento(nombre, ps, w);
            else throw new NotSupportedException($"RPC procedure id {proc} is not supported");
        }
        catch (Exception e) { Fallo(e, w, nombre); ok = false; }
        // The return status is always 0 on success and -6 on failure, whatever the called function
        // does. SQL Server sends the value the procedure returns.
        w.B(0x79); w.I32(ok ? 0 : -6);
        if (ok) for (int i = 0; i < ps.Count; i++) if (ps[i].Salida && ps[i].SalCol != null) w.RetornoValor(i, ps[i].Nombre, ps[i].SalCol, ps[i].SalValor);
        w.Done(0xFE, ok ? 0 : 2, 0, 0);
    }

    // dbo.nombre(@a, @b OUTPUT) -> SELECT * FROM "dbo"."nombre"("a" => $1, "b" => $2). La función devuelve una tabla (un resultado),
    // varios refcursor (un resultado por cursor) o, si hay parámetros OUTPUT, una fila con columnas de esos nombres (INOUT).
    bool Procedimiento(string nombre, List<Param> ps, TdsEscritor w)
    {
        var fn = string.Join(".", nombre.Split('.').Select(x => Traductor.Id(x.Trim('[', ']'))));
        var sql = $"SELECT * FROM {fn}(" + string.Join(", ", ps.Select((p, i) => $"{Traductor.Id(p.Clave)} => ${i + 1}")) + ")";
        bool propia = !enTx;
        try
        {
            if (propia) Sql("BEGIN");
            var cursores = new List<string>();
            using (var cmd = new NpgsqlCommand(sql, pg))
            {
                foreach (var p in ps) cmd.Parameters.Add(new NpgsqlParameter { Value = (object)p.Texto() ?? DBNull.Value, NpgsqlDbType = NpgsqlDbType.Unknown });
                using var r = cmd.ExecuteReader();
                var tipos = Enumerable.Range(0, r.FieldCount).Select(r.GetDataTypeName).ToList();
                if (tipos.Count > 0 && tipos.All(t => t == "refcursor"))
                    while (r.Read()) for (int i = 0; i < r.FieldCount; i++) cursores.Add(r.GetString(i));
                else if (ps.Any(p => p.Salida))
                {
                    if (r.Read())
                        for (int i = 0; i < r.FieldCount; i++)
                            foreach (var p in ps.Where(p => p.Salida && p.Clave == r.GetName(i).ToLowerInvariant()))
                                (p.SalCol, p.SalValor) = (Col.De(r.GetFieldType(i), tipos[i], p.Nombre, new(), i), r.GetValue(i));
                }
                else if (!(tipos.Count == 1 && tipos[0] == "void")) w.Done(0xFF, 0x11, 0xC1, Resultado(r, w, new()));
            }
            foreach (var c in cursores)
            {
                using var cmd = new NpgsqlCommand($"FETCH ALL FROM \"{c.Replace("\"", "\"\"")}\"", pg);
                using var r = cmd.ExecuteReader();
                w.Done(0xFF, 0x11, 0xC1, Resultado(r, w, new()));
            }
            if (propia) Sql("COMMIT");
            return true;
        }
        catch (Exception e)
        {
            if (propia) try { Sql("ROLLBACK"); } catch (NpgsqlException) { }
            Fallo(e, w, sql);
            return false;
        }
    }

    // Transaction manager: BEGIN (5), COMMIT (7), ROLLBACK (8), con ENVCHANGE 8/9/10 y descriptor de 8 bytes.
    public void Tm(byte[] d, TdsEscritor w)
    {
        int p = BitConverter.ToInt32(d, 0), tipo = BitConverter.ToUInt16(d, p);
        try
        {
            switch (tipo)
            {
                case 5:
                    // Level 2 and unknown values start a transaction at the session's default
                    // level. Snapshot (5) becomes REPEATABLE READ, which PostgreSQL runs as
                    // snapshot isolation. READ UNCOMMITTED behaves as READ COMMITTED in
                    // PostgreSQL.
                    Sql("BEGIN" + d[p + 2] switch { 1 => " ISOLATION LEVEL READ UNCOMMITTED", 3 or 5 => " ISOLATION LEVEL REPEATABLE READ", 4 => " ISOLATION LEVEL SERIALIZABLE", _ => "" });
                    enTx = true;
                    w.Env(8, BitConverter.GetBytes(++desc), Array.Empty<byte>());
                    break;
                case 7 or 8:
                    Sql(tipo == 7 ? "COMMIT" : "ROLLBACK");
                    enTx = false;
                    w.Env((byte)(tipo == 7 ? 9 : 10), Array.Empty<byte>(), BitConverter.GetBytes(desc));
                    break;
                // Savepoints and the other transaction manager requests, which SQL Server
                // supports, end in an error here.
                default: throw new NotSupportedException($"transaction manager request {tipo} is not supported");
            }
            w.Done(0xFD, 0, 0, 0);
        }
        catch (Exception e) { Fallo(e, w, "TM " + tipo); w.Done(0xFD, 2, 0, 0); }
    }
}
