/*
 * Turns single characters and bracketed prosigns into Morse text made of dots and dashes, with a
 * slash for the gap between words. The constructor fills a table keyed by strings once. GetMorse
 * then upper-cases its input and looks it up, so callers pass either one character or a whole key
 * such as "<SK>" per call.
 */
using System;
using System.Collections;

namespace MorseTX
{
    /// <summary>
    /// CW-alfabet
    /// </summary>
    public class CwAlfabet
    {
        /// <summary>
        /// Keys are upper-case strings: single characters, the two-letter "CH" and the bracketed
        /// prosigns. Values are dot-dash strings, and some of them repeat; for example "+" and
        /// "&lt;AR&gt;" both give ".-.-.".
        /// </summary>
        private Hashtable cwBogstaver = new Hashtable();

        /// <summary>
        /// Konstruktør
        /// </summary>
        public CwAlfabet()
        {
            // The table must be full before GetMorse runs, because a key it lacks makes the lookup
            // return null.
            FyldCwBogstaver();
        }

        /// <summary>
        /// Returnerer en pulssekvens der afspiller den specificerede karakter i morse.
        /// Hvis bogstaver er mellemrum, returneres der en pulssekvens for ordseparator.
        /// Linjeskift, backspace og tabulator giver en tom streng.
        /// </summary>
        /// <param name="bogstav">Karakteren der skal oversættes</param>
        /// <returns>Morsetegnet som prikker og streger</returns>
        public string GetMorse(string bogstav)
        {
            // This test checks whether the input is a substring of these four control characters.
            // So an empty string, "\r\n" or any one of the four returns empty text without a table
            // lookup. Null input throws ArgumentNullException here.
            if ("\r\n\b\t".Contains(bogstav))
                return string.Empty;

            // Upper-casing lets "a" find "A", "æ" find "Æ" and "<sk>" find "<SK>". A key the table
            // lacks gives null, and ToString then throws NullReferenceException.
            return cwBogstaver[bogstav.ToUpperInvariant()].ToString();
        }

        /// <summary>
        /// Fylder CW-bogstaverne
        /// </summary>
        private void FyldCwBogstaver()
        {
            // Hashtable.Add throws on a repeated key, so each key added here must be new. Keys
            // must also be upper case, since lookups are upper-cased first.
            cwBogstaver.Add("A", ".-");
            cwBogstaver.Add("B", "-...");
            cwBogstaver.Add("C", "-.-.");
            cwBogstaver.Add("D", "-..");
            cwBogstaver.Add("E", ".");
            cwBogstaver.Add("F", "..-.");
            cwBogstaver.Add("G", "--.");
            cwBogstaver.Add("H", "....");
            cwBogstaver.Add("I", "..");
            cwBogstaver.Add("J", ".---");
            cwBogstaver.Add("K", "-.-");
            cwBogstaver.Add("L", ".-..");
            cwBogstaver.Add("M", "--");
            cwBogstaver.Add("N", "-.");
            cwBogstaver.Add("O", "---");
            cwBogstaver.Add("P", ".--.");
            cwBogstaver.Add("Q", "--.-");
            cwBogstaver.Add("R", ".-.");
            cwBogstaver.Add("S", "...");
            cwBogstaver.Add("T", "-");
            cwBogstaver.Add("U", "..-");
            cwBogstaver.Add("V", "...-");
            cwBogstaver.Add("W", ".--");
            cwBogstaver.Add("X", "-..-");
            cwBogstaver.Add("Y", "-.--");
            cwBogstaver.Add("Z", "--..");
            cwBogstaver.Add("Æ", ".-.-");
            cwBogstaver.Add("Ø", "---.");
            cwBogstaver.Add("Å", ".--.-");
            // "CH" and "<CH>" share one code, so the same sign can be asked for in either form.
            cwBogstaver.Add("CH", "----");
            cwBogstaver.Add("Ü", "..--");
            cwBogstaver.Add("Ñ", "--.--");
            cwBogstaver.Add("É", "..-..");
            cwBogstaver.Add("1", ".----");
            cwBogstaver.Add("2", "..---");
            cwBogstaver.Add("3", "...--");
            cwBogstaver.Add("4", "....-");
            cwBogstaver.Add("5", ".....");
            cwBogstaver.Add("6", "-....");
            cwBogstaver.Add("7", "--...");
            cwBogstaver.Add("8", "---..");
            cwBogstaver.Add("9", "----.");
            cwBogstaver.Add("0", "-----");
            cwBogstaver.Add("-", "-....-");
            cwBogstaver.Add(".", ".-.-.-");
            cwBogstaver.Add(",", "--..--");
            cwBogstaver.Add("=", "-...-");
            cwBogstaver.Add("?", "..--..");
            cwBogstaver.Add("+", ".-.-.");
            cwBogstaver.Add("\"", ".-..-.");
            cwBogstaver.Add("_", "..--.-");
            cwBogstaver.Add("@", ".--.-.");
            cwBogstaver.Add("(", "-.--.");
            cwBogstaver.Add(")", "-.--.-");
            cwBogstaver.Add(":", "---...");
            cwBogstaver.Add("/", "-..-.");
            cwBogstaver.Add("'", ".----.");
            cwBogstaver.Add(";", "-.-.-.");
            cwBogstaver.Add("$", "...-..-");
            cwBogstaver.Add("!", "-.-.--");
            cwBogstaver.Add("<CH>", "----");
            cwBogstaver.Add("<SK>", "...-.-");
            cwBogstaver.Add("<AR>", ".-.-.");
            cwBogstaver.Add("<KN>", "-.--.");
            cwBogstaver.Add("<KA>", "-.-.-");
            cwBogstaver.Add("<BT>", "-...-");
            cwBogstaver.Add("<AS>", ".-...");
            cwBogstaver.Add("<HH>", "........");
            cwBogstaver.Add("<SN>", "...-.");

            // A space becomes "/", the separator callers receive for the gap between words.
            cwBogstaver.Add(" ", "/");
        }
    }
}
