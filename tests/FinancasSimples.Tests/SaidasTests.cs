/*
 * Checks what the Saídas form writes for a parcelado purchase, for a conta fixa and for edits,
 * comparing every saved field in insert order with what the screen lists.
 */
using System.Linq;
using FinancasSimples.Pages;
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    public class SaidasTests
    {
        /// <summary>
        /// One line per saved row in insert order, joined by " | ", so a whole series can be
        /// compared as one string.
        /// </summary>
        static string Salvas() => string.Join(" | ", App.Database.ConsultaSaidas().Result.OrderBy(x => x.Id)
            .Select(x => $"{x.Nome} {x.Valor} {x.Parcelado} {x.QtdeMeses} {x.Natureza} {x.Data} {x.ContaFixa}"));

        /// <summary>
        /// Opens Saídas on 11/2024 and fills in the name and the value without saving.
        /// </summary>
        static void Nova(string nome, string valor)
        {
            Tela.Abrir(() => new SaidasPage(11, 2024));
            Tela.Digitar("entry_nome", nome);
            Tela.Digitar("entry_valor", valor);
        }

        [Fact]
        public void ParceladoWritesOneNumberedRowAMonth()
        {
            Tela.Iniciar();
            Nova("TV", "30000");
            // On this page Fixo is the parcelado switch: turning it on saves the rows with
            // Parcelado set to True.
            Host.Run(() => Tela.Achar<Switch>("Fixo").IsToggled = true);
            Tela.Digitar("entry_parcelas", "3");
            Tela.Tocar("Btn_salvar");

            // 30000 masks to 300. Three parcelas give three rows, each with the whole 300, named
            // 1/3 to 3/3 and dated from 11/2024 to 1/2025, wrapping the year.
            Assert.Equal("TV 1/3 300 True 3 Outros 11/2024 False | TV 2/3 300 True 3 Outros 12/2024 False | TV 3/3 300 True 3 Outros 1/2025 False", Salvas());
            // Only the parcela of the month shown is listed.
            Assert.Equal(new[] { "TV 1/3" }, Tela.Linhas());
        }

        [Fact]
        public void ParceladoWithNoParcelasShowsItsErrorAndSavesNothing()
        {
            Tela.Iniciar();
            Nova("TV", "30000");
            Host.Run(() => Tela.Achar<Switch>("Fixo").IsToggled = true);
            Tela.Tocar("Btn_salvar");

            // With parcelado on, a missing count gives its own error, and no row is written.
            Assert.Equal("Preencha a quantidade de parcelas para continuar", Host.Alerts[^1].Message);
            Assert.Equal("", Salvas());
        }

        [Fact]
        public void ContaFixaWrites240RowsAndTurnsParceladoOff()
        {
            Tela.Iniciar();
            Nova("Internet", "10000");
            Host.Run(() => Tela.Achar<Switch>("Fixo").IsToggled = true);
            Tela.Digitar("entry_parcelas", "3");
            // Turning ContaFixa on switches Fixo off, so the 3 parcelas typed above are not used
            // and 240 monthly rows are written instead.
            Host.Run(() => Tela.Achar<Switch>("ContaFixa").IsToggled = true);
            Assert.False(Tela.Achar<Switch>("Fixo").IsToggled);
            Tela.Tocar("Btn_salvar");

            var saidas = App.Database.ConsultaSaidas().Result.OrderBy(x => x.Id).ToList();
            Assert.Equal(240, saidas.Count);
            // Every row of the conta fixa is not parcelado and has the same name and value.
            Assert.All(saidas, x => Assert.Equal(("Internet", 100m, false, true), (x.Nome, x.Valor, x.Parcelado, x.ContaFixa)));
            Assert.Equal(new[] { "11/2024", "12/2024", "1/2025" }, saidas.Take(3).Select(x => x.Data));
            Assert.Equal("10/2044", saidas.Last().Data);
        }

        [Fact]
        public void EditOfASeriesRowChangesItsNameValueAndTypeAndASingleRowWhole()
        {
            Tela.Iniciar();
            App.Database.AddSaida("TV 1/2", 300, true, 2, "Outros", "11/2024", false).Wait();
            App.Database.AddSaida("TV 2/2", 300, true, 2, "Outros", "12/2024", false).Wait();
            App.Database.AddSaida("Luz", 90, false, 0, "Outros", "11/2024", false).Wait();
            Tela.Abrir(() => new SaidasPage(11, 2024));

            Tela.TocarLinha("TV 1/2");
            // Tapping a parcela shows the series' count of parcelas.
            Assert.Equal("2", Tela.Achar<Entry>("entry_parcelas").Text);
            Tela.Digitar("entry_nome", "TV Sala 1/2");
            Tela.Digitar("entry_valor", "R$ 350,00");
            Host.Run(() => Tela.Achar<Picker>("liname").SelectedItem = "Gastos");
            Tela.Tocar("Btn_salvar");

            Tela.TocarLinha("Luz");
            Tela.Digitar("entry_nome", "Luz e Gás");
            Tela.Digitar("entry_valor", "R$ 120,00");
            Host.Run(() => Tela.Achar<Picker>("liname").SelectedItem = "Contas");
            Tela.Tocar("Btn_salvar");

            // Only the tapped parcela changes; TV 2/2 in December stays as it was, and the single
            // Luz row takes all its new fields.
            Assert.Equal("TV Sala 1/2 350 True 2 Gastos 11/2024 False | TV 2/2 300 True 2 Outros 12/2024 False | Luz e Gás 120 False 0 Contas 11/2024 False", Salvas());
            Assert.Equal(new[] { "Luz e Gás", "TV Sala 1/2" }, Tela.Linhas());
        }
    }
}
