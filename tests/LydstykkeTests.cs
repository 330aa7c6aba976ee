using Xunit;

namespace MorseTX.Tests
{
    public class LydstykkeTests
    {
        // 21 pauses let the last sign sound out before the end marker.
        private const string Slut = "                     ;";

        [Fact]
        public void TekstTilMorseGiverElementerMellemrumOgSluttegn()
        {
            // A dot is "4 ", a dash "123 " (start, middle, end), each with its one-unit gap; a
            // letter adds two pauses, a space four.
            Assert.Equal("4   " + "    " + "123   " + Slut, new Lydstykke().TekstTilMorse("E T").ToString());
            Assert.Equal(Slut, new Lydstykke().TekstTilMorse("").ToString());
        }

        [Fact]
        public void TekstTilMorseLaeserProsignSomEtTegn()
        {
            Assert.Equal("4 123 4 123 4   " + Slut, new Lydstykke().TekstTilMorse("<AR>").ToString());
        }
    }
}
