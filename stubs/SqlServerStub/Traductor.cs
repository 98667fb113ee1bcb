// Stand-in for Microsoft SQL Server for local runs and tests: turns the T-SQL that EF6, SqlClient and the db/ scripts
// send into PostgreSQL. A token-level translator with a few rewrite rules, not a parser.
using System.Text;

namespace SqlServerStub;

/// <summary>
/// Turns a batch of T-SQL into PostgreSQL statements. Tokenizar cuts the text into tokens, and
/// Dividir groups them into statements, opening a new one at a statement-starting keyword found at
/// parenthesis level 0. Traducir then passes each statement to Emisor, which rewrites types,
/// functions and variables token by token and numbers the @ parameters $1, $2 in the order they
/// first appear. CREATE PROCEDURE goes instead to Proc, which builds a PL/pgSQL function that
/// returns one refcursor for each SELECT that returns rows. Each result carries the statement's
/// DONE command code and its parameter names.
/// </summary>
enum Tk { Palabra, Ident, Var, Cadena, Numero, Binario, Simbolo }

record Tok(Tk Tipo, string Texto)
{
    public bool Es(params string[] ps) => Tipo == Tk.Palabra && ps.Any(p => Texto.Equals(p, StringComparison.OrdinalIgnoreCase));
    public bool Sim(string s) => Tipo == Tk.Simbolo && Texto == s;
}

class Sentencia
{
    public string Sql, Resync;          // Resync: tabla cuya identidad se reajusta (SET IDENTITY_INSERT ... OFF)
    public byte Cmd;                    // curCmd del DONE: 0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update
    public List<string> Params = new(); // nombres (sin @, minúsculas) en el orden de $1, $2...
}

static class Traductor
{
    static readonly HashSet<string> Inicios = new(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "SET", "IF", "DECLARE", "EXEC", "EXECUTE", "USE", "PRINT", "BEGIN", "COMMIT", "ROLLBACK", "TRUNCATE" };

    /// <summary>
    /// Every character type becomes citext and its length argument is dropped, so a value longer
    /// than the declared length is stored whole, unlike SQL Server, which rejects it with a
    /// truncation error.
    /// </summary>
    internal static readonly Dictionary<string, (string Pg, bool Args)> Tipos = new(StringComparer.OrdinalIgnoreCase)
    {
        ["nvarchar"] = ("citext", false), ["varchar"] = ("citext", false), ["nchar"] = ("citext", false), ["char"] = ("citext", false),
        ["ntext"] = ("citext", false), ["text"] = ("citext", false), ["sysname"] = ("citext", false), ["xml"] = ("citext", false),
        ["tinyint"] = ("smallint", false), ["smallint"] = ("smallint", false), ["int"] = ("int", false), ["integer"] = ("int", false), ["bigint"] = ("bigint", false),
        ["bit"] = ("boolean", false), ["decimal"] = ("numeric", true), ["numeric"] = ("numeric", true),
        ["money"] = ("numeric(19,4)", false), ["smallmoney"] = ("numeric(10,4)", false), ["float"] = ("double precision", false), ["real"] = ("real", false),
        ["datetime"] = ("datetime", false), ["datetime2"] = ("timestamp", false), ["smalldatetime"] = ("timestamp(0)", false),
        ["date"] = ("date", false), ["time"] = ("time", false), ["datetimeoffset"] = ("timestamptz", false),
        ["varbinary"] = ("bytea", false), ["binary"] = ("bytea", false), ["image"] = ("bytea", false), ["uniqueidentifier"] = ("uuid", false),
    };

    static readonly Dictionary<string, string> Formatos = new()
    {
        ["101"] = "MM/DD/YYYY", ["102"] = "YYYY.MM.DD", ["103"] = "DD/MM/YYYY", ["112"] = "YYYYMMDD", ["23"] = "YYYY-MM-DD",
        ["120"] = "YYYY-MM-DD HH24:MI:SS", ["121"] = "YYYY-MM-DD HH24:MI:SS.MS",
    };

