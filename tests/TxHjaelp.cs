using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MorseTX;
using Xunit;

// The forms share one display and one sound stand-in, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MorseTX.Tests
{
    /// <summary>
    /// Drives FormCWTX as a user would, and reads back the WAV the DirectSound stand-in plays into.
    /// </summary>
    static class TxHjaelp
    {
        public static readonly string WavFil = Path.Combine(Path.GetTempPath(), "morsetx-test.wav");

        /// <summary>
        /// Shows the form, so that Load creates its Lydstykke.
        /// </summary>
        public static FormCWTX Aabn()
        {
            Environment.SetEnvironmentVariable("DIRECTSOUND_WAV", WavFil);
            FormCWTX form = new FormCWTX();
            form.Show();
            Application.DoEvents();
            return form;
        }

        public static void Skriv(Form form, string tekst)
        {
            form.Controls.Find("textBoxTekst", true)[0].Text = tekst;
        }

        public static void Tryk(Form form, string knap)
        {
            ((Button)form.Controls.Find(knap, true)[0]).PerformClick();
        }

        public static void Menu(FormCWTX form, string punkt)
        {
            ((ToolStripMenuItem)form.MainMenuStrip.Items["visToolStripMenuItem"]).DropDownItems[punkt].PerformClick();
        }

        public static object Felt(object o, string navn)
        {
            return o.GetType().GetField(navn, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Waits, pumping the form's messages, until the playback thread has ended.
        /// </summary>
        public static void VentTilSlut(FormCWTX form)
        {
            Thread cwTx = (Thread)Felt(Felt(form, "lydstykke"), "cwTx");
            while (cwTx.IsAlive)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Types the text, presses TX, waits for the end and returns the samples played.
        /// </summary>
        public static short[] Send(FormCWTX form, string tekst)
        {
            Skriv(form, tekst);
            Tryk(form, "buttonTx");
            VentTilSlut(form);
            return Samples();
        }

        public static short[] Samples()
        {
            byte[] bytes = File.ReadAllBytes(WavFil);
            short[] samples = new short[(bytes.Length - 44) / 2];
            System.Buffer.BlockCopy(bytes, 44, samples, 0, samples.Length * 2);
            return samples;
        }

        /// <summary>
        /// Turns tones and silences, measured in 1 ms steps, back into Morse at 30 wpm (40 ms a
        /// unit): a tone of 1 unit is '.', of 3 units '-'; a silence of 3 units parts letters, of 7
        /// units words (" / "). Other lengths are written in brackets, in units, or in ms when more
        /// than 5 ms off a whole unit. Silence before the first and after the last tone is left out.
        /// </summary>
        public static string Morse(short[] samples)
        {
            StringBuilder morse = new StringBuilder();
            int ms = samples.Length / 44;
            int start = 0;
            bool tone = false;
            for (int i = 0; i <= ms; i++)
            {
                bool t = i < ms && Enumerable.Range(i * 44, 44).Any(j => Math.Abs((int)samples[j]) > 500);
                if (i < ms && t == tone)
                {
                    continue;
                }
                if (tone || (morse.Length > 0 && t))
                {
                    morse.Append(Element(tone, i - start));
                }
                start = i;
                tone = t;
            }
            return morse.ToString();
        }

        private static string Element(bool tone, int laengde)
        {
            int enheder = (int)Math.Round(laengde / 40.0);
            if (Math.Abs(laengde - enheder * 40) > 5)
            {
                return "(" + laengde + " ms)";
            }
            string kendt = tone ? (enheder == 1 ? "." : enheder == 3 ? "-" : null)
                                : (enheder == 1 ? "" : enheder == 3 ? " " : enheder == 7 ? " / " : null);
            return kendt ?? "(" + enheder + ")";
        }
    }
}
