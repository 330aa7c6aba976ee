using System;
using System.Linq;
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
    }
}