    // Traduce un lote; 'nombres' recoge la grafía original de los identificadores (para los nombres de columna del resultado).
    public static List<Sentencia> Traducir(string tsql, Dictionary<string, string> nombres)
    {
        var toks = Tokenizar(tsql);
        for (int i = 0; i < toks.Count; i++)
            if (toks[i].Tipo is Tk.Ident or Tk.Palabra && (i > 0 && toks[i - 1].Es("AS") || !nombres.ContainsKey(toks[i].Texto.ToLowerInvariant())))
                nombres[toks[i].Texto.ToLowerInvariant()] = toks[i].Texto;
        var ss = Dividir(toks);
        var res = new List<Sentencia>();
        for (int s = 0; s < ss.Count; s++)
        {
            var t = ss[s];
            if (t.Count > 2 && t[0].Es("CREATE") && t[1].Es("PROCEDURE", "PROC")) { res.AddRange(new Proc(t).Traducir()); continue; }
            // Every SET statement except SET IDENTITY_INSERT ... OFF is dropped, so session
            // options such as NOCOUNT have no effect here, unlike SQL Server, which applies them.
            // IDENTITY_INSERT ON is dropped too, and since identity columns become GENERATED BY
            // DEFAULT, explicit identity values are always accepted, while SQL Server rejects them
            // unless IDENTITY_INSERT is ON for that table.
            if (t[0].Es("SET"))
            {
                if (t.Count > 3 && t[1].Es("IDENTITY_INSERT") && t[^1].Es("OFF")) res.Add(new Sentencia { Resync = new Emisor(t).Emitir(2, t.Count - 1) });
                continue;
            }
            // USE and PRINT do nothing here, and ALTER ... CHECK/NOCHECK CONSTRAINT is skipped, so
            // constraints stay enforced where SQL Server would disable them.
            if (t[0].Es("USE", "PRINT") || t[0].Es("ALTER") && t.Count > 3 && t[^3].Es("CHECK", "NOCHECK") && t[^2].Es("CONSTRAINT")) continue;
            // INSERT/UPDATE seguido de "SELECT ... WHERE @@ROWCOUNT > 0 AND ..." (EF6): un solo INSERT/UPDATE ... RETURNING
            if (t[0].Es("INSERT", "UPDATE") && s + 1 < ss.Count && ss[s + 1].Any(x => x.Tipo == Tk.Var && x.Texto.Equals("@ROWCOUNT", StringComparison.OrdinalIgnoreCase)))
            {
                var sel = ss[++s];
                t = new List<Tok>(t) { new(Tk.Palabra, "RETURNING") };
                for (int i = 1; i < sel.Count && !sel[i].Es("FROM"); i++)
                    if (!sel[i].Sim(".") && !(i + 1 < sel.Count && sel[i + 1].Sim("."))) t.Add(sel[i]);
            }
            res.Add(Una(t));
        }
        return res;
    }

    static Sentencia Una(List<Tok> t)
    {
        var e = new Emisor(t);
        var st = new Sentencia { Cmd = t[0].Es("SELECT") ? (byte)0xC1 : t[0].Es("INSERT") ? (byte)0xC3 : t[0].Es("DELETE") ? (byte)0xC4 : t[0].Es("UPDATE") ? (byte)0xC5 : (byte)0 };
        if (t[0].Es("BEGIN", "COMMIT", "ROLLBACK") && (t.Count == 1 || t[1].Es("TRAN", "TRANSACTION", "WORK"))) st.Sql = t[0].Texto;
        else if (t[0].Es("IF"))
        {
            int b = 1, nivel = 0;
            for (; b < t.Count; b++)
                if (t[b].Sim("(")) nivel++;
                else if (t[b].Sim(")")) nivel--;
                else if (nivel == 0 && t[b].Tipo == Tk.Palabra && Inicios.Contains(t[b].Texto)) break;
            st.Sql = $"DO $__$ BEGIN IF {e.Emitir(1, b)} THEN {e.Emitir(b, t.Count)}; END IF; END $__$";
        }
        else st.Sql = e.Emitir(0, t.Count);
        st.Params = e.Params;
        return st;
    }

