/*
 * Fills November and December 2024 with entradas and saídas, then checks the report's title, rows
 * and total as the kind, the type filter and the month change.
 */
using FinancasSimples.Pages;
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    public class RelatorioTests
    {
        [Fact]
        public void ListsTheMonthByTypeOfEntradaOrSaidaAndArrowsKeepTheType()
        {
            Tela.Iniciar();
            App.Database.AddEntrada("Salário", 1000, false, 0, "Salário", "11/2024").Wait();
            App.Database.AddEntrada("Freela", 200, false, 0, "Renda Extra", "11/2024").Wait();
            App.Database.AddSaida("Luz", 90, false, 0, "Contas", "11/2024", false).Wait();
            App.Database.AddSaida("Pizza", 50, false, 0, "Alimentação", "11/2024", false).Wait();
            App.Database.AddSaida("Água", 60, false, 0, "Contas", "12/2024", false).Wait();
            App.Database.AddSaida("Lanche", 20, false, 0, "Alimentação", "12/2024", false).Wait();
            Tela.Abrir(() => new RelatorioCategoria(11, 2024));

            Assert.Equal("Relatório por Tipo de Entrada", Tela.Texto("lbl_titulo"));
            // When it first opens, the report lists every entrada of the month.
            Assert.Equal(new[] { "Freela", "Salário" }, Tela.Linhas("Lista"));
            // 1000 plus 200.
            Assert.Equal("R$ 1.200,00", Tela.Texto("lbl_saldo"));

            Host.Run(() => Tela.Achar<Picker>("liname").SelectedItem = "Renda Extra");
            Assert.Equal(new[] { "Freela" }, Tela.Linhas("Lista"));
            Assert.Equal("R$ 200,00", Tela.Texto("lbl_saldo"));

            Host.Run(() => Tela.Achar<RadioButton>("ChkSaida").IsChecked = true);
            Assert.Equal("Relatório por Tipo de Saída", Tela.Texto("lbl_titulo"));
            Assert.Equal(new[] { "Contas", "Imprevistos", "Alimentação", "Educação", "Gastos", "Outros", "Todos" }, Tela.Achar<Picker>("liname").Items);
            Assert.Equal(new[] { "Luz", "Pizza" }, Tela.Linhas("Lista"));

            Host.Run(() => Tela.Achar<Picker>("liname").SelectedItem = "Contas");
            // Next keeps the Contas filter, so only Água of December's two saídas is listed.
            Tela.Tocar("Btn_Next");
            Assert.Equal(("Dezembro", "2024"), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano")));
            Assert.Equal(new[] { "Água" }, Tela.Linhas("Lista"));
            Assert.Equal("R$ 60,00", Tela.Texto("lbl_saldo"));

            Tela.Tocar("Btn_Before");
            // Going back to November with Contas still picked lists only Luz.
            Assert.Equal(new[] { "Luz" }, Tela.Linhas("Lista"));
        }
    }
}
