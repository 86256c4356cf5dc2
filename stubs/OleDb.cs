// Stand-in for System.Data.OleDb, compiled into the program in place of the framework's types:
// Mono's System.Data.OleDb only throws "OleDb is not implemented", and the FoxPro OLE DB provider
// (Provider=VFPOLEDB.1) has no build here. It declares only what frmScript and clsScript call and
// hands the work to Mono.Data.Sqlite, which runs the given SQL as it is and binds "?" by position.
// The C:\ of the connection string's Data Source stands for the folder in OLEDB_DRIVE_C (the
// user's home folder when unset); a missing database is created with dados/script.sql.
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        internal readonly SqliteConnection conexao;
        private readonly string arquivo;

        public OleDbConnection(string connectionString)
        {
            string fonte = Regex.Match(connectionString, @"Data Source=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            string drive = Environment.GetEnvironmentVariable("OLEDB_DRIVE_C") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            arquivo = Path.Combine(drive, fonte.Substring(3).Replace('\\', Path.DirectorySeparatorChar));
            conexao = new SqliteConnection("Data Source=" + arquivo);
        }

        public void Open()
        {
            bool nova = !File.Exists(arquivo);
            if (nova)
                Directory.CreateDirectory(Path.GetDirectoryName(arquivo));
            conexao.Open();
            if (nova)
                using (SqliteCommand schema = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dados", "script.sql")), conexao))
                    schema.ExecuteNonQuery();
        }

        public void Close() { conexao.Close(); }

        public void Dispose() { conexao.Dispose(); }
    }

    public class OleDbCommand : IDisposable
    {
        private readonly SqliteCommand comando;

        public OleDbCommand(string sql, OleDbConnection conexao)
        {
            comando = new SqliteCommand(sql, conexao.conexao);
            Parameters = new OleDbParameterCollection(comando);
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public OleDbDataReader ExecuteReader() { return new OleDbDataReader(comando.ExecuteReader()); }

        public int ExecuteNonQuery() { return comando.ExecuteNonQuery(); }

        public void Dispose() { comando.Dispose(); }
    }

    public class OleDbParameterCollection
    {
        private readonly SqliteCommand comando;

        internal OleDbParameterCollection(SqliteCommand comando) { this.comando = comando; }

        // The name is dropped: an unnamed parameter binds to the next "?" in order.
        public void AddWithValue(string nome, object valor) { comando.Parameters.Add(new SqliteParameter { Value = valor }); }
    }

    public class OleDbDataReader : IDisposable
    {
        private readonly DbDataReader leitor;

        internal OleDbDataReader(DbDataReader leitor) { this.leitor = leitor; }

        public bool Read() { return leitor.Read(); }

        public object this[string coluna] { get { return leitor[coluna]; } }

        public void Close() { leitor.Close(); }

        public void Dispose() { leitor.Dispose(); }
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly SqliteDataAdapter adaptador;

        public OleDbDataAdapter(string sql, OleDbConnection conexao) { adaptador = new SqliteDataAdapter(sql, conexao.conexao); }

        public int Fill(DataSet dataSet, string tabela) { return adaptador.Fill(dataSet, tabela); }

        public void Dispose() { adaptador.SelectCommand.Dispose(); adaptador.Dispose(); }
    }

    public class OleDbException : Exception
    {
    }
}
