/*
 * This is the main window: it sends the typed text as Morse audio through a Lydstykke and opens
 * views of that sound. Load creates the Lydstykke and its streaming buffer, then subscribes to
 * BufferWritten. The TX and Stop handlers therefore depend on Load having run first. Each block
 * the Lydstykke writes is posted to the UI thread and passed to whichever view windows are still
 * open. Closing the window disposes the Lydstykke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MorseTX
{
    public class FormCWTX : Form
    {
        private Button buttonTx;
        private Button buttonStop;
        private GroupBox groupBoxCwTx;
        private TextBox textBoxTekst;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem visToolStripMenuItem;
        private ToolStripMenuItem morsetegnToolStripMenuItem;
        private ToolStripMenuItem lydstykkerToolStripMenuItem;
        private ToolStripMenuItem sendtLydToolStripMenuItem;
        /// <summary>
        /// Each of these two fields holds the most recently opened view window, or null. A window
        /// the user has closed is detected through IsDisposed.
        /// </summary>
        private FormShowBuffers formShowBuffers = null;
        private FormShowBygBuffer formShowBygBuffer = null;
        /// <summary>
        /// This stays null until Load runs. The button and menu handlers use it without a check;
        /// only FormClosing tests it for null.
        /// </summary>
        private Lydstykke lydstykke = null;
        private IContainer components = null;

        public FormCWTX()
        {
            InitializeComponent();
        }

        private void buttonTx_Click(object sender, EventArgs e)
        {
            // A new transmission starts the view of the sound sent from zero.
            if (formShowBygBuffer != null && !formShowBygBuffer.IsDisposed && !lydstykke.Running)
            {
                // This is reached only when no transmission is playing, so pressing TX during a
                // transmission leaves the view's timeline untouched.
                formShowBygBuffer.reset();
            }
            // The whole text box content goes to CWSendTekst in one call, together with the window
            // handle and four fixed numeric settings.
            lydstykke.CWSendTekst(this.Handle, textBoxTekst.Text, 30, 800, 32000, 0);
        }


        private void buttonStop_Click(object sender, EventArgs e)
        {
            Stop();
        }

        private void Stop()
        {
            lydstykke.Stop();
        }

        /// <summary>
        /// Denne metode kaldes når formen lukkes.
        /// </summary>
        private void FormCWTX_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (lydstykke != null)
            {
                lydstykke.Dispose();
            }
        }

        /// <summary>
        /// Denne metode kaldes når formen loades.
        /// </summary>
        private void FormCWTX_Load(object sender, EventArgs e)
        {
            lydstykke = new Lydstykke();
            lydstykke.CreateStreamingBuffer( this.Handle );
            // The handler is attached once, in Load, and then serves every later transmission.
            lydstykke.BufferWritten += new Lydstykke.BufferWrittenHandler(this.lydstykke_BufferWritten);
        }

        /// <summary>
        /// Denne metode kaldes på afspilningstråden med hver blok lyd der skrives til lydbufferen.
        /// Blokken vises på UI-tråden i de vinduer der er åbne.
        /// </summary>
        private void lydstykke_BufferWritten(object o, short[] buffer)
        {
            // BeginInvoke queues the update without waiting for it. Both views receive the same
            // array: FormShowBygBuffer copies it into its own store, while FormShowBuffers keeps
            // the reference.
            BeginInvoke(new Action(() =>
            {
                if (formShowBuffers != null && !formShowBuffers.IsDisposed)
                {
                    formShowBuffers.VisLydBuffer(buffer);
                }
                if (formShowBygBuffer != null && !formShowBygBuffer.IsDisposed)
                {
                    formShowBygBuffer.Buffer = buffer;
                }
            }));
        }

        private void morsetegnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog is modal and is disposed when it closes, so its list is rebuilt on every
            // menu click.
            using (FormMorsetegn formMorsetegn = new FormMorsetegn())
            {
                formMorsetegn.ShowDialog(this);
            }
        }

        private void lydstykkerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click opens a new window and overwrites the field, so earlier windows stay open
            // but receive no more blocks. The five arrays are the references the Lydstykke exposes
            // at the moment of the click.
            formShowBuffers = new FormShowBuffers(lydstykke.PrikBuffer, lydstykke.StregStartBuffer, lydstykke.StregMidteBuffer, lydstykke.StregSlutBuffer, lydstykke.PauseBuffer);
            formShowBuffers.Show(this);
        }

        private void sendtLydToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new window replaces the field here too, and it starts with an empty timeline
            // because its store is new.
            formShowBygBuffer = new FormShowBygBuffer();
            formShowBygBuffer.Show(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormCWTX));
            this.buttonTx = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.groupBoxCwTx = new System.Windows.Forms.GroupBox();
            this.textBoxTekst = new System.Windows.Forms.TextBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.visToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.morsetegnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lydstykkerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendtLydToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBoxCwTx.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonTx
            // 
            this.buttonTx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonTx.Location = new System.Drawing.Point(13, 139);
            this.buttonTx.Margin = new System.Windows.Forms.Padding(6);
            this.buttonTx.Name = "buttonTx";
            this.buttonTx.Size = new System.Drawing.Size(150, 42);
            this.buttonTx.TabIndex = 0;
            this.buttonTx.Text = "&TX";
            this.buttonTx.UseVisualStyleBackColor = true;
            this.buttonTx.Click += new System.EventHandler(this.buttonTx_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStop.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonStop.Location = new System.Drawing.Point(175, 139);
            this.buttonStop.Margin = new System.Windows.Forms.Padding(6);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(150, 42);
            this.buttonStop.TabIndex = 1;
            this.buttonStop.Text = "&Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // groupBoxCwTx
            // 
            this.groupBoxCwTx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxCwTx.Controls.Add(this.textBoxTekst);
            this.groupBoxCwTx.Location = new System.Drawing.Point(15, 48);
            this.groupBoxCwTx.Margin = new System.Windows.Forms.Padding(6);
            this.groupBoxCwTx.Name = "groupBoxCwTx";
            this.groupBoxCwTx.Padding = new System.Windows.Forms.Padding(6);
            this.groupBoxCwTx.Size = new System.Drawing.Size(310, 78);
            this.groupBoxCwTx.TabIndex = 2;
            this.groupBoxCwTx.TabStop = false;
            this.groupBoxCwTx.Text = "Sender teksten";
            // 
            // textBoxTekst
            // 
            this.textBoxTekst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTekst.Location = new System.Drawing.Point(12, 34);
            this.textBoxTekst.Margin = new System.Windows.Forms.Padding(6);
            this.textBoxTekst.Name = "textBoxTekst";
            this.textBoxTekst.Size = new System.Drawing.Size(286, 29);
            this.textBoxTekst.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.visToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(340, 33);
            this.menuStrip1.TabIndex = 3;
            // 
            // visToolStripMenuItem
            // 
            this.visToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.morsetegnToolStripMenuItem,
            this.lydstykkerToolStripMenuItem,
            this.sendtLydToolStripMenuItem});
            this.visToolStripMenuItem.Name = "visToolStripMenuItem";
            this.visToolStripMenuItem.Text = "&Vis";
            // 
            // morsetegnToolStripMenuItem
            // 
            this.morsetegnToolStripMenuItem.Name = "morsetegnToolStripMenuItem";
            this.morsetegnToolStripMenuItem.Text = "&Morsetegn";
            this.morsetegnToolStripMenuItem.Click += new System.EventHandler(this.morsetegnToolStripMenuItem_Click);
            // 
            // lydstykkerToolStripMenuItem
            // 
            this.lydstykkerToolStripMenuItem.Name = "lydstykkerToolStripMenuItem";
            this.lydstykkerToolStripMenuItem.Text = "&Lydstykker";
            this.lydstykkerToolStripMenuItem.Click += new System.EventHandler(this.lydstykkerToolStripMenuItem_Click);
            // 
            // sendtLydToolStripMenuItem
            // 
            this.sendtLydToolStripMenuItem.Name = "sendtLydToolStripMenuItem";
            this.sendtLydToolStripMenuItem.Text = "Sendt l&yd";
            this.sendtLydToolStripMenuItem.Click += new System.EventHandler(this.sendtLydToolStripMenuItem_Click);
            // 
            // FormCWTX
            // 
            this.AcceptButton = this.buttonTx;
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 24F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonStop;
            this.ClientSize = new System.Drawing.Size(340, 196);
            this.Controls.Add(this.groupBoxCwTx);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonTx);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "FormCWTX";
            this.Text = "CW TX";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCWTX_FormClosing);
            this.Load += new System.EventHandler(this.FormCWTX_Load);
            this.groupBoxCwTx.ResumeLayout(false);
            this.groupBoxCwTx.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
