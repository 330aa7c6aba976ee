/*
 * Checks CwAlfabet.GetMorse against sample keys: letters in either case, Danish letters, the
 * two-letter CH, prosigns and their single-sign twin, and what space, line break and empty text
 * give.
 */
using System;
using Xunit;

namespace MorseTX.Tests
{
    public class CwAlfabetTests
    {
        [Fact]
        public void GetMorseKenderBogstaverTegnOgMellemrum()
        {
            CwAlfabet alfabet = new CwAlfabet();

            Assert.Equal(".-", alfabet.GetMorse("a"));
            Assert.Equal(".-.-", alfabet.GetMorse("æ"));
            Assert.Equal("----", alfabet.GetMorse("CH"));
            Assert.Equal(".-.-.", alfabet.GetMorse("<AR>"));
            Assert.Equal(".-.-.", alfabet.GetMorse("+"));
            // A space maps to the word mark "/".
            Assert.Equal("/", alfabet.GetMorse(" "));
            Assert.Equal("", alfabet.GetMorse("\r\n"));
            Assert.Equal("", alfabet.GetMorse(""));
        }

        [Fact]
        public void GetMorseKasterVedUkendtTegn()
        {
            // An unknown sign is expected to throw, unlike the empty results above.
            Assert.Throws<NullReferenceException>(() => new CwAlfabet().GetMorse("%"));
        }
    }
}
