/*
 * This is a modal reference window that lists each character and prosign from two fixed strings,
 * one "key: code" line each, looked up through a CwAlfabet. The list is built once, in the
 * constructor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace MorseTX
{
    public class FormMorsetegn : System.Windows.Forms.Form
    {
        private TextBox textBoxMorse;
        private Button buttonLuk;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormMorsetegn()
        {
            InitializeComponent();
            LoadCwList();
        }

        /// <summary>
        /// The list comes from the two strings below, not from the table. So a key added to
        /// CwAlfabet shows up here only if it is also added to these strings. Every character in
        /// them must exist in the table, or GetMorse throws.
        /// </summary>
        private void LoadCwList()
        {
            CwAlfabet alfabet = new CwAlfabet();
            StringBuilder sb = new StringBuilder();
            string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZÆØÅ1234567890=,.-?/:;$()\"_'ÉÜÑ!";
            string s;

            for (int i = 0; i < chars.Length; i++)
            {
                s = chars.Substring(i, 1);
                sb.Append(s + ": " + alfabet.GetMorse(s) + "\r\n");
            }

            chars = "<CH><AR><BT><KA><KN><SK><HH><AS><SN>";
            // Every prosign here is four characters long, so stepping by 4 cuts them apart. For
            // example, i = 0 gives "<CH>", i = 4 gives "<AR>", and i = 32 gives "<SN>", the last
            // one in the 36-character string.
            for (int i = 0; i < chars.Length; i += 4 )
            {
                s = chars.Substring(i, 4);
                sb.Append(s + ": " + alfabet.GetMorse(s) + "\r\n");
            }

            textBoxMorse.Text = sb.ToString();
            textBoxMorse.DeselectAll();
            // After clearing the selection, the caret is left at position 1 with nothing selected.
            textBoxMorse.SelectionStart = 1;
            textBoxMorse.SelectionLength = 0;
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxMorse = new System.Windows.Forms.TextBox();
            this.buttonLuk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxMorse
            // 
            this.textBoxMorse.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxMorse.Font = new System.Drawing.Font("Courier New", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxMorse.Location = new System.Drawing.Point(18, 18);
            this.textBoxMorse.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBoxMorse.Multiline = true;
            this.textBoxMorse.Name = "textBoxMorse";
            this.textBoxMorse.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxMorse.Size = new System.Drawing.Size(241, 357);
            this.textBoxMorse.TabIndex = 0;
            // 
            // buttonLuk
            // 
            this.buttonLuk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLuk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonLuk.Location = new System.Drawing.Point(149, 386);
            this.buttonLuk.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.buttonLuk.Name = "buttonLuk";
            this.buttonLuk.Size = new System.Drawing.Size(112, 35);
            this.buttonLuk.TabIndex = 1;
            this.buttonLuk.Text = "&Luk";
            this.buttonLuk.UseVisualStyleBackColor = true;
            // 
            // FormMorsetegn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(279, 440);
            this.Controls.Add(this.buttonLuk);
            this.Controls.Add(this.textBoxMorse);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "FormMorsetegn";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormMorsetegn";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
