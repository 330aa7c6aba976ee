/*
 * Collects every audio block sent during a transmission into one fixed-size timeline and draws it
 * as a waveform with twenty scale lines. FormCWTX calls reset before a new transmission, then
 * assigns each block to Buffer, which appends it and repaints at once. The Paint handler scales
 * the whole store to the picture box width, filled or not.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MorseTX
{
    public class FormShowBygBuffer : Form
    {
        private PictureBox pictureBox1;
        private Panel panel1;
        /// <summary>
        /// 882000 samples over the 20 seconds in the comment is 44,100 samples per second. The
        /// store is never resized, so all blocks of one transmission must fit in it, or CopyTo
        /// throws.
        /// </summary>
        private short[] buf = new short[882000]; // Max 20 sek.
        /// <summary>
        /// This is the number of samples filled so far, which is also the index where the next
        /// block starts.
        /// </summary>
        private int bufLen = 0;
        public int i = 0;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public FormShowBygBuffer()
        {
            InitializeComponent();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            pictureBox1.Invalidate();
        }

        public short[] Buffer
        {
            set
            {
                // The block is appended after the previous ones. For example, with bufLen at 1000
                // and a 500-sample block, indices 1000 to 1499 are filled and bufLen becomes 1500.
                value.CopyTo(buf, bufLen);
                bufLen = bufLen + value.Length;
                // Refresh repaints synchronously, so each block is drawn before the setter
                // returns.
                pictureBox1.Refresh();
            }
        }

        public void reset()
        {
            i = 0;
            // The store has to be zeroed because Paint draws all of it, not only the first bufLen
            // samples.
            Array.Clear(buf, 0, buf.Length);
            bufLen = 0;
            pictureBox1.Refresh();
        }

        /// <summary>
        /// pictureBox1_Paint
        /// Når picturebox'en gemmer sig bag andre elementer, 
        /// så bliver pictureBox1_Paint metoden kaldt.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            PaintBuffer(e, buf, pictureBox1);
        }

        private void PaintBuffer(PaintEventArgs e, short[] buffer, PictureBox pictureBox)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.White);

            if (buffer == null)
                return;

            // There is one point per pixel column. The last sample that lands in a column within
            // range wins, and a column that gets none stays at (0,0).
            Point[] points = new Point[pictureBox.Width];
            int posX = 0;

            for (int i = 0; i < buffer.Length; i++)
            {
                int posY = 0;
                // The long cast keeps i × Width from overflowing int. For example, with Width 895,
                // sample 441000 lands in column 441000 × 895 / 882000 = 447.
                posX = (int)((long)i * pictureBox.Width / buffer.Length);
                // Samples from -32768 to 32767 map onto 0 to Height. For example, with Height 262,
                // a zero sample gives 32768 × 262 / 65536 = 131, so the unfilled part of the store
                // draws as a flat midline.
                if (i < buffer.Length)
                    posY = (buffer[i] + Int16.MaxValue + 1) * pictureBox.Height / ((Int16.MaxValue + 1) * 2);


                // A point that maps to row 0 or to Height is left out.
                if (posX < pictureBox.Width)
                    if (posY < pictureBox.Height && posY > 0)
                    {
                        points[posX] = new Point(posX, posY);
                    }
            }
            g.DrawLines(Pens.Black, points);

            bool red = false;    // Optegn tidsskala som 20 sekunder
            // The lines alternate blue and red at whole multiples of Width / 20. For example, with
            // Width 895 the step is 44, so lines sit at 0, 44, … 836 and the last slice is
            // slightly wider.
            for (int i = 0; i < 20; i++)
            {
                g.DrawLine(red ? Pens.Red : Pens.Blue, pictureBox1.Width / 20 * i, 0, pictureBox1.Width / 20 * i, pictureBox.Height);
                red = !red;
            }


            pictureBox.Update();
        }

        private void FormShowBygBuffer_Load(object sender, EventArgs e)
        {
            i = 0;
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(895, 262);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(895, 262);
            this.panel1.TabIndex = 1;
            // 
            // FormShowBygBuffer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(895, 262);
            this.Controls.Add(this.panel1);
            this.Name = "FormShowBygBuffer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormShowBygBuffer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.FormShowBygBuffer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
