// STAND-IN for Microsoft SQL Server. SQL Server can't be had here, so this ADO.NET provider runs
// the project's T-SQL on SQLite (Mono.Data.Sqlite, part of Mono). It rewrites only the T-SQL forms
// that the project's statements use (see Traducir) and hands everything else to SQLite as it is.
// Register it under <system.data><DbProviderFactories> with the invariant name "stubs.SqlServerSqlite"
// and point the samm2008 connection string at it: "Data Source=<file>;Initial Catalog=<name>".
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace stubs
{
    /// <summary>The provider's factory, found through DbProviderFactories by its Instance field.</summary>
    public sealed class SqlServerSqliteFactory : DbProviderFactory
    {
        public static readonly SqlServerSqliteFactory Instance = new SqlServerSqliteFactory();

        public override DbConnection CreateConnection() { return new SqlServerSqliteConnection(); }
        public override DbCommand CreateCommand() { return new SqlServerSqliteCommand(new SqliteCommand(), null); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }

        /// <summary>
        /// Turns the T-SQL forms the project uses into SQLite's: select top n, getdate(), len(,
        /// isnull(, YEAR(col), SCOPE_IDENTITY(), CONVERT(VARCHAR(n),col,120), [dbo]., and in table
        /// definitions int IDENTITY(1,1) PRIMARY KEY, nvarchar(max) and SQL Server's case-insensitive
        /// text comparison. A scalar function (create function ... returns ... as begin return (query) end),
        /// which SQLite lacks, is kept in the table __funciones for Funciones to put in place of its calls.
        /// </summary>
        public static string Traducir(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            Match f = Regex.Match(sql, @"^(?:\s*--[^\n]*\n)*\s*create\s+function\s+(?:\[?dbo\]?\.)?\[?(\w+)\]?\s*\(([^)]*)\)\s*returns\s+\w+(?:\s*\([^)]*\))?\s+as\s+begin\s+return\s*(.*?)\s*end\s*;?\s*$",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (f.Success)
                return "create table if not exists __funciones (nombre text primary key, parametros text, cuerpo text); insert or replace into __funciones values ('"
                    + f.Groups[1].Value + "', '" + string.Join(",", Regex.Matches(f.Groups[2].Value, @"@\w+").Cast<Match>().Select(p => p.Value))
                    + "', '" + f.Groups[3].Value.Replace("'", "''") + "')";
            sql = Regex.Replace(sql, @"\[dbo\]\.|\bdbo\.", "", RegexOptions.IgnoreCase);
            // datetime('now','localtime') yields text to the whole second, while getdate returns a
            // datetime value with fractions of a second.
            sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", RegexOptions.IgnoreCase);
            // SQL Server's LEN leaves out trailing spaces, while SQLite's length counts them, so
            // 'ab ' gives 3 here and 2 on SQL Server.
            sql = Regex.Replace(sql, @"\blen\s*\(", "length(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bYEAR\s*\(\s*([^()]+?)\s*\)", "cast(strftime('%Y', $1) as integer)", RegexOptions.IgnoreCase);
            // substr keeps the first n characters of the stored value, which matches style 120
            // only when the column holds text as yyyy-mm-dd hh:mi:ss; SQL Server formats the
            // datetime itself.
            sql = Regex.Replace(sql, @"\bCONVERT\s*\(\s*n?varchar\s*\(\s*(\d+)\s*\)\s*,\s*([^,()]+?)\s*,\s*120\s*\)", "substr($2,1,$1)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bn?varchar\s*\(\s*max\s*\)", "text COLLATE NOCASE", RegexOptions.IgnoreCase);
            if (Regex.IsMatch(sql, @"^\s*create\s+table", RegexOptions.IgnoreCase))
                sql = Regex.Replace(sql, @"\bn?varchar\s*\(\s*\d+\s*\)", "$0 COLLATE NOCASE", RegexOptions.IgnoreCase);
            return fp_str_top(sql);
        }

        /// <summary>
        /// Puts in place of each call dbo.name(arguments) of a function kept in __funciones its query,
        /// over one row that holds the arguments under the parameters' names.
        /// </summary>
        internal static string Funciones(string sql, SqliteConnection con)
        {
            if (sql == null || Regex.IsMatch(sql, @"^(?:\s*--[^\n]*\n)*\s*create\s+function", RegexOptions.IgnoreCase)) return sql;
            return Regex.Replace(sql, @"(?:\[dbo\]|\bdbo)\.\[?(\w+)\]?\s*\(([^()]*)\)", m =>
            {
                using (SqliteCommand cmd = new SqliteCommand("select parametros, cuerpo from __funciones where nombre = @nombre", con))
                {
                    cmd.Parameters.AddWithValue("@nombre", m.Groups[1].Value);
                    using (SqliteDataReader rdr = cmd.ExecuteReader())
                    {
                        if (!rdr.Read()) return m.Value;
                        string[] parametros = rdr.GetString(0).Split(','), argumentos = m.Groups[2].Value.Split(',');
                        string alias = "[" + m.Groups[1].Value + "]", cuerpo = rdr.GetString(1);
                        for (int i = 0; i < parametros.Length; i++)
                            cuerpo = Regex.Replace(cuerpo, Regex.Escape(parametros[i]) + @"\b", alias + ".[" + parametros[i].Substring(1) + "]");
                        return "(select " + cuerpo + " from (select " + string.Join(", ", parametros.Select((p, i) => argumentos[i] + " as [" + p.Substring(1) + "]")) + ") as " + alias + ")";
                    }
                }
            }, RegexOptions.IgnoreCase);
        }

        // select [distinct] top n ... -> select [distinct] ... limit n, at the end of that select
        // (the closing parenthesis of a subquery, or the end of the statement).
        private static string fp_str_top(string sql)
        {
            Regex top = new Regex(@"\bselect\s+(distinct\s+)?top\s*\(?\s*(\d+)\s*\)?\s+", RegexOptions.IgnoreCase);
            Match m;
            while ((m = top.Match(sql)).Success)
            {
                int fin = sql.Length, nivel = 0;
                bool cadena = false;
                for (int i = m.Index + m.Length; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') cadena = !cadena;
                    if (cadena) continue;
                    if (c == '(') nivel++;
                    else if (c == ')' && nivel-- == 0) { fin = i; break; }
                    else if (c == ';' && nivel == 0) { fin = i; break; }
                }
                string limite = " limit " + m.Groups[2].Value + " ";
                sql = sql.Substring(0, fin).TrimEnd() + limite + sql.Substring(fin);
                sql = sql.Substring(0, m.Index) + "select " + m.Groups[1].Value + sql.Substring(m.Index + m.Length);
            }
            return sql;
        }
    }

    public sealed class SqlServerSqliteConnection : DbConnection
    {
        internal readonly SqliteConnection m_con = new SqliteConnection();
        private string m_str_cadena = "";
        private string m_str_catalogo = "";

        public override string ConnectionString
        {
            get { return m_str_cadena; }
            set
            {
                m_str_cadena = value ?? "";
                DbConnectionStringBuilder b = new DbConnectionStringBuilder { ConnectionString = m_str_cadena };
                object cat;
                m_str_catalogo = b.TryGetValue("Initial Catalog", out cat) ? cat.ToString() : "";
                // Initial Catalog only feeds Database; the SQLite file in Data Source is opened
                // whatever catalog is given, unlike SQL Server, which opens that database.
                b.Remove("Initial Catalog");
                m_con.ConnectionString = b.ConnectionString;
            }
        }
        public override string Database { get { return m_str_catalogo; } }
        public override string DataSource { get { return m_con.DataSource; } }
        public override string ServerVersion { get { return m_con.ServerVersion; } }
        public override ConnectionState State { get { return m_con.State; } }
        /// <summary>
        /// Only the reported name changes here; SqlConnection.ChangeDatabase switches the
        /// connection to another database, while here the same file stays open.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { m_str_catalogo = databaseName; }
        public override void Close() { m_con.Close(); }
        public override void Open() { m_con.Open(); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level argument is ignored here, unlike SqlConnection.BeginTransaction,
            // which starts the transaction at the level asked for.
            return new SqlServerSqliteTransaction(this, m_con.BeginTransaction());
        }
        protected override DbCommand CreateDbCommand() { return new SqlServerSqliteCommand(m_con.CreateCommand(), this); }
        protected override void Dispose(bool disposing) { if (disposing) m_con.Dispose(); base.Dispose(disposing); }
    }

    public sealed class SqlServerSqliteTransaction : DbTransaction
    {
        private readonly SqlServerSqliteConnection m_con;
        internal readonly SqliteTransaction m_trn;
        internal SqlServerSqliteTransaction(SqlServerSqliteConnection con, SqliteTransaction trn) { m_con = con; m_trn = trn; }
        public override IsolationLevel IsolationLevel { get { return m_trn.IsolationLevel; } }
        protected override DbConnection DbConnection { get { return m_con; } }
        public override void Commit() { m_trn.Commit(); }
        public override void Rollback() { m_trn.Rollback(); }
    }

    public sealed class SqlServerSqliteCommand : DbCommand
    {
        private readonly SqliteCommand m_cmd;
        private SqlServerSqliteConnection m_con;
        private SqlServerSqliteTransaction m_trn;

        internal SqlServerSqliteCommand(SqliteCommand cmd, SqlServerSqliteConnection con) { m_cmd = cmd; m_con = con; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return m_cmd.CommandTimeout; } set { m_cmd.CommandTimeout = value; } }
        public override CommandType CommandType { get { return m_cmd.CommandType; } set { m_cmd.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return m_cmd.UpdatedRowSource; } set { m_cmd.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection
        {
            get { return m_con; }
            set { m_con = (SqlServerSqliteConnection)value; m_cmd.Connection = m_con == null ? null : m_con.m_con; }
        }
        protected override DbParameterCollection DbParameterCollection { get { return m_cmd.Parameters; } }
        protected override DbTransaction DbTransaction
        {
            get { return m_trn; }
            set { m_trn = (SqlServerSqliteTransaction)value; m_cmd.Transaction = m_trn == null ? null : m_trn.m_trn; }
        }
        public override void Cancel() { m_cmd.Cancel(); }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return m_cmd.CreateParameter(); }

        private SqliteCommand fp_cmd_preparar()
        {
            m_cmd.CommandText = SqlServerSqliteFactory.Traducir(SqlServerSqliteFactory.Funciones(CommandText, m_cmd.Connection));
            return m_cmd;
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return new SqlServerSqliteDataReader(fp_cmd_preparar().ExecuteReader(behavior)); }
        public override int ExecuteNonQuery() { return fp_cmd_preparar().ExecuteNonQuery(); }
        /// <summary>
        /// SCOPE_IDENTITY() becomes last_insert_rowid(), so the new id comes back as int here,
        /// while SQL Server returns it as decimal.
        /// </summary>
        public override object ExecuteScalar() { return SqlServerSqliteDataReader.Entero(fp_cmd_preparar().ExecuteScalar()); }
        protected override void Dispose(bool disposing) { if (disposing) m_cmd.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>SQLite's integers are 64-bit; the project's columns are SQL Server int, so they come back as Int32.</summary>
    public sealed class SqlServerSqliteDataReader : DbDataReader
    {
        private readonly DbDataReader m_rdr;
        internal SqlServerSqliteDataReader(DbDataReader rdr) { m_rdr = rdr; }

        internal static object Entero(object valor)
        {
            return valor is long && (long)valor >= int.MinValue && (long)valor <= int.MaxValue ? (object)(int)(long)valor : valor;
        }

        /// <summary>
        /// Any column SQLite reports as 64-bit is reported as int, even one declared bigint, where
        /// SQL Server reports long; out-of-range values still come back as long.
        /// </summary>
        public override Type GetFieldType(int ordinal) { Type t = m_rdr.GetFieldType(ordinal); return t == typeof(long) ? typeof(int) : t; }
        public override object GetValue(int ordinal) { return Entero(m_rdr.GetValue(ordinal)); }
        public override int GetValues(object[] values)
        {
            int n = m_rdr.GetValues(values);
            for (int i = 0; i < n; i++) values[i] = Entero(values[i]);
            return n;
        }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        /// <summary>
        /// Converts whatever the column holds, unlike SqlDataReader.GetInt32, which does no
        /// conversion and throws when the column is not int.
        /// </summary>
        public override int GetInt32(int ordinal) { return Convert.ToInt32(m_rdr.GetValue(ordinal)); }
        public override int Depth { get { return m_rdr.Depth; } }
        public override int FieldCount { get { return m_rdr.FieldCount; } }
        public override bool HasRows { get { return m_rdr.HasRows; } }
        public override bool IsClosed { get { return m_rdr.IsClosed; } }
        public override int RecordsAffected { get { return m_rdr.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return m_rdr.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return m_rdr.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_rdr.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return m_rdr.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_rdr.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return m_rdr.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return m_rdr.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return m_rdr.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return m_rdr.GetDouble(ordinal); }
        public override float GetFloat(int ordinal) { return m_rdr.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return m_rdr.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return m_rdr.GetInt16(ordinal); }
        public override long GetInt64(int ordinal) { return m_rdr.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return m_rdr.GetName(ordinal); }
        public override int GetOrdinal(string name) { return m_rdr.GetOrdinal(name); }
        public override string GetString(int ordinal) { return m_rdr.GetString(ordinal); }
        public override bool IsDBNull(int ordinal) { return m_rdr.IsDBNull(ordinal); }
        public override bool NextResult() { return m_rdr.NextResult(); }
        public override bool Read() { return m_rdr.Read(); }
        public override DataTable GetSchemaTable() { return m_rdr.GetSchemaTable(); }
        public override IEnumerator GetEnumerator() { return m_rdr.GetEnumerator(); }
        public override void Close() { m_rdr.Close(); }
        protected override void Dispose(bool disposing) { if (disposing) m_rdr.Dispose(); base.Dispose(disposing); }
    }
}
