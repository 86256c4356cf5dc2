using System.Data.OleDb;

namespace FacilFox
{
    /// <summary>
    /// Writes snippets to table script; rows are found by descricao, as in frmScript.
    /// </summary>
    public class clsScript
    {
        public void Incluir(string descricao, string info, string script, string conexao)
        {
            Executar("Insert into script (descricao, info, script) values (?, ?, ?)", conexao, descricao, info, script);
        }

        public void Atualizar(string descricao, string info, string script, string conexao)
        {
            Executar("Update script set info = ?, script = ? where descricao = ?", conexao, info, script, descricao);
        }

        private void Executar(string sql, string conexao, params string[] valores)
        {
            using (OleDbConnection objConn = new OleDbConnection(conexao))
            using (OleDbCommand Comando = new OleDbCommand(sql, objConn))
            {
                // Parameters are positional: added in the order of the "?" placeholders.
                foreach (string valor in valores)
                    Comando.Parameters.AddWithValue("?", valor);
                objConn.Open();
                Comando.ExecuteNonQuery();
                objConn.Close();
            }
        }
    }
}
