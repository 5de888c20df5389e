using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace FinancasSimples
{
    /// <summary>
    /// Currency mask: as the user types, keeps the digits and shows them as money with the "R$ "
    /// prefix and two decimals in the current culture, so "123456" shows "R$ 1.234,56" under pt-BR.
    /// Empty text stays empty.
    /// </summary>
    public class MascaraMoeda : Behavior<Entry>
    {
        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += Entry_TextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= Entry_TextChanged;
            base.OnDetachingFrom(entry);
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            string digitos = new string((e.NewTextValue ?? string.Empty).Where(char.IsDigit).ToArray());
            if (digitos == "")
            {
                ((Entry)sender).Text = string.Empty;
                return;
            }
            decimal valor = decimal.Parse(digitos) / 100;
            ((Entry)sender).Text = "R$ " + valor.ToString("N2", CultureInfo.CurrentCulture);
        }
    }
}
