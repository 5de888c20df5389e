/*
 * Runs each test once for Entradas and once for Saídas, since both screens share the same names
 * for their controls. Rows are added directly through App.Database or typed into the form, and the
 * results are read back from the screen and from the database.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FinancasSimples.Pages;
using FormsHost;
using Xamarin.Forms;
using Xunit;

namespace FinancasSimples.Tests
{
    /// <summary>The jobs that the Entradas and the Saídas screens share.</summary>
    public class LancamentosTests
    {
        /// <summary>
        /// Both pages take the month and the year as numbers.
        /// </summary>
        static Page Pagina(string tela, int mes, int ano) => tela == "Entradas" ? new Entradas(mes, ano) : (Page)new SaidasPage(mes, ano);

        /// <summary>
        /// Adds a row of value 100 and type Outros straight to the database, bypassing the form.
        /// </summary>
        static void Lancar(string tela, string nome, string data)
        {
            if (tela == "Entradas")
                App.Database.AddEntrada(nome, 100, false, 0, "Outros", data).Wait();
            else
                App.Database.AddSaida(nome, 100, false, 0, "Outros", data, false).Wait();
        }

        /// <summary>
        /// Each saved row as "name value type month", with the value printed in the current
        /// culture.
        /// </summary>
        static List<string> Salvos(string tela) => tela == "Entradas"
            ? App.Database.ConsultaEntradas().Result.Select(x => x.Nome + " " + x.Valor + " " + x.Natureza + " " + x.Data).ToList()
            : App.Database.ConsultaSaidas().Result.Select(x => x.Nome + " " + x.Valor + " " + x.Natureza + " " + x.Data).ToList();

        [Theory]
        [InlineData("Entradas", "Btn_entrada", "Entrada salva com sucesso")]
        [InlineData("Saídas", "Btn_saidas", "Saída salva com sucesso")]
        public void AddListsTheRowForTheMonthAndUpdatesTheTotal(string tela, string novo, string salvo)
        {
            Tela.Iniciar();
            Tela.Abrir(() => Pagina(tela, 11, 2024));

            Tela.Tocar(novo);
            // The add button shows the form, and a successful save hides it again.
            Assert.True(Tela.Achar<StackLayout>("stackNew").IsVisible);
            Tela.Digitar("entry_nome", "Venda");
            // The digits 5000 are masked to R$ 50,00.
            Tela.Digitar("entry_valor", "5000");
            Tela.Tocar("Btn_salvar");
            // [^1] is the last alert shown.
            Assert.Equal(salvo, Host.Alerts[^1].Message);
            Assert.False(Tela.Achar<StackLayout>("stackNew").IsVisible);

            Tela.Tocar(novo);
            Tela.Digitar("entry_nome", "Casa");
            Tela.Digitar("entry_valor", "123456");
            // Picks the first type in the list; its text is read back below to build the expected
            // row.
            Host.Run(() => Tela.Achar<Picker>("liname").SelectedIndex = 0);
            Tela.Tocar("Btn_salvar");

            Assert.Equal(new[] { "Casa", "Venda" }, Tela.Linhas());
            // 50 plus 1234.56 gives 1284.56, the month's total.
            Assert.Equal("R$ 1.284,56", Tela.Texto("lbl_saldo"));
            string tipo = (string)Tela.Achar<Picker>("liname").Items[0];
            // With no type picked, Venda is saved as Outros. The decimal values print under pt-BR
            // as 1234,56 and 50.
            Assert.Equal(new[] { "Casa 1234,56 " + tipo + " 11/2024", "Venda 50 Outros 11/2024" }, Salvos(tela).OrderBy(x => x));
        }

        [Theory]
        [InlineData("Entradas", "Preencha o nome da Entrada para continuar", "Preencha o valor da Entrada para continuar")]
        [InlineData("Saídas", "Preencha o nome da Saída para continuar", "Preencha o valor da Saída para continuar")]
        public void EmptyNameOrValueShowsItsErrorAndSavesNothing(string tela, string semNome, string semValor)
        {
            Tela.Iniciar();
            Tela.Abrir(() => Pagina(tela, 11, 2024));

            Tela.Digitar("entry_valor", "100");
            Tela.Tocar("Btn_salvar");
            // The name is checked first, so a value with no name gives the name error.
            Assert.Equal(semNome, Host.Alerts[^1].Message);

            Tela.Digitar("entry_nome", "Venda");
            // Clearing the value after the name is filled in gives the value error.
            Tela.Digitar("entry_valor", "");
            Tela.Tocar("Btn_salvar");
            Assert.Equal(semValor, Host.Alerts[^1].Message);

            Assert.Empty(Salvos(tela));
        }

        [Theory]
        [InlineData("Entradas")]
        [InlineData("Saídas")]
        public void DeleteRemovesTheTappedRowOnlyOnSim(string tela)
        {
            Tela.Iniciar();
            Lancar(tela, "Luz", "11/2024");
            Lancar(tela, "Água", "11/2024");
            Tela.Abrir(() => Pagina(tela, 11, 2024));

            Tela.TocarLinha("Luz");
            Assert.True(Tela.Achar<Button>("Btn_Excluir").IsVisible);
            // The alert is answered with cancel, so nothing is deleted.
            Host.AcceptAlerts = false;
            Tela.Tocar("Btn_Excluir");
            Assert.Equal("Excluir", Host.Alerts[^1].Title);
            // Cancel keeps both rows.
            Assert.Equal(2, Salvos(tela).Count);

            Host.AcceptAlerts = true;
            Tela.Tocar("Btn_Excluir");
            Assert.Equal(new[] { "Água" }, Tela.Linhas());
            Assert.Equal(new[] { "Água 100 Outros 11/2024" }, Salvos(tela));
        }

        [Theory]
        [InlineData("Entradas", "Btn_entrada")]
        [InlineData("Saídas", "Btn_saidas")]
        public void EditAfterSearchKeepsTheRowsMonthAndValueAndTheMaskStays(string tela, string novo)
        {
            Tela.Iniciar();
            // From here on the current culture is en-US, so the mask and the printed values use
            // its separators; the assertions check that the saved value still reads 100.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Lancar(tela, "Salário", "1/2020");
            Tela.Abrir(() => Pagina(tela, 11, 2024));

            // The search looks through rows of every month, which is how the 1/2020 row can be
            // tapped while 11/2024 is shown.
            Host.Run(() => Tela.Achar<SearchBar>("SBEntradas").Text = "sal");
            Tela.TocarLinha("Salário");
            Tela.Digitar("entry_nome", "Salário Antigo");
            Tela.Tocar("Btn_salvar");

            Tela.Tocar(novo);
            Tela.Digitar("entry_nome", "Venda");
            Tela.Digitar("entry_valor", "5000");
            Tela.Tocar("Btn_salvar");

            // The edited row keeps its month 1/2020 and its value 100. The new row takes the month
            // shown, 11/2024, and 5000 masks to 50.
            Assert.Equal(new[] { "Salário Antigo 100 Outros 1/2020", "Venda 50 Outros 11/2024" }, Salvos(tela).OrderBy(x => x));
        }

        [Theory]
        [InlineData("Entradas")]
        [InlineData("Saídas")]
        public void SearchFiltersEveryMonthByNameIgnoringCase(string tela)
        {
            Tela.Iniciar();
            Lancar(tela, "Salário", "1/2020");
            Lancar(tela, "Bônus", "11/2024");
            Lancar(tela, "salário extra", "5/2030");
            Tela.Abrir(() => Pagina(tela, 11, 2024));

            // An upper-case query matches Salário in 2020 and salário extra in 2030, but not
            // Bônus.
            Host.Run(() => Tela.Achar<SearchBar>("SBEntradas").Text = "SALÁRIO");

            Assert.Equal(new[] { "Salário", "salário extra" }, Tela.Linhas());
        }

        [Theory]
        [InlineData("Entradas")]
        [InlineData("Saídas")]
        public void ArrowsWrapTheYear(string tela)
        {
            Tela.Iniciar();
            Lancar(tela, "Dezembro", "12/2024");
            Lancar(tela, "Janeiro", "1/2025");
            Tela.Abrir(() => Pagina(tela, 1, 2025));

            // Going back from January 2025 gives December 2024 and lists only that month's row.
            Tela.Tocar("Btn_Before");
            Assert.Equal(("Dezembro", "2024"), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano")));
            Assert.Equal(new[] { "Dezembro" }, Tela.Linhas());

            Tela.Tocar("Btn_Next");
            Assert.Equal(("Janeiro", "2025"), (Tela.Texto("lbl_Mes"), Tela.Texto("lbl_Ano")));
            Assert.Equal(new[] { "Janeiro" }, Tela.Linhas());
        }
    }
}
