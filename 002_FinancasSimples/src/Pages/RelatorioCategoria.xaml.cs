using System;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using FinancasSimples.DB;
using FinancasSimples.DB.Model;
using Xamarin.Forms;

namespace FinancasSimples.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelatorioCategoria : ContentPage
    {
        /// <summary>
        /// Year used by every reload after construction; only the month buttons change it, when
        /// they wrap past January or December.
        /// </summary>
        int anoGeral; //Variável para armazenar o ano
        /// <summary>
        /// Month number for later reloads; the month buttons overwrite it with the number they
        /// derive from lbl_Mes.
        /// </summary>
        int mesGeral; //Variável para armazenar o número do mês
        
        public RelatorioCategoria(int mes, int ano)
        {
            InitializeComponent();
            // Loading the interstitial here gives ShowInterstitial in liname_SelectedIndexChanged
            // an ad to display.
            MarcTron.Plugin.CrossMTAdmob.Current.LoadInterstitial("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX");
            // The page opens on income with no category filter; the fields are set after this
            // call, which is fine because the loader receives mes and ano as arguments.
            CarregaLista(mes, ano, true, "Todos");
            anoGeral = ano;
            mesGeral = mes;

            liname.Title = "Tipo de Entradas";
            liname.Items.Add("Salário");
            liname.Items.Add("Renda Extra");
            liname.Items.Add("Outros");
            liname.Items.Add("Todos");
        }
                
        //Uma lista para armazenar as entradas do BD
        public IList<Entrada> entradas { get; set; }

        //Uma lista para armazenar as saídas do BD
        public IList<Saidas> saidas { get; set; }
        async private void CarregaLista(int mes, int ano, bool tipo, string natureza)
        {
            if (tipo == true)
            {
                BackgroundColor = Color.FromHex("#2ECC71");
                lbl_titulo.Text = "Relatório por Tipo de Entrada";
                lbl_natureza.Text = "Tipo de Entrada: ";

                if (natureza == "Todos")
                {
                    entradas = await App.Database.ConsultaEntradasByData(mes, ano); //Obtém a lista do BD com base em uma data passada
                } else
                {
                    entradas = await App.Database.ConsultaEntradasByDataNatureza(mes,ano,natureza); //Obtém a lista do BD com base em uma data passada
                }
                Lista.ItemsSource = entradas; //Atribui o resultado do SQLite ao Xamarin.Forms

                decimal total = entradas.Sum(x => x.Valor); //somatório de entradas

                // Maps 1–12 to Portuguese month names; these exact strings are what
                // Btn_Before_Clicked and Btn_Next_Clicked parse back, so all three switches must
                // change together. A month outside 1–12 leaves the previous label.
                switch (mes)
                {
                    case 1: lbl_Mes.Text = "Janeiro"; break;
                    case 2: lbl_Mes.Text = "Fevereiro"; break;
                    case 3: lbl_Mes.Text = "Março"; break;
                    case 4: lbl_Mes.Text = "Abril"; break;
                    case 5: lbl_Mes.Text = "Maio"; break;
                    case 6: lbl_Mes.Text = "Junho"; break;
                    case 7: lbl_Mes.Text = "Julho"; break;
                    case 8: lbl_Mes.Text = "Agosto"; break;
                    case 9: lbl_Mes.Text = "Setembro"; break;
                    case 10: lbl_Mes.Text = "Outubro"; break;
                    case 11: lbl_Mes.Text = "Novembro"; break;
                    case 12: lbl_Mes.Text = "Dezembro"; break;
                }

                lbl_Ano.Text = ano.ToString();
                // "C" uses the device culture's currency symbol and decimals; an empty list sums
                // to 0, shown for example as R$ 0,00 under pt-BR.
                lbl_saldo.Text = total.ToString("C", CultureInfo.CurrentCulture);
            }
            else
            {
                // The expense branch mirrors the income branch, with its own colour, labels and
                // queries and the Saidas list.
                BackgroundColor = Color.FromHex("#FF5850");
                lbl_titulo.Text = "Relatório por Tipo de Saída";
                lbl_natureza.Text = "Tipo de Saída: ";

                if (natureza == "Todos")
                {
                    saidas = await App.Database.ConsultaSaidasByData(mes, ano); //Obtém a lista do BD com base em uma data passada
                } else
                {
                    saidas = await App.Database.ConsultaSaidasByDataNatureza(mes, ano, natureza); //Obtém a lista do BD com base em uma data passada
                }
                Lista.ItemsSource = saidas; //Atribui o resultado do SQLite ao Xamarin.Forms

                decimal total = saidas.Sum(x => x.Valor); //somatório de despesas

                switch (mes)
                {
                    case 1: lbl_Mes.Text = "Janeiro"; break;
                    case 2: lbl_Mes.Text = "Fevereiro"; break;
                    case 3: lbl_Mes.Text = "Março"; break;
                    case 4: lbl_Mes.Text = "Abril"; break;
                    case 5: lbl_Mes.Text = "Maio"; break;
                    case 6: lbl_Mes.Text = "Junho"; break;
                    case 7: lbl_Mes.Text = "Julho"; break;
                    case 8: lbl_Mes.Text = "Agosto"; break;
                    case 9: lbl_Mes.Text = "Setembro"; break;
                    case 10: lbl_Mes.Text = "Outubro"; break;
                    case 11: lbl_Mes.Text = "Novembro"; break;
                    case 12: lbl_Mes.Text = "Dezembro"; break;
                }

                lbl_Ano.Text = ano.ToString();
                lbl_saldo.Text = total.ToString("C", CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Handles both radio buttons. The branch is chosen from the button's Content text, so only
        /// content equal to "Entradas" selects income and any other selects expenses. Only a button
        /// that becomes checked acts; events for a button being unchecked are ignored.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio.IsChecked)
            {
                if (radio.Content.ToString() == "Entradas")
                {
                    // The picker is rebuilt with the categories for the chosen kind, and the
                    // report reloads unfiltered for the stored month and year.
                    liname.Items.Clear();
                    liname.Title = "Tipo de Entradas";
                    liname.Items.Add("Salário");
                    liname.Items.Add("Renda Extra");
                    liname.Items.Add("Outros");
                    liname.Items.Add("Todos");
                    liname.SelectedItem = "Todos";

                    CarregaLista(mesGeral, anoGeral, true, "Todos");
                }
                else
                {
                    // "Outros" appears in both category lists; the tipo flag decides which table
                    // it filters.
                    liname.Items.Clear();
                    liname.Title = "Tipo de Saída";
                    liname.Items.Add("Contas");
                    liname.Items.Add("Imprevistos");
                    liname.Items.Add("Alimentação");
                    liname.Items.Add("Educação");
                    liname.Items.Add("Gastos");
                    liname.Items.Add("Outros");
                    liname.Items.Add("Todos");
                    liname.SelectedItem = "Todos";

                    CarregaLista(mesGeral, anoGeral, false, "Todos");
                }
            }
        }

        /// <summary>
        /// Steps one month back. The current month comes from lbl_Mes, not from mesGeral. inc
        /// becomes the previous month's number: for example "Março" gives 2, and "Janeiro" gives 12
        /// while anoGeral drops by one.
        /// </summary>
        private void Btn_Before_Clicked(object sender, EventArgs e)
        {
            var inc = 0;

            switch (lbl_Mes.Text)
            {
                case "Janeiro": inc = 12; anoGeral--; break;
                case "Fevereiro": inc = 1; break;
                case "Março": inc = 2; break;
                case "Abril": inc = 3; break;
                case "Maio": inc = 4; break;
                case "Junho": inc = 5; break;
                case "Julho": inc = 6; break;
                case "Agosto": inc = 7; break;
                case "Setembro": inc = 8; break;
                case "Outubro": inc = 9; break;
                case "Novembro": inc = 10; break;
                case "Dezembro": inc = 11; break;
            }

            // Writes the new month name immediately; CarregaLista writes the same name again once
            // its query finishes.
            switch (inc)
            {
                case 1: lbl_Mes.Text = "Janeiro"; break;
                case 2: lbl_Mes.Text = "Fevereiro"; break;
                case 3: lbl_Mes.Text = "Março"; break;
                case 4: lbl_Mes.Text = "Abril"; break;
                case 5: lbl_Mes.Text = "Maio"; break;
                case 6: lbl_Mes.Text = "Junho"; break;
                case 7: lbl_Mes.Text = "Julho"; break;
                case 8: lbl_Mes.Text = "Agosto"; break;
                case 9: lbl_Mes.Text = "Setembro"; break;
                case 10: lbl_Mes.Text = "Outubro"; break;
                case 11: lbl_Mes.Text = "Novembro"; break;
                case 12: lbl_Mes.Text = "Dezembro"; break;
            }

            mesGeral = inc;

            bool tipo;
            // The report kind follows the ChkEntrada radio button, so moving between months keeps
            // showing income or expenses as selected.
            if (ChkEntrada.IsChecked)
            {
                tipo = true;
            } else
            {
                tipo = false;
            }

            CarregaLista(mesGeral, anoGeral, tipo, liname.SelectedItem?.ToString() ?? "Todos");
        }

        /// <summary>
        /// Mirrors Btn_Before_Clicked one month forward: for example "Novembro" gives 12, and
        /// "Dezembro" wraps to 1 and adds one to anoGeral.
        /// </summary>
        private void Btn_Next_Clicked(object sender, EventArgs e)
        {
            var inc = 0;

            switch (lbl_Mes.Text)
            {
                case "Janeiro": inc = 2; break;
                case "Fevereiro": inc = 3; break;
                case "Março": inc = 4; break;
                case "Abril": inc = 5; break;
                case "Maio": inc = 6; break;
                case "Junho": inc = 7; break;
                case "Julho": inc = 8; break;
                case "Agosto": inc = 9; break;
                case "Setembro": inc = 10; break;
                case "Outubro": inc = 11; break;
                case "Novembro": inc = 12; break;
                case "Dezembro": inc = 1; anoGeral++; break;
            }

            switch (inc)
            {
                case 1: lbl_Mes.Text = "Janeiro"; break;
                case 2: lbl_Mes.Text = "Fevereiro"; break;
                case 3: lbl_Mes.Text = "Março"; break;
                case 4: lbl_Mes.Text = "Abril"; break;
                case 5: lbl_Mes.Text = "Maio"; break;
                case 6: lbl_Mes.Text = "Junho"; break;
                case 7: lbl_Mes.Text = "Julho"; break;
                case 8: lbl_Mes.Text = "Agosto"; break;
                case 9: lbl_Mes.Text = "Setembro"; break;
                case 10: lbl_Mes.Text = "Outubro"; break;
                case 11: lbl_Mes.Text = "Novembro"; break;
                case 12: lbl_Mes.Text = "Dezembro"; break;
            }

            mesGeral = inc;

            bool tipo;
            if (ChkEntrada.IsChecked)
            {
                tipo = true;
            }
            else
            {
                tipo = false;
            }

            CarregaLista(mesGeral, anoGeral, tipo, liname.SelectedItem?.ToString() ?? "Todos");
        }

        /// <summary>
        /// Reloads the stored month with the picked category, keeping the current income or expense
        /// kind.
        /// </summary>
        private void liname_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool tipo;

            if (ChkEntrada.IsChecked)
            {
                tipo = true;
            }
            else
            {
                tipo = false;
            }

            // SelectedIndex -1, meaning no item is selected, loads all categories instead of
            // reading a null SelectedItem.
            if (liname.SelectedIndex == -1)
            {
                CarregaLista(mesGeral, anoGeral, tipo, "Todos");
            } else
            {
                CarregaLista(mesGeral, anoGeral, tipo, liname.SelectedItem.ToString());

            }
            // The interstitial is shown after every category change, right after the reload
            // starts; the reload does not wait for the ad.
            MarcTron.Plugin.CrossMTAdmob.Current.ShowInterstitial();
        }
    }
}
