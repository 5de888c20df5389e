/*
 * After start, the first screen is MainPage on today's month and year, with zero on all three
 * totals.
 */
using System;
using FormsHost;
using Xunit;

namespace FinancasSimples.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheCurrentMonthWithZeroTotals()
        {
            Tela.Iniciar();

            Assert.IsType<MainPage>(Host.VisiblePage);
            // Months count from 1 while Meses indexes from 0, hence the minus one.
            Assert.Equal(Tela.Meses[DateTime.Now.Month - 1], Tela.Texto("lbl_Mes"));
            Assert.Equal(DateTime.Now.Year.ToString(), Tela.Texto("lbl_Ano"));
            Assert.Equal("R$ 0,00", Tela.Texto("lbl_ganhos"));
            Assert.Equal("R$ 0,00", Tela.Texto("lbl_gastos"));
            Assert.Equal("R$ 0,00", Tela.Texto("lbl_saldo"));
        }
    }
}
