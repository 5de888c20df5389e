/*
 * A month-by-month list of expenses ("Saidas"): it loads the rows for the month held in mesGeral
 * and anoGeral, shows their total, and lets the user add, edit, delete and search entries through
 * a form panel (stackNew). The month label lbl_Mes is also the navigation state, because the
 * previous and next buttons read its text to work out the month to load. The update and idSaida
 * fields carry the form's mode from a tap on a row to the save and delete handlers, and Limpar
 * resets them. Installment and fixed expenses are saved as one row per month.
 */
using FinancasSimples.DB.Model;
using MarcTron.Plugin;
using MarcTron.Plugin.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinancasSimples.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SaidasPage : ContentPage
    {
        /// <summary>
        /// Rows of the month on screen, kept so that an empty search can show them again without a
        /// new query.
        /// </summary>
        public IList<Saidas> saidas { get; set; }
        /// <summary>
        /// True while the form holds a tapped row; Btn_salvar_Clicked reads it to choose between
        /// adding and updating, and Limpar sets it back to false.
        /// </summary>
        bool update = false;
        int idSaida = 0;
        /// <summary>
        /// Year and month on screen; they also become the Data of new rows and change only through
        /// the navigation buttons.
        /// </summary>
        int anoGeral = 0;
        int mesGeral = 0;
        public SaidasPage(int mes, int ano)
        {
            InitializeComponent();
            // An interstitial is loaded once here, and the navigation handlers later call
            // ShowInterstitial.
            CrossMTAdmob.Current.LoadInterstitial("ADMOB_INTERSTITIAL_UNIT_ID");
            // CarregaLista is async void and the constructor does not wait for it; it works from
            // its own arguments, so setting the fields after this call does not change what it
            // loads.
            CarregaLista(mes, ano);
            anoGeral = ano;
            mesGeral = mes;
            // These category names fill the picker; Salvar stores the selected text as Natureza
            // and uses "Outros" when nothing is selected.
            liname.Items.Add("Contas");
            liname.Items.Add("Imprevistos");
            liname.Items.Add("Alimentação");
            liname.Items.Add("Educação");
            liname.Items.Add("Gastos");
            liname.Items.Add("Outros");
        }

        /// <summary>
        /// Queries one month, binds it to the list, and writes the month name, year and total to
        /// the labels; callers start it without awaiting it.
        /// </summary>
        private async void CarregaLista(int mes, int ano)
        {
            saidas = await App.Database.ConsultaSaidasByData(mes, ano);
            ListEntradas.ItemsSource = saidas;

            // An empty month gives a total of 0.
            decimal SaldoFinal = saidas.Sum(x => x.Valor);

            // These names must match the cases in Btn_Before_Clicked and Btn_Next_Clicked exactly,
            // because those handlers read the month back from this label; a month outside 1 to 12
            // leaves the label as it was.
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
                default:
                    break;
            }

            lbl_Ano.Text = ano.ToString();
            // The "C" format uses the device culture's currency symbol and separators.
            lbl_saldo.Text = SaldoFinal.ToString("C", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// operacao true adds new rows and false updates row id; each check failure shows an alert
        /// and saves nothing.
        /// </summary>
        private async void Salvar(bool operacao, int id)
        {
            if (entry_nome.Text == null || entry_nome.Text == "")
            {
                await DisplayAlert("Erro", "Preencha o nome da Saída para continuar", "ok");
            }
            else if (entry_valor.Text == null || entry_valor.Text == "")
            {
                await DisplayAlert("Erro", "Preencha o valor da Saída para continuar", "ok");
            }
            else if (Fixo.IsToggled && entry_parcelas.Text == "")
            {
                await DisplayAlert("Erro", "Preencha a quantidade de parcelas para continuar", "ok");
            }
            else
            {
                string nome = entry_nome.Text;
                // The mask prefix is removed and the rest is parsed in the current culture; text
                // that is not a number there makes Convert.ToDecimal throw.
                string valorText = entry_valor.Text.Replace("R$ ", "");
                decimal valor = Convert.ToDecimal(valorText);
                bool pacelado = Fixo.IsToggled;
                string natureza = "Outros";
                if (liname.SelectedIndex >= 0)
                {
                    natureza = liname.SelectedItem.ToString();
                }
                // Data is month and year with no padding, so month 3 gives a string starting with
                // "3/"; this is the format the month query receives.
                string data = mesGeral.ToString() + "/" + anoGeral.ToString();
                int parcelas = 0;
                // A null parcel text passes the check above, and the value then stays 0.
                if (pacelado == true && entry_parcelas.Text != "")
                {
                    parcelas = Convert.ToInt32(entry_parcelas.Text);
                }
                bool contaFixa = ContaFixa.IsToggled;

                if (operacao)
                {
                    // Installments take precedence over ContaFixa when both toggles are on.
                    if (pacelado && parcelas > 0)
                    {
                        int cont = 1;
                        int mesParcela = mesGeral;
                        int anoParcela = anoGeral;
                        // One row per installment, starting in the month on screen; with month 11
                        // and 3 installments the rows are "nome 1/3" in month 11, "nome 2/3" in
                        // month 12 and "nome 3/3" in month 1 of the next year.
                        while (cont <= parcelas)
                        {
                            if (mesParcela < 12)
                            {
                                mesParcela = mesParcela + 1;
                            }
                            else
                            {
                                mesParcela = 1;
                                anoParcela = anoParcela + 1;
                            }
                            // Data still holds the month of this installment here; the month
                            // computed above is only used for the next row.
                            await App.Database.AddSaida(nome + " " + cont + "/" + parcelas, valor, pacelado, parcelas, natureza, data, contaFixa);
                            cont = cont + 1;
                            // The month counter is one step ahead of Data, so the last advance is
                            // never saved.
                            data = mesParcela + "/" + anoParcela;
                        }
                    }
                    else if (contaFixa)
                    {
                        int cont = 1;
                        // A fixed expense is written as 240 monthly rows, twenty years, starting
                        // with the month on screen, and each row keeps the plain name.
                        int qtdeCont = 240;
                        int mesParcela = mesGeral;
                        int anoParcela = anoGeral;
                        while (cont <= qtdeCont)
                        {
                            if (mesParcela < 12)
                            {
                                mesParcela = mesParcela + 1;
                            }
                            else
                            {
                                mesParcela = 1;
                                anoParcela = anoParcela + 1;
                            }
                            await App.Database.AddSaida(nome, valor, pacelado, parcelas, natureza, data, contaFixa);
                            cont = cont + 1;
                            data = mesParcela + "/" + anoParcela;
                        }
                    }
                    else
                    {
                        await App.Database.AddSaida(nome, valor, pacelado, parcelas, natureza, data, contaFixa);
                    }
                }
                else
                {
                    // Rows that came from an installment or fixed series go through
                    // UpdateSaidasValor, which is given only the name, value and category, not the
                    // date or flags.
                    if (contaFixa || pacelado)
                    {
                        await App.Database.UpdateSaidasValor(id, nome, valor, natureza);
                    }
                    else
                    {
                        // The row keeps its own month, which a search can show in another month.
                        await App.Database.UpdateSaida(id, nome, valor, pacelado, parcelas, natureza, (await App.Database.ConsultaSaidasById(id)).Data, contaFixa);
                    }
                }
                // The alert is awaited before the reload, and the form is cleared only after the
                // alert is dismissed.
                await DisplayAlert("Saídas", "Saída salva com sucesso", "ok");
                CarregaLista(mesGeral, anoGeral);
                Limpar();
                stackNew.IsVisible = false;
            }
        }

        /// <summary>
        /// Resets the form to add mode: it turns the toggles back on that a tap disabled, hides the
        /// delete button, and sets update to false so the next save adds.
        /// </summary>
        private void Limpar()
        {
            entry_nome.Text = string.Empty;
            entry_valor.Text = string.Empty;
            // entry_parcelas is cleared only through Fixo_PropertyChanged, when this changes Fixo
            // from on to off.
            Fixo.IsToggled = false;
            Fixo.IsEnabled = true;
            entry_parcelas.IsEnabled = true;
            liname.SelectedIndex = -1;
            ContaFixa.IsToggled = false;
            ContaFixa.IsEnabled = true;
            stackNew.IsVisible = false;
            update = false;
            Btn_Excluir.IsVisible = false;
        }


        private void Btn_Saída_Clicked(object sender, EventArgs e)
        {
            stackNew.IsVisible = true;
        }

        /// <summary>
        /// The local list holds every row of every month, so a search can find entries outside the
        /// month on screen; this.saidas is the field with the current month.
        /// </summary>
        private async void SBEntradas_TextChanged(object sender, TextChangedEventArgs e)
        {
            List<Saidas> saidas = await App.Database.ConsultaSaidas();
            string keyword = SBEntradas.Text?.ToLower() ?? string.Empty;
            // This calls ToLower on Nome, so any row with a null Nome throws inside the filter. An
            // empty search text shows the month on screen again.
            ListEntradas.ItemsSource = keyword == "" ? this.saidas : saidas.Where(obj => obj.Nome.ToLower().Contains(keyword));
        }

        /// <summary>
        /// Fills the form from a fresh query by id rather than from the tapped list object, and
        /// switches the form to edit mode.
        /// </summary>
        private async void ListEntradas_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Saidas tappedItem = e.Item as Saidas;
            Saidas saida = await App.Database.ConsultaSaidasById(tappedItem.Id);
            entry_nome.Text = saida.Nome;
            // Written as the currency mask writes it, so that Salvar parses it in any culture.
            string valorFinal = "R$ " + saida.Valor.ToString("N2", CultureInfo.CurrentCulture);
            // The currency mask is removed before the formatted value is put in the entry, and it
            // is added back afterwards, so that every later edit is masked again.
            entry_valor.Behaviors.Clear();
            entry_valor.Text = valorFinal;
            entry_valor.Behaviors.Add(new MascaraMoeda());
            Fixo.IsToggled = saida.Parcelado;
            // The installment and fixed toggles are locked while editing, so an edit cannot turn a
            // single row into a series or back.
            Fixo.IsEnabled = false;
            entry_parcelas.Text = saida.QtdeMeses.ToString();
            entry_parcelas.IsEnabled = false;
            ContaFixa.IsToggled = saida.ContaFixa;
            ContaFixa.IsEnabled = false;
            // The stored Natureza text is matched against the picker items to select one.
            liname.SelectedItem = saida.Natureza.ToString();
            update = true;
            idSaida = tappedItem.Id;
            Btn_Excluir.IsVisible = true;
            stackNew.IsVisible = true;
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            Limpar();
        }

        /// <summary>
        /// The mode comes from the update flag that a tap sets; adding passes id 0, which Salvar
        /// does not read.
        /// </summary>
        private void Btn_salvar_Clicked(object sender, EventArgs e)
        {
            if (update)
            {
                Salvar(false, idSaida);
            }
            else
            {
                Salvar(true, 0);
            }
        }

        /// <summary>
        /// The current month is read from the label text rather than from mesGeral; January moves
        /// to December and lowers anoGeral by one.
        /// </summary>
        private void Btn_Before_Clicked(object sender, EventArgs e)
        {
            int mes = 0;

            switch (lbl_Mes.Text)
            {
                case "Janeiro":
                    mes = 12;
                    anoGeral = anoGeral - 1;
                    break;
                case "Fevereiro":
                    mes = 1;
                    break;
                case "Março":
                    mes = 2;
                    break;
                case "Abril":
                    mes = 3;
                    break;
                case "Maio":
                    mes = 4;
                    break;
                case "Junho":
                    mes = 5;
                    break;
                case "Julho":
                    mes = 6;
                    break;
                case "Agosto":
                    mes = 7;
                    break;
                case "Setembro":
                    mes = 8;
                    break;
                case "Outubro":
                    mes = 9;
                    break;
                case "Novembro":
                    mes = 10;
                    break;
                case "Dezembro":
                    mes = 11;
                    break;
                default:
                    break;
            }

            // The label is set here and again by CarregaLista; an interstitial is shown on landing
            // on even months, so going back shows one every second step.
            switch (mes)
            {
                case 1:
                    lbl_Mes.Text = "Janeiro";
                    break;
                case 2:
                    lbl_Mes.Text = "Fevereiro";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 3:
                    lbl_Mes.Text = "Março";
                    break;
                case 4:
                    lbl_Mes.Text = "Abril";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 5:
                    lbl_Mes.Text = "Maio";
                    break;
                case 6:
                    lbl_Mes.Text = "Junho";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 7:
                    lbl_Mes.Text = "Julho";
                    break;
                case 8:
                    lbl_Mes.Text = "Agosto";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 9:
                    lbl_Mes.Text = "Setembro";
                    break;
                case 10:
                    lbl_Mes.Text = "Outubro";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 11:
                    lbl_Mes.Text = "Novembro";
                    break;
                case 12:
                    lbl_Mes.Text = "Dezembro";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                default:
                    break;
            }
            // If the label matched no name, mes is still 0 here, and 0 is stored and loaded.
            mesGeral = mes;
            CarregaLista(mesGeral, anoGeral);
        }

        /// <summary>
        /// Mirror of Btn_Before_Clicked: December moves to January and raises anoGeral by one.
        /// </summary>
        private void Btn_Next_Clicked(object sender, EventArgs e)
        {
            int mes = 0;

            switch (lbl_Mes.Text)
            {
                case "Janeiro":
                    mes = 2;
                    break;
                case "Fevereiro":
                    mes = 3;
                    break;
                case "Março":
                    mes = 4;
                    break;
                case "Abril":
                    mes = 5;
                    break;
                case "Maio":
                    mes = 6;
                    break;
                case "Junho":
                    mes = 7;
                    break;
                case "Julho":
                    mes = 8;
                    break;
                case "Agosto":
                    mes = 9;
                    break;
                case "Setembro":
                    mes = 10;
                    break;
                case "Outubro":
                    mes = 11;
                    break;
                case "Novembro":
                    mes = 12;
                    break;
                case "Dezembro":
                    mes = 1;
                    anoGeral = anoGeral + 1;
                    break;
                default:
                    break;
            }

            // Going forward, the interstitial is shown on landing on odd months, for example from
            // "Dezembro" to "Janeiro".
            switch (mes)
            {
                case 1:
                    lbl_Mes.Text = "Janeiro";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 2:
                    lbl_Mes.Text = "Fevereiro";
                    break;
                case 3:
                    lbl_Mes.Text = "Março";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 4:
                    lbl_Mes.Text = "Abril";
                    break;
                case 5:
                    lbl_Mes.Text = "Maio";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 6:
                    lbl_Mes.Text = "Junho";
                    break;
                case 7:
                    lbl_Mes.Text = "Julho";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 8:
                    lbl_Mes.Text = "Agosto";
                    break;
                case 9:
                    lbl_Mes.Text = "Setembro";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 10:
                    lbl_Mes.Text = "Outubro";
                    break;
                case 11:
                    lbl_Mes.Text = "Novembro";
                    CrossMTAdmob.Current.ShowInterstitial();
                    break;
                case 12:
                    lbl_Mes.Text = "Dezembro";
                    break;
                default:
                    break;
            }

            mesGeral = mes;
            CarregaLista(mesGeral, anoGeral);
        }

        /// <summary>
        /// Opens the same empty form as Btn_Saída_Clicked; neither handler clears earlier input.
        /// </summary>
        private void Btn_saidas_Clicked(object sender, EventArgs e)
        {
            stackNew.IsVisible = true;
        }

        /// <summary>
        /// Runs for every property change of the switch, not only IsToggled, so it sets the field's
        /// visibility each time from the current state.
        /// </summary>
        private void Fixo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Fixo.IsToggled)
            {
                entry_parcelas.IsVisible = true;
            }
            else
            {
                // The parcel text is cleared when the switch goes off, so Salvar does not read an
                // old count.
                entry_parcelas.Text = string.Empty;
                entry_parcelas.IsVisible = false;
            }
        }

        /// <summary>
        /// Turning ContaFixa on turns installments off; turning installments on does not change
        /// ContaFixa.
        /// </summary>
        private void ContaFixa_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ContaFixa.IsToggled && Fixo.IsToggled)
            {
                Fixo.IsToggled = false;
            }
        }

        /// <summary>
        /// The delete button is visible only after a row is tapped, so idSaida holds that row's id
        /// here.
        /// </summary>
        private async void Btn_Excluir_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Excluir", "Tem cereza que deseja excluir esta saída ?", "Sim", "Não");
            if (result)
            {
                // Limpar runs after the delete, so the form leaves edit mode before the month is
                // reloaded.
                await App.Database.DeleteSaidaById(idSaida);
                Limpar();
                CarregaLista(mesGeral, anoGeral);
            }
        }
    }
}
