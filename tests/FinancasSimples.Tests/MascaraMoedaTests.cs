/*
 * Feeds a bare Entry that has the mask attached one character at a time, then a shortened text,
 * then the prefix alone.
 */
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    public class MascaraMoedaTests
    {
        [Fact]
        public void TypedDigitsShowAsMoneyAndClearedTextStaysEmpty()
        {
            Tela.Iniciar();
            var entry = new Entry();
            entry.Behaviors.Add(new MascaraMoeda());

            Host.Run(() =>
            {
                foreach (char c in "0123456")
                    entry.Text += c;
            });
            Assert.Equal("R$ 1.234,56", entry.Text);

            // Deleting the last character leaves the digits 12345, shown as R$ 123,45.
            Host.Run(() => entry.Text = "R$ 1.234,5");
            Assert.Equal("R$ 123,45", entry.Text);

            Host.Run(() => entry.Text = "R$ ");
            Assert.Equal("", entry.Text);
        }
    }
}
