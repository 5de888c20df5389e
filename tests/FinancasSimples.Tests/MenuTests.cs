/*
 * Taps the side menu's buttons and checks the page shown in Detail, its month, and that the menu
 * closes. The erase test also checks that saving still works after the data is gone.
 */
using System;
using FinancasSimples.Pages;
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// MainPage is the side menu, and its Detail holds the page shown.
        /// </summary>
        static Menu Menu => (Menu)Host.App.MainPage;

        static void TocarNoMenu(string botao)
        {
            // Opens the menu first, so the test can see the tap close it.
            Host.Run(() => Menu.IsPresented = true);
            // SendClicked raises Clicked as a tap would.
            Host.Run(() => Menu.FindByName<Button>(botao).SendClicked());
        }

        [Fact]
        public void ButtonsShowTheirPageForTheCurrentMonthAndCloseTheMenu()
        {
            Tela.Iniciar();
            string mes = Tela.Meses[DateTime.Now.Month - 1];

            TocarNoMenu("Btn_entrada");
            Assert.IsType<Entradas>(Host.VisiblePage);
            Assert.False(Menu.IsPresented);
            // Pages opened from the menu show the current month and year.
            Assert.Equal(mes, Tela.Texto("lbl_Mes"));
            Assert.Equal(DateTime.Now.Year.ToString(), Tela.Texto("lbl_Ano"));

            TocarNoMenu("Btn_saida");
            Assert.IsType<SaidasPage>(Host.VisiblePage);
            Assert.False(Menu.IsPresented);
            Assert.Equal(mes, Tela.Texto("lbl_Mes"));
            // Opening Saídas tints the navigation bar of the Detail page red.
            Assert.Equal(Color.FromHex("#FF5850"), ((NavigationPage)Menu.Detail).BarBackgroundColor);

            TocarNoMenu("Btn_Home");
            Assert.IsType<MainPage>(Host.VisiblePage);
            Assert.False(Menu.IsPresented);
            Assert.Equal(mes, Tela.Texto("lbl_Mes"));
        }

        [Fact]
        public void EraseOnSimDropsTheDataAndTheAppKeepsWorking()
        {
            Tela.Iniciar();
            App.Database.AddEntrada("Salário", 1500, false, 0, "Salário", DateTime.Now.Month + "/" + DateTime.Now.Year).Wait();

            Host.AcceptAlerts = false;
            // On the menu, Btn_relatorios asks whether to erase the data, with an Excluir alert.
            TocarNoMenu("Btn_relatorios");
            Assert.Equal("Excluir", Host.Alerts[^1].Title);
            Assert.Single(App.Database.ConsultaEntradas().Result);

            Host.AcceptAlerts = true;
            TocarNoMenu("Btn_relatorios");
            Assert.Empty(App.Database.ConsultaEntradas().Result);

            TocarNoMenu("Btn_Home");
            // The summary reads zero once the data is erased.
            Assert.Equal("R$ 0,00", Tela.Texto("lbl_ganhos"));

            TocarNoMenu("Btn_entrada");
            Tela.Tocar("Btn_entrada");
            Host.Run(() =>
            {
                // On this page entry_nome is an Editor, not an Entry.
                Tela.Achar<Editor>("entry_nome").Text = "Bônus";
                Tela.Achar<Entry>("entry_valor").Text = "5000";
            });
            Tela.Tocar("Btn_salvar");
            Assert.Equal("Entrada salva com sucesso", Host.Alerts[^1].Message);
            // After the erase, a new save works and the month's total is 50.
            Assert.Equal("R$ 50,00", Tela.Texto("lbl_saldo"));
        }
    }
}
