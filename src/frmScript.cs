/*
 * Shows saved snippets from a "script" table in a Visual FoxPro database, reached through OLE DB,
 * and lets the user add or edit them or paste one into another form's editor. On load, MontaScript
 * binds the list to the table. Selecting an item runs PreencheF, which fills the three boxes, and
 * sets Mode to update. Incluir clears the boxes and sets Mode to "Incluir", so Salvar inserts
 * instead of updating. Both save paths validate first and hand the three texts and the connection
 * string to clsScript.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace FacilFox
{
    public class frmScript : Form
    {
        /// <summary>
        /// Used by every query here and passed to clsScript, so reads and writes hit the same
        /// database.
        /// </summary>
        protected const string conexao = (@"Provider=VFPOLEDB.1;Data Source=C:\facilfox\dados\facilfox.DBC");
        /// <summary>
        /// Only "Incluir" makes the next save insert; any other value updates. It starts in update
        /// mode, so saving without pressing Incluir updates the record matched by description.
        /// </summary>
        string Mode = "Atualizar";
        /// <summary>
        /// Receives snippet text in BtnLancar_Click; it is set only by the constructor.
        /// </summary>
        private CodeForm instanciaDoForm1;

        private System.ComponentModel.IContainer components = null;
        private ListBox lstDescricao;
        private TextBox txtScript;
        private TextBox txtInfo;
        private Button btnLancar;
        private Button btnIncluir;
        private Button btnSalvar;
        private Label label1;
        private Label lblDescricao;
        private TextBox txtDescricao;


        public frmScript(CodeForm frm1)
        {
            InitializeComponent();

            instanciaDoForm1 = frm1;
        }

        private void FrmScript_Load(object sender, EventArgs e)
        {
            MontaScript();
        }

        /// <summary>
        /// Loads every row, ordered by description, and binds the list to the table's default view.
        /// Both display and value are descricao, so SelectedValue is the description string that
        /// PreencheF searches for. Errors are rethrown to the caller.
        /// </summary>
        private void MontaScript()
        {
            try
            {
                using (OleDbConnection objConn = new OleDbConnection(conexao))
                {
                    string sql = "Select codigo,descricao,info,script from script order by descricao";

                    DataSet ds = new DataSet();

                    using (OleDbDataAdapter da = new OleDbDataAdapter(sql, objConn))
                    {
                        objConn.Open();
                        da.Fill(ds, "Script");
                        objConn.Close();
                    }

                    lstDescricao.DisplayMember = "descricao";
                    lstDescricao.ValueMember = "descricao";
                    lstDescricao.DataSource = ds.Tables["Script"].DefaultView;
                    // When the list has rows, choosing the first one fires the selection handler,
                    // which fills the boxes.
                    if (lstDescricao.Items.Count > 0)
                        lstDescricao.SelectedIndex = 0;
                }
            }
            catch (OleDbException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void LstDescricao_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The query uses a positional ? parameter, and OLE DB matches it by position, not by name.
        /// Only the first matching row is used. If nothing matches, the boxes keep their previous
        /// text. Errors are shown in a message box, not thrown. For example, " Backup " is searched
        /// as "Backup".
        /// </summary>
        public void PreencheF(string descricao)
        {
            descricao = descricao.Trim();
            try
            {
                using (OleDbConnection objConn = new OleDbConnection(conexao))
                {
                    string sql = "Select * from Script where descricao = ?";
                    OleDbDataReader LeituraTabela = null;
                    OleDbCommand Comando = null;
                    using (Comando = new OleDbCommand(sql, objConn))
                    {
                        Comando.Parameters.AddWithValue("?", descricao);
                        objConn.Open();
                        using (LeituraTabela = Comando.ExecuteReader())
                        {
                            if (LeituraTabela.Read())
                            {
                                txtDescricao.Text = LeituraTabela["descricao"].ToString();
                                txtInfo.Text = LeituraTabela["info"].ToString();
                                txtScript.Text = LeituraTabela["script"].ToString();
                            }
                            LeituraTabela.Close();
                        }
                        objConn.Close();
                        Comando.Dispose();
                    }
                    objConn.Dispose();
                }
            }
            catch (OleDbException ex)
            {
                MessageBox.Show(ex.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Blank boxes plus insert mode means the next Salvar creates a new record.
        /// </summary>
        private void BtnIncluir_Click(object sender, EventArgs e)
        {
            LimpaCampos();
            Mode = "Incluir";
            txtDescricao.Focus();
        }
        public void LimpaCampos()
        {
            txtDescricao.Text = "";
            txtInfo.Text = "";
            txtScript.Text = "";
        }

        private void BtnSalvar_Click(object sender, EventArgs e)
        {
            if (Mode == "Incluir")
            {
                IncluirScript();
            }
            else
            {
                AtualizarScript();
            }
        }

        /// <summary>
        /// After inserting, MontaScript reloads the list so the new description appears. Rebinding
        /// can reselect a row, which refills the boxes and sets Mode back to update.
        /// </summary>
        public void IncluirScript()
        {
            if (Validadados() == false)
                return;
            try
            {

                clsScript cDados = new clsScript();

                string descricao = txtDescricao.Text;
                string info = txtInfo.Text;
                string script = txtScript.Text;


                cDados.Incluir(descricao, info, script, conexao);


                MontaScript();
            }
            catch (Exception erro)
            {
                MessageBox.Show(erro.Message);
            }
        }

        /// <summary>
        /// The description typed in the box is what clsScript receives. The list is not reloaded
        /// here.
        /// </summary>
        public void AtualizarScript()
        {
            if (Validadados() == false)
                return;
            try
            {
                clsScript cDados = new clsScript();

                string descricao = txtDescricao.Text;
                string info = txtInfo.Text;
                string script = txtScript.Text;

                cDados.Atualizar(descricao, info, script, conexao);

            }
            catch (Exception erro)
            {
                MessageBox.Show(erro.Message);
            }
        }
        private bool Validadados()
        {

            // The non-short-circuit | checks all three boxes, and any empty one blocks the save.
            // Text made only of spaces passes.
            if (string.IsNullOrEmpty(txtDescricao.Text) | string.IsNullOrEmpty(txtInfo.Text) | string.IsNullOrEmpty(txtScript.Text))
            {

                MessageBox.Show("Preencha os dados", "FacilFox", MessageBoxButtons.OK);

                return false;
            }
            else
            {
                return true;
            }
        }

        private void LstDescricao_SelectedIndexChanged_1(object sender, EventArgs e)
        {

            // SelectedIndex is -1 when the list is empty or no item is selected, so PreencheF is
            // not called then.
            if (lstDescricao.SelectedIndex < 0) return;

            PreencheF(lstDescricao.SelectedValue.ToString());
            Mode = "Atualizar";
        }

        /// <summary>
        /// Puts the snippet above the editor's existing text, separated by a blank line. For
        /// example, editor "A" and snippet "B" give "B\r\n\r\nA".
        /// </summary>
        private void BtnLancar_Click(object sender, EventArgs e)
        {
            string textoDoEditor = instanciaDoForm1.textEditor.Text;
            instanciaDoForm1.textEditor.Text = txtScript.Text;
            instanciaDoForm1.textEditor.Text = instanciaDoForm1.textEditor.Text + "\r\n\r\n" + textoDoEditor;
        }

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lstDescricao = new System.Windows.Forms.ListBox();
            this.txtScript = new System.Windows.Forms.TextBox();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.btnLancar = new System.Windows.Forms.Button();
            this.btnIncluir = new System.Windows.Forms.Button();
            this.btnSalvar = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblDescricao = new System.Windows.Forms.Label();
            this.txtDescricao = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lstDescricao
            // 
            this.lstDescricao.FormattingEnabled = true;
            this.lstDescricao.Location = new System.Drawing.Point(0, 55);
            this.lstDescricao.Name = "lstDescricao";
            this.lstDescricao.Size = new System.Drawing.Size(251, 420);
            this.lstDescricao.TabIndex = 0;
            this.lstDescricao.SelectedIndexChanged += new System.EventHandler(this.LstDescricao_SelectedIndexChanged_1);
            // 
            // txtScript
            // 
            this.txtScript.BackColor = System.Drawing.Color.White;
            this.txtScript.ForeColor = System.Drawing.Color.Blue;
            this.txtScript.Location = new System.Drawing.Point(257, 3);
            this.txtScript.Multiline = true;
            this.txtScript.Name = "txtScript";
            this.txtScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtScript.Size = new System.Drawing.Size(394, 309);
            this.txtScript.TabIndex = 1;
            // 
            // txtInfo
            // 
            this.txtInfo.BackColor = System.Drawing.Color.White;
            this.txtInfo.ForeColor = System.Drawing.Color.Blue;
            this.txtInfo.Location = new System.Drawing.Point(257, 336);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtInfo.Size = new System.Drawing.Size(394, 114);
            this.txtInfo.TabIndex = 2;
            // 
            // btnLancar
            // 
            this.btnLancar.Location = new System.Drawing.Point(576, 454);
            this.btnLancar.Name = "btnLancar";
            this.btnLancar.Size = new System.Drawing.Size(75, 23);
            this.btnLancar.TabIndex = 3;
            this.btnLancar.Text = "&Inserir";
            this.btnLancar.UseVisualStyleBackColor = true;
            this.btnLancar.Click += new System.EventHandler(this.BtnLancar_Click);
            // 
            // btnIncluir
            // 
            this.btnIncluir.Location = new System.Drawing.Point(414, 454);
            this.btnIncluir.Name = "btnIncluir";
            this.btnIncluir.Size = new System.Drawing.Size(75, 23);
            this.btnIncluir.TabIndex = 7;
            this.btnIncluir.Text = "Incluir";
            this.btnIncluir.UseVisualStyleBackColor = true;
            this.btnIncluir.Click += new System.EventHandler(this.BtnIncluir_Click);
            // 
            // btnSalvar
            // 
            this.btnSalvar.Location = new System.Drawing.Point(495, 454);
            this.btnSalvar.Name = "btnSalvar";
            this.btnSalvar.Size = new System.Drawing.Size(75, 23);
            this.btnSalvar.TabIndex = 8;
            this.btnSalvar.Text = "Salvar";
            this.btnSalvar.UseVisualStyleBackColor = true;
            this.btnSalvar.Click += new System.EventHandler(this.BtnSalvar_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(365, 318);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(218, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Informações sobre a funcionalidade do script";
            // 
            // lblDescricao
            // 
            this.lblDescricao.AutoSize = true;
            this.lblDescricao.Location = new System.Drawing.Point(0, 4);
            this.lblDescricao.Name = "lblDescricao";
            this.lblDescricao.Size = new System.Drawing.Size(55, 13);
            this.lblDescricao.TabIndex = 5;
            this.lblDescricao.Text = "Descrição";
            // 
            // txtDescricao
            // 
            this.txtDescricao.BackColor = System.Drawing.Color.White;
            this.txtDescricao.ForeColor = System.Drawing.Color.Blue;
            this.txtDescricao.Location = new System.Drawing.Point(3, 20);
            this.txtDescricao.Name = "txtDescricao";
            this.txtDescricao.Size = new System.Drawing.Size(248, 20);
            this.txtDescricao.TabIndex = 6;
            // 
            // frmScript
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(654, 481);
            this.Controls.Add(this.txtDescricao);
            this.Controls.Add(this.lblDescricao);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnLancar);
            this.Controls.Add(this.btnIncluir);
            this.Controls.Add(this.btnSalvar);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.txtScript);
            this.Controls.Add(this.lstDescricao);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Name = "frmScript";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FacilFox - Base de dados DBC - Visual FoxPro - c:\\facilfox\\dados\\facilfox.dbc";
            this.Load += new System.EventHandler(this.FrmScript_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
