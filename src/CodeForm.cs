/*
 * Window whose one public multiline text box fills the client area and scrolls both ways, so other
 * code can read and edit its text.
 */
using System.Windows.Forms;

namespace FacilFox
{
    /// <summary>
    /// Editor window: its text box holds the code that frmScript inserts snippets into.
    /// </summary>
    public class CodeForm : Form
    {
        public TextBox textEditor;

        public CodeForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.textEditor = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textEditor
            // 
            this.textEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textEditor.Multiline = true;
            this.textEditor.Name = "textEditor";
            this.textEditor.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textEditor.TabIndex = 0;
            // 
            // CodeForm
            // 
            this.ClientSize = new System.Drawing.Size(654, 481);
            this.Controls.Add(this.textEditor);
            this.Name = "CodeForm";
            this.Text = "FacilFox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
