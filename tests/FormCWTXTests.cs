using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MorseTX.Tests
{
    public class FormCWTXTests
    {
        [Fact]
        public void TxSenderTekstenSomMorseUdenKlik()
        {
            using (FormCWTX form = TxHjaelp.Aabn())
            {
                short[] samples = TxHjaelp.Send(form, "pa ris");

                Assert.Equal(".--. .- / .-. .. ...", TxHjaelp.Morse(samples));
                // An 800 Hz sine at volume 32000 never steps more than 3647 from one sample to the
                // next; a larger step is a click where the sound pieces join.
                Assert.True(Enumerable.Range(1, samples.Length - 1).All(i => Math.Abs(samples[i] - samples[i - 1]) <= 3700));
            }
        }

        [Fact]
        public void TxMensTekstenLyderSenderBeggeTeksterEnGang()
        {
            using (FormCWTX form = TxHjaelp.Aabn())
            {
                TxHjaelp.Skriv(form, "ttttt");
                TxHjaelp.Tryk(form, "buttonTx");
                Vent(700);
                short[] samples = TxHjaelp.Send(form, "eeeee");

                // The first text's closing pauses stand between the two.
                Assert.Equal("- - - - -(24). . . . .", TxHjaelp.Morse(samples));
            }
        }

        [Fact]
        public void StopTierMedDetSammeOgTxSenderSaaForfra()
        {
            using (FormCWTX form = TxHjaelp.Aabn())
            {
                bool sluttet = false;
                ((Lydstykke)TxHjaelp.Felt(form, "lydstykke")).TxEnded += (o, e) => sluttet = true;
                Stopwatch ur = Stopwatch.StartNew();
                TxHjaelp.Skriv(form, "tttttttttt");
                TxHjaelp.Tryk(form, "buttonTx");
                Vent(1150);
                TxHjaelp.Tryk(form, "buttonStop");
                long stopMs = ur.ElapsedMilliseconds;

                Assert.True(sluttet);
                Assert.InRange(TxHjaelp.Samples().Length / 44.1, stopMs - 300, stopMs + 30);
                // TX at once, while the stopped text's thread still waits on its buffer.
                Assert.Equal(".--. .- .-. .. ...", TxHjaelp.Morse(TxHjaelp.Send(form, "paris")));

                // Closing the window while sounding waits for the playback thread.
                TxHjaelp.Skriv(form, "tttttttttt");
                TxHjaelp.Tryk(form, "buttonTx");
                Vent(700);
                Thread cwTx = (Thread)TxHjaelp.Felt(TxHjaelp.Felt(form, "lydstykke"), "cwTx");
                form.Close();
                Assert.False(cwTx.IsAlive);
            }
        }

        [Fact]
        public void MorsetegnViserAlleTegnMedKodeOgLukLukker()
        {
            using (FormCWTX form = TxHjaelp.Aabn())
            {
                string tabel = null;
                // The table is a dialog: it is read and closed from inside its own message loop.
                form.BeginInvoke(new Action(() =>
                {
                    Form formMorsetegn = Application.OpenForms.OfType<FormMorsetegn>().Single();
                    tabel = formMorsetegn.Controls.Find("textBoxMorse", true)[0].Text;
                    TxHjaelp.Tryk(formMorsetegn, "buttonLuk");
                }));
                TxHjaelp.Menu(form, "morsetegnToolStripMenuItem");

                Assert.Empty(Application.OpenForms.OfType<FormMorsetegn>());
                Assert.Equal(66, tabel.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length);
                Assert.Contains("A: .-\r\n", tabel);
                Assert.Contains("Ø: ---.\r\n", tabel);
                Assert.Contains("<AR>: .-.-.\r\n", tabel);
            }
        }

        [Fact]
        public void VisningerneFaarBlokkeneDerSendes()
        {
            using (FormCWTX form = TxHjaelp.Aabn())
            {
                TxHjaelp.Menu(form, "lydstykkerToolStripMenuItem");
                TxHjaelp.Menu(form, "sendtLydToolStripMenuItem");
                FormShowBuffers formShowBuffers = Application.OpenForms.OfType<FormShowBuffers>().Single();
                FormShowBygBuffer formShowBygBuffer = Application.OpenForms.OfType<FormShowBygBuffer>().Single();
                // Wider than 2435 pixels, a sample's index times the width passes int.MaxValue.
                formShowBygBuffer.WindowState = FormWindowState.Normal;
                formShowBygBuffer.Width = 2600;

                foreach (string tekst in new[] { "e", "t" })
                {
                    short[] spillet = TxHjaelp.Send(form, tekst);
                    short[] vist = (short[])TxHjaelp.Felt(formShowBygBuffer, "buf");
                    int vistLen = (int)TxHjaelp.Felt(formShowBygBuffer, "bufLen");
                    short[] sidste = (short[])TxHjaelp.Felt(formShowBuffers, "bygBuffer");

                    // The view starts from zero with each transmission and holds all that was
                    // written: what was played, then the second that was written ahead of the
                    // play cursor when the end came, ending with the last block.
                    Assert.Equal(spillet, vist.Take(spillet.Length));
                    Assert.InRange(vistLen - spillet.Length, 44100 - 441, 44100);
                    Assert.Equal(sidste, vist.Skip(vistLen - sidste.Length).Take(sidste.Length));
                    // Its six boxes, and the one below the block being played that each repaint renews.
                    Assert.Equal(7, formShowBuffers.Controls.Count);
                }
            }
        }

        private static void Vent(int ms)
        {
            Stopwatch ur = Stopwatch.StartNew();
            while (ur.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }
    }
}
