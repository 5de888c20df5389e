/*
 * Shows a monthly summary of income, expenses and balance. The month is held only as the
 * Portuguese month name in lbl_Mes, and the year is held in both the ano field and lbl_Ano.
 * AtualizaTela queries the database for entries and exits of a given month and year, sums their
 * Valor fields and writes the month name, the year and three currency totals into the labels. The
 * previous and next buttons derive the neighbouring month from the label text, roll ano across
 * year ends and call AtualizaTela. The three page buttons turn the label back into a number
 * through MesTela, show an interstitial ad and push a page for that month and year.
 */
using System;
using System.Linq;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using FinancasSimples.Pages;
using FinancasSimples.DB.Model;

namespace FinancasSimples
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// ano is the displayed year that the arrow buttons step from; mesTela is the month number
        /// that MesTela last parsed from lbl_Mes, read by the page buttons right after that call.
        /// </summary>
        int ano, mesTela;
        public MainPage()
        {
            InitializeComponent();
            // The interstitial is loaded here so that ShowInterstitial in the button handlers has
            // an ad ready to display.
            MarcTron.Plugin.CrossMTAdmob.Current.LoadInterstitial("ca-app-pub-0000000000000000/0000000000");


            // AtualizaTela is async void, so the constructor carries on before the queries finish
            // and the labels fill in once they complete.
            AtualizaTela(DateTime.Now.Month, DateTime.Now.Year);
            // ano must match the year just requested so that the first arrow click steps from it.
            ano = DateTime.Now.Year;

            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs every time the page appears, including on return from a pushed page, so a month
            // chosen with the arrows is replaced by the current month and year.
            AtualizaTela(DateTime.Now.Month, DateTime.Now.Year);
            ano = DateTime.Now.Year;
        }

        /// <summary>
        /// Turns the month name in lbl_Mes back into 1 to 12 and stores it in mesTela; text
        /// matching no case leaves mesTela at 0, so the label must hold one of these exact names.
        /// </summary>
        private void MesTela()
        {
            int aux = 0;

            switch (lbl_Mes.Text)
            {
                case "Janeiro":
                    aux = 1;
                    break;
                case "Fevereiro":
                    aux = 2;
                    break;
                case "Março":
                    aux = 3;
                    break;
                case "Abril":
                    aux = 4;
                    break;
                case "Maio":
                    aux = 5;
                    break;
                case "Junho":
                    aux = 6;
                    break;
                case "Julho":
                    aux = 7;
                    break;
                case "Agosto":
                    aux = 8;
                    break;
                case "Setembro":
                    aux = 9;
                    break;
                case "Outubro":
                    aux = 10;
                    break;
                case "Novembro":
                    aux = 11;
                    break;
                case "Dezembro":
                    aux = 12;
                    break;

            }

            mesTela = aux;
        }

        //Atualiza os labels para a tela do mês e ano corresponde

        public async void AtualizaTela(int mes, int ano)
        {
            //pegando as entradas no da tela
            var entradas = await App.Database.ConsultaEntradasByData(mes, ano);

            //pegando as saidas no da tela
            var saidas = await App.Database.ConsultaSaidasByData(mes, ano);

            // Sum over an empty result is 0, so a month with no records shows zero totals.
            decimal somaEntradas = entradas.Sum(x => x.Valor);

            decimal somaSaidas = saidas.Sum(x => x.Valor);

            // A month outside 1 to 12, such as 0, leaves lbl_Mes unchanged while the year and
            // totals still update.
            switch (mes)
            {
                case 1:
                    lbl_Mes.Text = "Janeiro";
                    break;
                case 2:
                    lbl_Mes.Text = "Fevereiro";
                    break;
                case 3:
                    lbl_Mes.Text = "Março";
                    break;
                case 4:
                    lbl_Mes.Text = "Abril";
                    break;
                case 5:
                    lbl_Mes.Text = "Maio";
                    break;
                case 6:
                    lbl_Mes.Text = "Junho";
                    break;
                case 7:
                    lbl_Mes.Text = "Julho";
                    break;
                case 8:
                    lbl_Mes.Text = "Agosto";
                    break;
                case 9:
                    lbl_Mes.Text = "Setembro";
                    break;
                case 10:
                    lbl_Mes.Text = "Outubro";
                    break;
                case 11:
                    lbl_Mes.Text = "Novembro";
                    break;
                case 12:
                    lbl_Mes.Text = "Dezembro";
                    break;
            }

            // lbl_Ano is written only after both queries return, and the page buttons read the
            // year from this label.
            lbl_Ano.Text = ano.ToString();

            //Atualizando labels das contas gerais

            lbl_ganhos.Text = somaEntradas.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
            lbl_gastos.Text = somaSaidas.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
            // Balance is income minus expenses and goes negative when spending is larger; entries
            // of 1500.00 and exits of 400.50 give 1099.50, formatted as currency in the device's
            // current culture.
            lbl_saldo.Text = (somaEntradas - somaSaidas).ToString("C", System.Globalization.CultureInfo.CurrentCulture);


        }

        private void Btn_entrada_Clicked(object sender, EventArgs e)
        {
            // MesTela runs first so mesTela reflects the month on screen now, not one from an
            // earlier click.
            MesTela();

            MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
            // The year is parsed back from the lbl_Ano text, which must hold an integer for
            // Convert.ToInt32 to succeed.
            Navigation.PushAsync(new Entradas(mesTela, Convert.ToInt32(lbl_Ano.Text)));
        }


        private void Btn_saida_Clicked(object sender, EventArgs e)
        {
            // Same order as the entry button: refresh mesTela from the label, show the ad, then
            // open the page for that month and year.
            MesTela();

            MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
            Navigation.PushAsync(new SaidasPage(mesTela, Convert.ToInt32(lbl_Ano.Text)));   
        }

        private void Btn_relatorios_Clicked(object sender, EventArgs e)
        {
            // mesTela is refreshed here too, since the arrows may have changed lbl_Mes since the
            // last parse.
            MesTela();


            MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
            Navigation.PushAsync(new RelatorioCategoria(mesTela, Convert.ToInt32(lbl_Ano.Text)));
        }

        private void Btn_anuncios_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Steps back one month, using the label as the current month; January wraps to December
        /// and decrements ano, so month 1 of year N becomes month 12 of year N-1.
        /// </summary>
        private void Btn_Before_Clicked(object sender, EventArgs e)
        {
            int aux = 0;

            // If lbl_Mes holds no known name, aux stays 0, no label is set and AtualizaTela is
            // called with month 0.
            switch (lbl_Mes.Text)
            {
                case "Janeiro":
                    aux = 12;
                    ano--;
                    break;
                case "Fevereiro":
                    aux = 1;
                    break;
                case "Março":
                    aux = 2;
                    break;
                case "Abril":
                    aux = 3;
                    break;
                case "Maio":
                    aux = 4;
                    break;
                case "Junho":
                    aux = 5;
                    break;
                case "Julho":
                    aux = 6;
                    break;
                case "Agosto":
                    aux = 7;
                    break;
                case "Setembro":
                    aux = 8;
                    break;
                case "Outubro":
                    aux = 9;
                    break;
                case "Novembro":
                    aux = 10;
                    break;
                case "Dezembro":
                    aux = 11;
                    break;

            }


            // The label is set at once, before the asynchronous refresh, so a second quick click
            // steps from the new month even while the database is still being queried.
            switch (aux)
            {
                case 1:
                    lbl_Mes.Text = "Janeiro";
                    break;
                case 2:
                    lbl_Mes.Text = "Fevereiro";
                    break;
                case 3:
                    lbl_Mes.Text = "Março";
                    break;
                case 4:
                    lbl_Mes.Text = "Abril";
                    break;
                case 5:
                    lbl_Mes.Text = "Maio";
                    break;
                case 6:
                    lbl_Mes.Text = "Junho";
                    break;
                case 7:
                    lbl_Mes.Text = "Julho";
                    break;
                case 8:
                    lbl_Mes.Text = "Agosto";
                    break;
                case 9:
                    lbl_Mes.Text = "Setembro";
                    break;
                case 10:
                    lbl_Mes.Text = "Outubro";
                    break;
                case 11:
                    lbl_Mes.Text = "Novembro";
                    break;
                case 12:
                    lbl_Mes.Text = "Dezembro";
                    break;
            }

            // ano has already been adjusted above, so the refresh shows the wrapped year when
            // crossing January.
            AtualizaTela(aux, ano);
        }

        /// <summary>
        /// Mirrors the previous-month handler: December wraps to January and increments ano, so
        /// month 12 of year N becomes month 1 of year N+1.
        /// </summary>
        private void Btn_Next_Clicked(object sender, EventArgs e)
        {
   
            int aux = 0;

            switch (lbl_Mes.Text)
            {
                case "Janeiro":
                    aux = 2;
                    break;
                case "Fevereiro":
                    aux = 3;
                    break;
                case "Março":
                    aux = 4;
                    break;
                case "Abril":
                    aux = 5;
                    break;
                case "Maio":
                    aux = 6;
                    break;
                case "Junho":
                    aux = 7;
                    break;
                case "Julho":
                    aux = 8;
                    break;
                case "Agosto":
                    aux = 9;
                    break;
                case "Setembro":
                    aux = 10;
                    break;
                case "Outubro":
                    aux = 11;
                    break;
                case "Novembro":
                    aux = 12;
                    break;
                case "Dezembro":
                    aux = 1;
                    ano++;
                    break;

            }


            // AtualizaTela writes this same name again when its queries finish; setting it here
            // keeps rapid clicks stepping correctly.
            switch (aux)
            {
                case 1:
                    lbl_Mes.Text = "Janeiro";
                    break;
                case 2:
                    lbl_Mes.Text = "Fevereiro";
                    break;
                case 3:
                    lbl_Mes.Text = "Março";
                    break;
                case 4:
                    lbl_Mes.Text = "Abril";
                    break;
                case 5:
                    lbl_Mes.Text = "Maio";
                    break;
                case 6:
                    lbl_Mes.Text = "Junho";
                    break;
                case 7:
                    lbl_Mes.Text = "Julho";
                    break;
                case 8:
                    lbl_Mes.Text = "Agosto";
                    break;
                case 9:
                    lbl_Mes.Text = "Setembro";
                    break;
                case 10:
                    lbl_Mes.Text = "Outubro";
                    break;
                case 11:
                    lbl_Mes.Text = "Novembro";
                    break;
                case 12:
                    lbl_Mes.Text = "Dezembro";
                    break;
            }

            // Reloads the totals for the new month and the possibly incremented year.
            AtualizaTela(aux, ano);
        }
    }
}
