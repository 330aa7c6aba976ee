using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MorseTX
{
    /// <summary>
    /// Draws the dot, dash start, dash middle, dash end and pause buffers as waveforms, each in its
    /// own picture box. It also draws the buffer last passed to VisLydBuffer.
    /// </summary>
    public class FormShowBuffers : Form
    {
        private short[] prikBuffer;
        private short[] stregStartBuffer;
        private short[] stregMidteBuffer;
        private short[] stregSlutBuffer;
        private short[] pauseBuffer;
        private short[] bygBuffer;
        private PictureBox pictureBoxPrik;
        private PictureBox pictureBoxStregStart;
        private PictureBox pictureBoxStregMidte;
        private PictureBox pictureBoxStregSlut;
        private PictureBox pictureBoxPause;
        private PictureBox pictureBoxBygBuffer;
        private List<PictureBox> picBoxes = new List<PictureBox>();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Konstruktør til FormShowBuffers
        /// </summary>
        /// <param name="prikBuffer">Lydbuffer med pulssekvens for en prik</param>
        /// <param name="stregStartBuffer">Lydbuffer med pulssekvens for en start på en streg</param>
        /// <param name="stregMidteBuffer">Lydbuffer med pulssekvens for en midte af en streg</param>
        /// <param name="stregSlutBuffer">Lydbuffer med pulssekvens for en slut på en streg</param>
        /// <param name="pauseBuffer">Lydbuffer med pulssekvens for en pause</param>
        public FormShowBuffers(short[] prikBuffer, short[] stregStartBuffer, short[] stregMidteBuffer, short[] stregSlutBuffer, short[] pauseBuffer)
        {
            // The arrays are kept by reference, not copied, so changes the caller makes show on
            // the next repaint.
            InitializeComponent();
            this.prikBuffer = prikBuffer;
            this.stregStartBuffer = stregStartBuffer;
            this.stregMidteBuffer = stregMidteBuffer;
            this.stregSlutBuffer = stregSlutBuffer;
            this.pauseBuffer = pauseBuffer;
        }

        /// <summary>
        /// Den bliver kaldt når formen bliver loadet
        /// </summary>
        private void FormShowBuffers_Load(object sender, EventArgs e)
        {
            VisBuffere();
        }

        /// <summary>
        /// Vis alle lydbuffer i separate billedfelter
        /// </summary>
        private void VisBuffere()
        {
            // Invalidate only queues a repaint; the drawing itself happens in the Paint handlers.
            VisPrikBuffer();
            VisStregStartBuffer();
            VisStregMidteBuffer();
            VisStregSlutBuffer();
            VisPauseBuffer();
            pictureBoxBygBuffer.Invalidate();
        }

        /// <summary>
        /// Vis prik-bufferet
        /// </summary>
        private void VisPrikBuffer()
        {
            pictureBoxPrik.Invalidate();
        }

        /// <summary>
        /// Vis streg-start-bufferet
        /// </summary>
        private void VisStregStartBuffer()
        {
            pictureBoxStregStart.Invalidate();
        }

        /// <summary>
        /// Vis streg-midte-bufferet
        /// </summary>
        private void VisStregMidteBuffer()
        {
            pictureBoxStregMidte.Invalidate();
        }

        /// <summary>
        /// Vis streg-slut-bufferet
        /// </summary>
        private void VisStregSlutBuffer()
        {
            pictureBoxStregSlut.Invalidate();
        }

        /// <summary>
        /// Vis pause-bufferet
        /// </summary>
        private void VisPauseBuffer()
        {
            pictureBoxPause.Invalidate();
        }

        /// <summary>
        /// Vis bufferet med den lyd der afspilles i øjeblikket
        /// </summary>
        /// <param name="buffer">Lydbufferet der skal vises</param>
        public void VisLydBuffer(short[] buffer)
        {
            // A null buffer is allowed; PaintBuffer then only clears the box.
            bygBuffer = buffer;
            pictureBoxBygBuffer.Invalidate();
        }

        /// <summary>
        /// pictureBoxPrik_Paint
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBoxPrik_Paint metoden kaldt.
        /// </summary>
        private void pictureBoxPrik_Paint(object sender, PaintEventArgs e)
        {
            PaintBuffer(e, prikBuffer, pictureBoxPrik);
        }

        /// <summary>
        /// Scales a whole buffer to the box. x spreads the samples over the width, and y maps
        /// -32768..32767 onto 0..Height.
        /// </summary>
        private void PaintBuffer(PaintEventArgs e, short[] buffer, PictureBox pictureBox)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.White);

            if (buffer == null)
                return;

            // There is one point per pixel column; when several samples fall in the same column,
            // the last accepted one wins. Columns that get no sample keep the default (0,0) and
            // are left out of the drawn line.
            Point[] points = new Point[pictureBox.Width];
            int posX = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                int posY = 0;
                // Example: 1000 samples in an 858-pixel box put sample 500 at x = 500*858/1000 =
                // 429.
                posX = i * pictureBox.Width / buffer.Length;
                if (i < buffer.Length)
                    posY = (buffer[i] + Int16.MaxValue + 1) * pictureBox.Height / ((Int16.MaxValue + 1) * 2);


                if (posX < pictureBox.Width)
                    if (posY < pictureBox.Height && posY > 0)
                    {
                        points[posX] = new Point(posX, posY);
                    }
            }
            // Red marker at the column of the last sample, which is near the right edge for a long
            // buffer.
            g.DrawLine(Pens.Red, posX, 0, posX, pictureBox.Height);
            points = points.Where(p => p != Point.Empty).ToArray();
            if (points.Length > 1)
                g.DrawLines(Pens.Black, points);
            pictureBox.Update();
        }

        /// <summary>
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBoxStregStart_Paint metoden kaldt.
        /// </summary>
        private void pictureBoxStregStart_Paint(object sender, PaintEventArgs e)
        {
            PaintBuffer(e, stregStartBuffer, pictureBoxStregStart);
        }

        /// <summary>
        /// pictureBoxStregMidte_Paint
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBoxStregMidte_Paint metoden kaldt.
        /// </summary>
        private void pictureBoxStregMidte_Paint(object sender, PaintEventArgs e)
        {
            PaintBuffer(e, stregMidteBuffer, pictureBoxStregMidte);
        }

        /// <summary>
        /// pictureBoxPause_Paint
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBoxPause_Paint metoden kaldt.
        /// </summary>
        private void pictureBoxPause_Paint(object sender, PaintEventArgs e)
        {
            PaintBuffer(e, pauseBuffer, pictureBoxPause);
        }

        /// <summary>
        /// pictureBoxStregSlut_Paint
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBoxStregSlut_Paint metoden kaldt.
        /// </summary>
        private void pictureBoxStregSlut_Paint(object sender, PaintEventArgs e)
        {
            PaintBuffer(e, stregSlutBuffer, pictureBoxStregSlut);
        }

        /// <summary>
        /// pictureBoxBygBuffer_Paint
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBoxBygBuffer_Paint metoden kaldt.
        /// </summary>
        private void pictureBoxBygBuffer_Paint(object sender, PaintEventArgs e)
        {
            // Every repaint adds a PictureBox to the form and to picBoxes, and disposes the one the
            // last repaint added, so there is one below pictureBoxBygBuffer. The waveform itself is
            // drawn through e into pictureBoxBygBuffer.
            foreach (PictureBox gammelBox in picBoxes)
            {
                gammelBox.Dispose();
            }
            picBoxes.Clear();
            PictureBox newBox = new PictureBox();
            newBox.Location = pictureBoxBygBuffer.Location;
            newBox.Size = pictureBoxBygBuffer.Size;
            // Example: pictureBoxBygBuffer spans 287..336, so the new box gets Top = 336.
            newBox.Top = pictureBoxBygBuffer.Bottom;
            newBox.Site = pictureBoxBygBuffer.Site;

            picBoxes.Add(newBox);
            Controls.Add(newBox);

            PaintBuffer(e, bygBuffer, newBox);
        }

        /// <summary>
        /// Resizing or clicking the form repaints every box, and this also renews the box below
        /// pictureBoxBygBuffer.
        /// </summary>
        private void FormShowBuffers_Resize(object sender, EventArgs e)
        {
            VisBuffere();
        }

        private void FormShowBuffers_Click(object sender, EventArgs e)
        {
            VisBuffere();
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
            this.pictureBoxPrik = new System.Windows.Forms.PictureBox();
            this.pictureBoxStregStart = new System.Windows.Forms.PictureBox();
            this.pictureBoxStregMidte = new System.Windows.Forms.PictureBox();
            this.pictureBoxStregSlut = new System.Windows.Forms.PictureBox();
            this.pictureBoxPause = new System.Windows.Forms.PictureBox();
            this.pictureBoxBygBuffer = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPrik)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStregStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStregMidte)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStregSlut)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPause)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBygBuffer)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxPrik
            // 
            this.pictureBoxPrik.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxPrik.Location = new System.Drawing.Point(12, 12);
            this.pictureBoxPrik.Name = "pictureBoxPrik";
            this.pictureBoxPrik.Size = new System.Drawing.Size(858, 49);
            this.pictureBoxPrik.TabIndex = 0;
            this.pictureBoxPrik.TabStop = false;
            this.pictureBoxPrik.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxPrik_Paint);
            // 
            // pictureBoxStregStart
            // 
            this.pictureBoxStregStart.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxStregStart.Location = new System.Drawing.Point(12, 67);
            this.pictureBoxStregStart.Name = "pictureBoxStregStart";
            this.pictureBoxStregStart.Size = new System.Drawing.Size(858, 49);
            this.pictureBoxStregStart.TabIndex = 0;
            this.pictureBoxStregStart.TabStop = false;
            this.pictureBoxStregStart.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxStregStart_Paint);
            // 
            // pictureBoxStregMidte
            // 
            this.pictureBoxStregMidte.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxStregMidte.Location = new System.Drawing.Point(12, 122);
            this.pictureBoxStregMidte.Name = "pictureBoxStregMidte";
            this.pictureBoxStregMidte.Size = new System.Drawing.Size(858, 49);
            this.pictureBoxStregMidte.TabIndex = 0;
            this.pictureBoxStregMidte.TabStop = false;
            this.pictureBoxStregMidte.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxStregMidte_Paint);
            // 
            // pictureBoxStregSlut
            // 
            this.pictureBoxStregSlut.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxStregSlut.Location = new System.Drawing.Point(12, 177);
            this.pictureBoxStregSlut.Name = "pictureBoxStregSlut";
            this.pictureBoxStregSlut.Size = new System.Drawing.Size(858, 49);
            this.pictureBoxStregSlut.TabIndex = 0;
            this.pictureBoxStregSlut.TabStop = false;
            this.pictureBoxStregSlut.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxStregSlut_Paint);
            // 
            // pictureBoxPause
            // 
            this.pictureBoxPause.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxPause.Location = new System.Drawing.Point(12, 232);
            this.pictureBoxPause.Name = "pictureBoxPause";
            this.pictureBoxPause.Size = new System.Drawing.Size(858, 49);
            this.pictureBoxPause.TabIndex = 0;
            this.pictureBoxPause.TabStop = false;
            this.pictureBoxPause.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxPause_Paint);
            // 
            // pictureBoxBygBuffer
            // 
            this.pictureBoxBygBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxBygBuffer.Location = new System.Drawing.Point(12, 287);
            this.pictureBoxBygBuffer.Name = "pictureBoxBygBuffer";
            this.pictureBoxBygBuffer.Size = new System.Drawing.Size(858, 49);
            this.pictureBoxBygBuffer.TabIndex = 1;
            this.pictureBoxBygBuffer.TabStop = false;
            this.pictureBoxBygBuffer.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxBygBuffer_Paint);
            // 
            // FormShowBuffers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(882, 774);
            this.Controls.Add(this.pictureBoxPrik);
            this.Controls.Add(this.pictureBoxBygBuffer);
            this.Controls.Add(this.pictureBoxPause);
            this.Controls.Add(this.pictureBoxStregSlut);
            this.Controls.Add(this.pictureBoxStregMidte);
            this.Controls.Add(this.pictureBoxStregStart);
            this.Name = "FormShowBuffers";
            this.Text = "FormShowBuffers";
            this.Load += new System.EventHandler(this.FormShowBuffers_Load);
            this.Click += new System.EventHandler(this.FormShowBuffers_Click);
            this.Resize += new System.EventHandler(this.FormShowBuffers_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPrik)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStregStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStregMidte)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxStregSlut)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPause)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBygBuffer)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