    static List<Tok> Tokenizar(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i], d = i + 1 < n ? s[i + 1] : '\0';
            int j = i + 1;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && d == '-') { while (j < n && s[j] != '\n') j++; i = j; continue; }
            if (c == '/' && d == '*') { j = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = j < 0 ? n : j + 2; continue; }
            if (c is '[' or '"' || c == '\'' || c is 'N' or 'n' && d == '\'')
            {
                char f = c == '[' ? ']' : c == '"' ? '"' : '\'';
                if (c is 'N' or 'n') j++;
                var sb = new StringBuilder();
                while (j < n && !(s[j] == f && (j + 1 >= n || s[j + 1] != f))) { if (s[j] == f) j++; sb.Append(s[j++]); }
                r.Add(new(f == '\'' ? Tk.Cadena : Tk.Ident, sb.ToString())); i = j + 1; continue;
            }
            if (c == '0' && d is 'x' or 'X') { j = i + 2; while (j < n && Uri.IsHexDigit(s[j])) j++; r.Add(new(Tk.Binario, s[(i + 2)..j])); i = j; continue; }
            if (char.IsDigit(c) || c == '.' && char.IsDigit(d)) { while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++; r.Add(new(Tk.Numero, s[i..j])); i = j; continue; }
            if (c == '@' || c == '_' || c == '#' || char.IsLetter(c))
            {
                while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] is '_' or '@' or '#' or '$')) j++;
                r.Add(c == '@' ? new(Tk.Var, s[(i + 1)..j]) : new(Tk.Palabra, s[i..j])); i = j; continue;
            }
            var dos = s.Substring(i, Math.Min(2, n - i));
            if (dos is "<>" or "<=" or ">=" or "!=" or "::" or "||") { r.Add(new(Tk.Simbolo, dos)); i += 2; continue; }
            r.Add(new(Tk.Simbolo, c.ToString())); i++;
        }
        return r;
    }

    // Parte el lote en sentencias: T-SQL no exige ';', así que una palabra que empieza sentencia a nivel 0 abre otra.
    static List<List<Tok>> Dividir(List<Tok> ts)
    {
        var res = new List<List<Tok>>();
        var cur = new List<Tok>();
        int nivel = 0; string cabeza = null; bool valores = false, bloque = false;
        foreach (var k in ts)
        {
            if (k.Sim(";") && nivel == 0 && !bloque) { if (cur.Count > 0) res.Add(cur); cur = new(); continue; }
            if (nivel == 0 && k.Tipo == Tk.Palabra && Inicios.Contains(k.Texto) && cur.Count > 0 && !bloque)
            {
                var w = k.Texto.ToUpperInvariant(); var prev = cur[^1];
                bool sigue = cabeza == "IF" || prev.Es("UNION", "ALL", "EXCEPT", "INTERSECT") || prev.Es("ON") && w is "DELETE" or "UPDATE"
                    || w == "SET" && (cabeza == "UPDATE" || prev.Es("DELETE", "UPDATE")) || w == "SELECT" && cabeza == "INSERT" && !valores
                    || cabeza == "ALTER" && w is "DROP" or "SET";
                if (!sigue) { res.Add(cur); cur = new(); }
                else if (cabeza == "IF") cabeza = w;
            }
            if (cur.Count == 0) { cabeza = k.Tipo == Tk.Palabra ? k.Texto.ToUpperInvariant() : null; valores = bloque = false; }
            if (cur.Count == 1 && cabeza is "CREATE" or "ALTER" && k.Es("PROCEDURE", "PROC", "FUNCTION", "VIEW", "TRIGGER")) bloque = true;
            if (nivel == 0 && k.Es("VALUES")) valores = true;
            if (k.Sim("(")) nivel++; else if (k.Sim(")")) nivel--;
            cur.Add(k);
        }
        if (cur.Count > 0) res.Add(cur);
        return res;
    }

    internal static string Id(string x) => "\"" + x.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
    static string Lit(string x) => "'" + x.Replace("'", "''") + "'";
    static string Parte(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" => "year", "qq" or "q" => "quarter", "mm" or "m" => "month", "dy" or "y" or "dayofyear" => "doy", "dd" or "d" => "day",
        "wk" or "ww" => "week", "dw" or "w" or "weekday" => "dow", "hh" => "hour", "mi" or "n" => "minute", "ss" or "s" => "second",
        "ms" => "millisecond", "mcs" => "microsecond", var x => x,
    };

    class Emisor
    {
        readonly List<Tok> t;
        readonly int[] par, cierre;   // par: ')' de cada '('; cierre: ')' del grupo que contiene cada token (t.Count a nivel 0)
        readonly Dictionary<int, string> antes = new(), despues = new();
        readonly bool ddl;
        public readonly List<string> Params = new();
        public Dictionary<string, string> Vars;   // en un procedimiento: @x -> su nombre PL/pgSQL

        public Emisor(List<Tok> t)
        {
            this.t = t; par = new int[t.Count]; cierre = new int[t.Count];
            var pila = new Stack<int>();
            for (int i = 0; i < t.Count; i++)
            {
                par[i] = t.Count;
                if (t[i].Sim(")") && pila.Count > 0) par[pila.Pop()] = i;
                if (t[i].Sim("(")) pila.Push(i);
            }
            pila.Clear();
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].Sim(")") && pila.Count > 0) pila.Pop();
                cierre[i] = pila.Count > 0 ? par[pila.Peek()] : t.Count;
                if (t[i].Sim("(")) pila.Push(i);
            }
            ddl = t.Any(x => x.Es("TABLE")) && t.Any(x => x.Es("CREATE", "ALTER"));
        }

        Tok At(int i) => i >= 0 && i < t.Count ? t[i] : null;
        void Poner(Dictionary<int, string> d, int i, string s) => d[i] = d.TryGetValue(i, out var x) ? x + " " + s : s;

        List<(int, int)> Args(int abre)
        {
            var r = new List<(int, int)>();
            int c = par[abre], ini = abre + 1, n = 0;
            for (int j = abre + 1; j < c; j++)
                if (t[j].Sim("(")) n++;
                else if (t[j].Sim(")")) n--;
                else if (n == 0 && t[j].Sim(",")) { r.Add((ini, j)); ini = j + 1; }
            r.Add((ini, c));
            return r;
        }

        string Emitir((int a, int b) r) => Emitir(r.a, r.b);

        public string Emitir(int a, int b)
        {
            var o = new StringBuilder();
            void W(string x) { if (o.Length > 0 && x != "." && o[^1] != '.') o.Append(' '); o.Append(x); }
            for (int i = a; i < b; i++)
            {
                if (antes.TryGetValue(i, out var x0)) W(x0);
                var k = t[i];
                switch (k.Tipo)
                {
                    case Tk.Ident when ddl && Tipos.ContainsKey(k.Texto) && At(i - 1)?.Tipo == Tk.Ident: i = Palabra(i, W); break;
                    case Tk.Ident: W(Id(k.Texto)); break;
                    case Tk.Cadena: W(Lit(k.Texto)); break;
                    case Tk.Binario: W($"'\\x{k.Texto}'::bytea"); break;
                    case Tk.Numero: case Tk.Simbolo: W(k.Texto); break;
                    case Tk.Var:
                        // @@TRANCOUNT always gives 0 here, unlike SQL Server, which counts open
                        // transactions. Every other @@ function except IDENTITY, VERSION and SPID
                        // throws, including @@ROWCOUNT outside the INSERT/UPDATE pattern that
                        // Traducir folds into RETURNING.
                        if (k.Texto.StartsWith('@'))
                            W(k.Texto.ToUpperInvariant() switch
                            {
                                "@IDENTITY" => "lastval()", "@VERSION" => "version()", "@SPID" => "pg_backend_pid()", "@TRANCOUNT" => "0",
                                _ => throw new NotSupportedException("@" + k.Texto + " is not supported"),
                            });
                        else if (Vars != null)
                            W(Vars.TryGetValue(k.Texto.ToLowerInvariant(), out var v) ? v : throw new ArgumentException($"Must declare the scalar variable \"@{k.Texto}\"."));
                        else
                        {
                            var nom = k.Texto.ToLowerInvariant();
                            if (!Params.Contains(nom)) Params.Add(nom);
                            W("$" + (Params.IndexOf(nom) + 1));
                        }
                        break;
                    default: i = Palabra(i, W); break;
                }
                if (despues.TryGetValue(i, out var x1)) W(x1);
            }
            if (b == t.Count && antes.TryGetValue(b, out var x2)) W(x2);
            return o.ToString();
        }

        internal string Tipo(int a, int b) => Tipos.TryGetValue(t[a].Texto, out var tp) ? tp.Pg + (tp.Args ? Emitir(a + 1, b) : "") : Emitir(a, b);

        int Palabra(int i, Action<string> W)
        {
            Tok k = t[i], sig = At(i + 1), prev = At(i - 1);
            bool abre = sig?.Sim("(") == true;
            string u = k.Texto.ToUpperInvariant();
            if (u == "TOP" && prev?.Es("SELECT", "DISTINCT") == true)
            {
                int fin = abre ? par[i + 1] : i + 1;
                Poner(antes, cierre[i], "LIMIT " + (abre ? Emitir(i + 2, fin) : Emitir(i + 1, i + 2)));
                return fin;
            }
            if (Tipos.TryGetValue(u, out var tp) && prev != null && (prev.Es("AS") || prev.Tipo == Tk.Var || ddl && prev.Tipo is Tk.Ident or Tk.Palabra))
            {
                W(tp.Pg);
                return abre && !tp.Args ? par[i + 1] : i;
            }
            switch (u)
            {
                case "COUNT" when abre: W("CAST(COUNT"); Poner(despues, par[i + 1], "AS int)"); return i;
                case "COUNT_BIG": W("COUNT"); return i;
                case "ISNULL": W("COALESCE"); return i;
                case "NEWID": W("gen_random_uuid"); return i;
                case "SCOPE_IDENTITY": W("lastval"); return i;
                case "CHAR" or "NCHAR" when abre: W("chr"); return i;
                case "CLUSTERED" or "NONCLUSTERED": return i;
                case "ASC" or "DESC" when ddl: return i;
                case "INSERT": W(sig?.Es("INTO") == true ? "INSERT" : "INSERT INTO"); return i;
                case "DELETE" when prev?.Es("ON") != true: W(sig?.Es("FROM") == true ? "DELETE" : "DELETE FROM"); return i;
                case "WITH" when sig?.Es("CHECK", "NOCHECK") == true: return i + 1;
                case "WITH" when abre: return par[i + 1];   // sugerencias de tabla (NOLOCK) y opciones de índice
                case "ON" or "TEXTIMAGE_ON" when sig?.Tipo == Tk.Ident && sig.Texto.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase): return i + 1;
                case "OUTER" or "CROSS" when sig?.Es("APPLY") == true:
                    W(u == "OUTER" ? "LEFT JOIN LATERAL" : "CROSS JOIN LATERAL");
                    if (u == "OUTER") { int c = par[i + 2]; Poner(despues, At(c + 1)?.Es("AS") == true ? c + 2 : c + 1, "ON true"); }
                    return i + 1;
                case "IDENTITY" when abre:
                    var ai = Args(i + 1);
                    W($"GENERATED BY DEFAULT AS IDENTITY (START WITH {Emitir(ai[0])} INCREMENT BY {(ai.Count > 1 ? Emitir(ai[1]) : "1")})");
                    return par[i + 1];
                case "IDENTITY": W("GENERATED BY DEFAULT AS IDENTITY"); return i;
                case "DATEADD" or "DATEDIFF" or "DATEPART" when abre && At(i + 2)?.Tipo == Tk.Palabra:
                    W(u); W("("); W(Lit(Parte(t[i + 2].Texto))); return i + 2;
                case "CONVERT" when abre:
                    var a = Args(i + 1);
                    string tipo = t[a[0].Item1].Texto.ToUpperInvariant(), expr = Emitir(a[1]);
                    // A style code missing from Formatos falls back to a plain CAST that ignores
                    // the style, whereas SQL Server applies its own formatting for that code.
                    string fmt = a.Count > 2 && Formatos.TryGetValue(t[a[2].Item1].Texto, out var f) ? f : null;
                    if (fmt != null && tipo is "VARCHAR" or "NVARCHAR" or "CHAR" or "NCHAR") W($"to_char({expr}, '{fmt}')");
                    else if (fmt != null) W($"CAST(to_timestamp({expr}, '{fmt}') AS {Tipo(a[0].Item1, a[0].Item2)})");
                    else W($"CAST({expr} AS {Tipo(a[0].Item1, a[0].Item2)})");
                    return par[i + 1];
            }
            W(k.Texto);
            return i;
        }
    }

    // CREATE PROCEDURE -> función PL/pgSQL con parámetros con nombre y DEFAULT (los que faltan toman el suyo o NULL), OUTPUT -> INOUT
    // (se leen de la fila devuelta), cada SELECT que devuelve filas -> un refcursor del conjunto devuelto, en orden.
    // Cuerpo admitido: DECLARE, SET @v =, SELECT @v = ..., SELECT, INSERT/UPDATE/DELETE, IF cond BEGIN ... END [ELSE ...];
    // las sentencias simples terminan en ';' y los bloques en BEGIN ... END.
    class Proc
    {
        readonly List<Tok> t;
        readonly Dictionary<string, string> vars = new();
        readonly StringBuilder decl = new();
        int cursores;

        public Proc(List<Tok> t) => this.t = t;

        string Expr(int a, int b) => new Emisor(t.GetRange(a, b - a)) { Vars = vars }.Emitir(0, b - a);
        string Tipo(int a, int b) => new Emisor(t.GetRange(a, b - a)).Tipo(0, b - a);

        // Índice del primer token desde i que cumple 'fin' a nivel 0 de paréntesis.
        int Hasta(int i, Func<Tok, bool> fin)
        {
            for (int n = 0; i < t.Count; i++)
                if (t[i].Sim("(")) n++;
                else if (t[i].Sim(")")) n--;
                else if (n == 0 && fin(t[i])) break;
            return i;
        }

        public List<Sentencia> Traducir()
        {
            int i = 2;
            var partes = new List<string>();
            for (; i < t.Count && !t[i].Es("AS") && t[i].Tipo != Tk.Var; i++) if (!t[i].Sim(".")) partes.Add(Id(t[i].Texto));
            string fn = string.Join(".", partes), corto = partes[^1];
            var pars = new List<string>();
            bool salida = false;
            while (t[i].Tipo == Tk.Var)
            {
                int f = Hasta(i + 1, k => k.Sim(",") || k.Es("AS")), d = Hasta(i + 1, k => k.Sim("=") || k.Es("OUTPUT", "OUT") || k.Sim(",") || k.Es("AS"));
                bool sal = t.GetRange(i, f - i).Any(k => k.Es("OUTPUT", "OUT"));
                int fd = sal ? Hasta(i + 1, k => k.Es("OUTPUT", "OUT")) : f;
                string nom = t[i].Texto.ToLowerInvariant();
                vars[nom] = corto + "." + Id(nom);
                pars.Add($"{(sal ? "INOUT " : "")}{Id(nom)} {Tipo(i + 1, d)} DEFAULT {(t[d].Sim("=") ? Expr(d + 1, fd) : "NULL")}");
                salida |= sal;
                i = t[f].Sim(",") ? f + 1 : f;
            }
            i++;
            string cuerpo = Bloque(ref i);
            string ret = salida ? "" : cursores > 0 ? "RETURNS SETOF refcursor " : "RETURNS void ";
            return new()
            {
                new Sentencia { Sql = $"DROP FUNCTION IF EXISTS {fn}" },
                new Sentencia { Sql = $"CREATE FUNCTION {fn}({string.Join(", ", pars)}) {ret}LANGUAGE plpgsql AS $__$ #variable_conflict use_column\nDECLARE {decl}\nBEGIN\n{cuerpo}END $__$" },
            };
        }

        // Sentencias hasta END (que consume) o hasta el final del lote.
        string Bloque(ref int i)
        {
            var o = new StringBuilder();
            while (i < t.Count && !t[i].Es("END")) o.Append(Sentencia(ref i));
            i++;
            return o.ToString();
        }

        string Sentencia(ref int i)
        {
            if (t[i].Es("BEGIN")) { i++; return Bloque(ref i); }
            if (t[i].Es("IF"))
            {
                int b = Hasta(i + 1, k => k.Es("BEGIN"));
                string s = $"IF {Expr(i + 1, b)} THEN\n";
                i = b;
                s += Sentencia(ref i);
                if (i < t.Count && t[i].Es("ELSE")) { i++; s += "ELSE\n" + Sentencia(ref i); }
                return s + "END IF;\n";
            }
            int a = i, f = Hasta(i, k => k.Sim(";"));
            i = f + 1;
            if (t[a].Es("SET") && t[a + 1].Tipo == Tk.Var) return $"{Expr(a + 1, a + 2)} := {Expr(a + 3, f)};\n";
            // Inside a procedure, a SET that does not assign a variable is dropped, so options
            // like NOCOUNT are ignored, unlike SQL Server.
            if (t[a].Es("SET")) return "";
            if (t[a].Es("DECLARE"))
            {
                var o = new StringBuilder();
                for (int j = a + 1; j < f;)
                {
                    int fin = Hasta(j + 1, k => k.Sim(",")), d = Hasta(j + 1, k => k.Sim("=") || k.Sim(","));
                    string nom = t[j].Texto.ToLowerInvariant();
                    vars[nom] = Id("v_" + nom);
                    decl.Append($"{vars[nom]} {Tipo(j + 1, Math.Min(d, f))};\n");
                    if (d < fin && d < f) o.Append($"{vars[nom]} := {Expr(d + 1, Math.Min(fin, f))};\n");
                    j = Math.Min(fin, f) + 1;
                }
                return o.ToString();
            }
            if (t[a].Es("SELECT") && t[a + 1].Tipo == Tk.Var && t[a + 2].Sim("="))
            {
                int desde = Hasta(a + 1, k => k.Es("FROM"));
                var dst = new List<string>(); var exp = new List<string>();
                for (int j = a + 1; j < Math.Min(desde, f);)
                {
                    int fin = Math.Min(Hasta(j, k => k.Sim(",")), Math.Min(desde, f));
                    dst.Add(Expr(j, j + 1)); exp.Add(Expr(j + 2, fin));
                    j = fin + 1;
                }
                return $"SELECT {string.Join(", ", exp)} INTO {string.Join(", ", dst)} {(desde < f ? Expr(desde, f) : "")};\n";
            }
            if (t[a].Es("SELECT"))
            {
                var c = Id("__c" + ++cursores);
                decl.Append($"{c} refcursor;\n");
                return $"OPEN {c} FOR {Expr(a, f)};\nRETURN NEXT {c};\n";
            }
            return Expr(a, f) + ";\n";
        }
    }
}
