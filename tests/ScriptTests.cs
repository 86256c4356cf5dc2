/*
 * xUnit tests that drive frmScript through its named controls against a database file kept in a
 * fresh temporary folder for each test. Each test seeds rows with clsScript, opens the window over
 * a shared CodeForm, sets or clicks controls, and checks the list, the three text boxes or the
 * editor text. The connection finds its file through OLEDB_DRIVE_C, a process-wide variable, so
 * parallel runs are turned off to keep tests from redirecting each other's database. Helpers close
 * message boxes with a timer and read /proc/self/fd to see whether the database is still open.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FacilFox.Tests
{
    public class ScriptTests : IDisposable
    {
        /// <summary>
        /// Only Data Source is read; with C:\ mapped to pasta, the file is
        /// pasta/facilfox/dados/facilfox.DBC, the path the column-rename test opens directly.
        /// </summary>
        const string conexao = @"Provider=VFPOLEDB.1;Data Source=C:\facilfox\dados\facilfox.DBC";
        /// <summary>
        /// Not created here: the first connection to open creates the folders and builds the schema
        /// from dados/script.sql.
        /// </summary>
        readonly string pasta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own editor, folder and
        /// window.
        /// </summary>
        readonly CodeForm editor = new CodeForm();
        frmScript janela;

        public ScriptTests()
        {
            // Set before any connection exists, since each connection reads it when constructed.
            Environment.SetEnvironmentVariable("OLEDB_DRIVE_C", pasta);
        }

        public void Dispose()
        {
            janela?.Dispose();
            editor.Dispose();
            Directory.Delete(pasta, true);
        }

        /// <summary>
        /// Each descricao d is stored as (d, "info d", "script d"), so "a" gives ("a", "info a",
        /// "script a").
        /// </summary>
        void Incluir(params string[] descricoes)
        {
            foreach (string d in descricoes)
                new clsScript().Incluir(d, "info " + d, "script " + d, conexao);
        }

        void Abrir()
        {
            // A fresh window reads the table again, which is how tests show that a save reached
            // the database.
            janela?.Dispose();
            janela = new frmScript(editor);
            janela.Show();
        }

        /// <summary>
        /// Controls[nome] looks up only the form's direct children by Name.
        /// </summary>
        T Campo<T>(string nome) where T : Control { return (T)janela.Controls[nome]; }

        string[] Campos()
        {
            // Same order as Digitar: descricao, info, script.
            return new[] { Campo<TextBox>("txtDescricao").Text, Campo<TextBox>("txtInfo").Text, Campo<TextBox>("txtScript").Text };
        }

        void Digitar(string descricao, string info, string script)
        {
            Campo<TextBox>("txtDescricao").Text = descricao;
            Campo<TextBox>("txtInfo").Text = info;
            Campo<TextBox>("txtScript").Text = script;
        }

        void Clicar(string botao) { Campo<Button>(botao).PerformClick(); }

        // Runs the action and closes the message box it shows; returns the box's caption.
        string FecharMensagem(Action acao)
        {
            string titulo = null;
            // A WinForms Timer ticks on this thread, so it keeps firing inside the modal loop of a
            // box shown by acao while acao is blocked.
            Timer relogio = new Timer { Interval = 100 };
            relogio.Tick += (s, e) =>
            {
                // Any open form other than janela and editor is taken as the box; its caption is
                // kept, then closing it lets acao return.
                foreach (Form f in Application.OpenForms)
                    if (f != janela && f != editor) { titulo = f.Text; relogio.Stop(); f.Close(); break; }
            };
            relogio.Start();
            acao();
            return titulo;
        }

        [DllImport("libc")]
        static extern int readlink(string caminho, byte[] destino, int tamanho);

        // True while this process holds a file of the test's database open.
        bool BaseAberta()
        {
            byte[] destino = new byte[4096];
            // Each entry here is a link to a file this process holds open.
            foreach (string fd in Directory.GetFileSystemEntries("/proc/self/fd"))
            {
                // readlink returns the target's length, or -1 on failure, and writes no
                // terminating zero, so only n bytes are decoded.
                int n = readlink(fd, destino, destino.Length);
                if (n > 0 && Encoding.UTF8.GetString(destino, 0, n).StartsWith(pasta))
                    return true;
            }
            return false;
        }

        [Fact]
        public void AbreComListaOrdenadaEPrimeiroMostrado()
        {
            // Inserted out of order, so the expected order can only come from sorting by
            // descricao.
            Incluir("b", "c", "a");
            Abrir();
            ListBox lista = Campo<ListBox>("lstDescricao");
            Assert.Equal(3, lista.Items.Count);
            Assert.Equal(new[] { "a", "b", "c" }, new[] { lista.GetItemText(lista.Items[0]), lista.GetItemText(lista.Items[1]), lista.GetItemText(lista.Items[2]) });
            Assert.Equal(0, lista.SelectedIndex);
            Assert.Equal(new[] { "a", "info a", "script a" }, Campos());
        }

        [Fact]
        public void EscolherLinhaMostraOSnippet()
        {
            Incluir("b", "a");
            Abrir();
            Campo<ListBox>("lstDescricao").SelectedIndex = 1;
            Assert.Equal(new[] { "b", "info b", "script b" }, Campos());
        }

        [Fact]
        public void InserirPoeOSnippetNoTopoDoEditor()
        {
            Incluir("A");
            editor.textEditor.Text = "B";
            Abrir();
            Clicar("btnLancar");
            // The snippet goes above the existing text, separated by one blank line.
            Assert.Equal("script A\r\n\r\nB", editor.textEditor.Text);
        }

        [Fact]
        public void PreencheFAparaEspacosENaoMudaSemLinha()
        {
            Incluir("a", "b");
            Abrir();
            // Spaces around the descricao are ignored when matching; "x" matches no row, so the
            // fields keep showing "b".
            janela.PreencheF("  b ");
            Assert.Equal(new[] { "b", "info b", "script b" }, Campos());
            janela.PreencheF("x");
            Assert.Equal(new[] { "b", "info b", "script b" }, Campos());
        }

        [Fact]
        public void PreencheFComFalhaFechaABase()
        {
            Incluir("a");
            Abrir();
            // Renaming the column makes the window's next read fail; the test expects an error box
            // and no database file left open.
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(pasta, "facilfox", "dados", "facilfox.DBC")))
            using (SqliteCommand cmd = new SqliteCommand("Alter table script rename column info to nota", c))
            {
                c.Open();
                cmd.ExecuteNonQuery();
            }
            Assert.NotNull(FecharMensagem(() => janela.PreencheF("a")));
            Assert.False(BaseAberta());
        }

        [Fact]
        public void TabelaVaziaAbreComListaVazia()
        {
            // Nothing is seeded, so the table the schema creates stays empty.
            Abrir();
            Assert.Empty(Campo<ListBox>("lstDescricao").Items);
            Assert.Equal(new[] { "", "", "" }, Campos());
        }

        [Fact]
        public void IncluirGuardaONovoSnippet()
        {
            Incluir("b");
            Abrir();
            Clicar("btnIncluir");
            Assert.Equal(new[] { "", "", "" }, Campos());
            Digitar("c", "nova", "? 1");
            Clicar("btnSalvar");
            ListBox lista = Campo<ListBox>("lstDescricao");
            // The new row "c" sorts after "b", so it is item 1.
            Assert.Equal(2, lista.Items.Count);
            lista.SelectedIndex = 1;
            Assert.Equal(new[] { "c", "nova", "? 1" }, Campos());
        }

        [Fact]
        public void SalvarAtualizaOSnippetEscolhido()
        {
            Incluir("a", "b");
            Abrir();
            Campo<ListBox>("lstDescricao").SelectedIndex = 1;
            Digitar("b", "outra", "? 2");
            Clicar("btnSalvar");
            Abrir();
            Campo<ListBox>("lstDescricao").SelectedIndex = 1;
            Assert.Equal(new[] { "b", "outra", "? 2" }, Campos());
        }

        [Fact]
        public void SalvarComCampoVazioRecusa()
        {
            Incluir("a");
            Abrir();
            Clicar("btnIncluir");
            Digitar("b", "info", "");
            // An empty script is refused with a box captioned FacilFox, and the reopened list
            // shows that nothing was inserted.
            Assert.Equal("FacilFox", FecharMensagem(() => Clicar("btnSalvar")));
            Abrir();
            Assert.Single(Campo<ListBox>("lstDescricao").Items);
        }

        [Fact]
        public void DepoisDeSalvarOuEscolherSalvarAtualiza()
        {
            Incluir("a");
            Abrir();
            Clicar("btnIncluir");
            Digitar("n", "1", "1");
            Clicar("btnSalvar");
            Digitar("a", "2", "2");
            // After a save, Salvar updates the row whose descricao is typed, so "a" is changed and
            // no third row appears.
            Clicar("btnSalvar");
            Clicar("btnIncluir");
            // Choosing a row after btnIncluir makes the next save update "n"; two rows at the end
            // show that no duplicate was added.
            Campo<ListBox>("lstDescricao").SelectedIndex = 1;
            Digitar("n", "3", "3");
            Clicar("btnSalvar");
            Abrir();
            ListBox lista = Campo<ListBox>("lstDescricao");
            Assert.Equal(2, lista.Items.Count);
            Assert.Equal(new[] { "a", "2", "2" }, Campos());
            lista.SelectedIndex = 1;
            Assert.Equal(new[] { "n", "3", "3" }, Campos());
        }
    }
}
