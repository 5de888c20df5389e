/*
 * Checks MainPage: its totals are reloaded when it comes back into view, its arrows step through
 * months and wrap the year, and its buttons open the other screens on the month it shows.
 */
using System;
using FinancasSimples.Pages;
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    public class HomeTests
    {
        /// <summary>
        /// Month and year with no leading zero, the form in which rows are dated, e.g. 3/2025.
        /// </summary>
        static string Agora => DateTime.Now.Month + "/" + DateTime.Now.Year;

        [Fact]
        public void SummaryIsShownAgainAfterAddingOnAnotherScreen()
        {
            Tela.Iniciar();
            App.Database.AddSaida("Aluguel", 2000, false, 0, "Contas", Agora, false).Wait();

            // The first tap opens Entradas; the second, on that screen, opens its form for a new
            // row.
            Tela.Tocar("Btn_entrada");
            Tela.Tocar("Btn_entrada");
            Tela.Digitar("entry_nome", "Salário");
            Tela.Digitar("entry_valor", "150000");
            Tela.Tocar("Btn_salvar");
            // Returning to MainPage must reload the totals, which the asserts below check.
            Tela.Voltar();

            Assert.IsType<MainPage>(Host.VisiblePage);
            Assert.Equal("R$ 1.500,00", Tela.Texto("lbl_ganhos"));
            Assert.Equal("R$ 2.000,00", Tela.Texto("lbl_gastos"));
            // 1500 in minus 2000 out gives -500, shown with the minus sign before R$.
            Assert.Equal("-R$ 500,00", Tela.Texto("lbl_saldo"));
        }

        [Fact]
        public void ArrowsWrapTheYearAndShowThatMonthsTotals()
        {
            Tela.Iniciar();
            int ano = DateTime.Now.Year;
            // An entry for next January, so stepping past December must land on January of the
            // next year.
            App.Database.AddEntrada("Bônus", 300, false, 0, "Outros", "1/" + (ano + 1)).Wait();

            // Steps from the current month to December, however many taps that takes.
            while (Tela.Texto("lbl_Mes") != "Dezembro")
                Tela.Tocar("Btn_Next");
            Tela.Tocar("Btn_Next");
            Assert.Equal(("Janeiro", (ano + 1).ToString(), "R$ 300,00"), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano"), Tela.Texto("lbl_ganhos")));

            Tela.Tocar("Btn_Before");
            // December of this year has no entries, so it shows 0.
            Assert.Equal(("Dezembro", ano.ToString(), "R$ 0,00"), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano"), Tela.Texto("lbl_ganhos")));

            while (Tela.Texto("lbl_Mes") != "Janeiro")
                Tela.Tocar("Btn_Before");
            Tela.Tocar("Btn_Before");
            Assert.Equal(("Dezembro", (ano - 1).ToString()), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano")));
        }

        [Theory]
        [InlineData("Btn_entrada", typeof(Entradas))]
        [InlineData("Btn_saida", typeof(SaidasPage))]
        [InlineData("Btn_relatorios", typeof(RelatorioCategoria))]
        public void ButtonsOpenTheirPageForTheMonthShown(string botao, Type pagina)
        {
            Tela.Iniciar();
            Tela.Tocar("Btn_Next");
            // The month after today's, so each page must take the month shown on MainPage, not the
            // current date.
            string mes = Tela.Texto("lbl_Mes"), ano = Tela.Texto("lbl_Ano");

            Tela.Tocar(botao);

            Assert.IsType(pagina, Host.VisiblePage);
            Assert.Equal((mes, ano), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano")));
        }
    }
}
