/*
 * Drives the Entradas screen through the Tela helpers on the host and checks both the rows listed
 * and what the database holds afterwards. One test saves a fixed entry; the other edits rows one
 * at a time, one of them part of a fixed series.
 */
using System.Linq;
using FinancasSimples.Pages;
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    public class EntradasTests
    {
        [Fact]
        public void FixedEntryWrites240RowsFromTheMonthShown()
        {
            Tela.Iniciar();
            Tela.Abrir(() => new Entradas(11, 2024));

            Tela.Digitar("entry_nome", "Aluguel");
            Tela.Digitar("entry_valor", "80000");
            Host.Run(() => Tela.Achar<Switch>("Fixo").IsToggled = true);
            Tela.Tocar("Btn_salvar");

            var datas = App.Database.ConsultaEntradas().Result.OrderBy(x => x.Id).Select(x => x.Data).ToList();
            // 240 rows cover 20 years of months. After 12 the month wraps to 1 and the year goes
            // up, so a series that starts at 11/2024 ends at 10/2044.
            Assert.Equal(240, datas.Count);
            Assert.Equal(new[] { "11/2024", "12/2024", "1/2025" }, datas.Take(3));
            Assert.Equal("10/2044", datas.Last());
            // Only the row of the month shown is listed, though 240 were written.
            Assert.Equal(new[] { "Aluguel" }, Tela.Linhas());
        }

        [Fact]
        public void EditChangesOnlyTheTappedRow()
        {
            Tela.Iniciar();
            App.Database.AddEntrada("Salário", 1000, false, 0, "Salário", "11/2024").Wait();
            App.Database.AddEntrada("Aluguel", 800, true, 0, "Outros", "11/2024").Wait();
            // The same series in the next month, which the edit must leave alone.
            App.Database.AddEntrada("Aluguel", 800, true, 0, "Outros", "12/2024").Wait();
            Tela.Abrir(() => new Entradas(11, 2024));

            Tela.TocarLinha("Salário");
            Assert.Equal("R$ 1.000,00", Tela.Achar<Entry>("entry_valor").Text);
            Tela.Digitar("entry_nome", "Salário Novo");
            // Text that is already masked is reduced to its digits, 120050, so R$ 1.200,50 is
            // saved as 1200.50.
            Tela.Digitar("entry_valor", "R$ 1.200,50");
            Host.Run(() => Tela.Achar<Picker>("liname").SelectedItem = "Renda Extra");
            Tela.Tocar("Btn_salvar");

            Tela.TocarLinha("Aluguel");
            // For a row of a fixed series the Fixo switch is disabled, so an edit cannot change
            // whether the row repeats.
            Assert.False(Tela.Achar<Switch>("Fixo").IsEnabled);
            Tela.Digitar("entry_nome", "Aluguel Novo");
            Tela.Digitar("entry_valor", "R$ 900,00");
            Tela.Tocar("Btn_salvar");

            // Listed by name, not in the order the rows were saved.
            Assert.Equal(new[] { "Aluguel Novo", "Salário Novo" }, Tela.Linhas());
            var salvos = App.Database.ConsultaEntradas().Result.OrderBy(x => x.Id).Select(x => (x.Nome, x.Valor, x.Unica, x.Natureza, x.Data));
            // Only the tapped 11/2024 Aluguel row changed; the 12/2024 row of the same series
            // keeps its name and value.
            Assert.Equal(new[]
            {
                ("Salário Novo", 1200.50m, false, "Renda Extra", "11/2024"),
                ("Aluguel Novo", 900m, true, "Outros", "11/2024"),
                ("Aluguel", 800m, true, "Outros", "12/2024"),
            }, salvos);
        }
    }
}
