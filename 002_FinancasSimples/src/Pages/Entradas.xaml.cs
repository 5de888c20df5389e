/*
 * Shows one month's income entries (Entrada rows) and lets the user add, edit, delete and search
 * them, and step between months. The constructor and the month buttons call CarregaLista, which
 * loads the month from App.Database and fills the list, the month and year labels and the summed
 * total. The shared fields update and IdEntrada are set when a row is tapped and cleared by
 * Limpar, and Btn_salvar_Clicked uses them to send Salvar to the insert or edit path. mesGeral and
 * anoGeral hold the month on screen; Salvar stamps new rows with them and the month buttons move
 * them.
 */
using FinancasSimples.DB.Model;
using MarcTron.Plugin;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FinancasSimples.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Entradas : ContentPage
    {
        /// <summary>
        /// Rows of the month last loaded by CarregaLista; the search handler puts this list back
        /// when the search text is emptied.
        /// </summary>
        public IList<Entrada> entradas { get; set; }
        /// <summary>
        /// True only between a row tap and Limpar, while the form holds an existing row; it makes
        /// Btn_salvar_Clicked call Salvar in edit mode with IdEntrada.
        /// </summary>
        bool update;
        int IdEntrada;
        int anoGeral;
        int mesGeral;
        /// <summary>
        /// mes is expected in 1..12, because CarregaLista only sets the month label for those
        /// values and the month buttons read the month back from that label.
        /// </summary>
        public Entradas(int mes,int ano)
        {
            InitializeComponent();
            // The interstitial is loaded once per page; the month buttons later show it with
            // ShowInterstitial.
            CrossMTAdmob.Current.LoadInterstitial("ca-app-pub-XXXXXXXXXXXXXXXX/INTERSTITIAL_ID");
            // CarregaLista is async void and is not awaited, so the constructor continues while
            // the query runs. The two fields below are set before the picker is filled but
            // possibly before the list arrives.
            CarregaLista(mes, ano);
            anoGeral = ano;
            mesGeral = mes;
            // These three strings are the category choices; Salvar stores the selected one, and a
            // tap on a row selects it again by its text.
            liname.Items.Add("Salário");
            liname.Items.Add("Renda Extra");
            liname.Items.Add("Outros");
        }
        /// <summary>
        /// Replaces the list source, labels and total with the rows stored for mes/ano. With no
        /// rows, Sum returns 0 and the balance shows zero in currency format.
        /// </summary>
        private async void CarregaLista(int mes, int ano)
        {
            entradas = await App.Database.ConsultaEntradasByData(mes, ano);
            ListEntradas.ItemsSource = entradas;

            // The total is the plain sum of Valor over the loaded rows; for example, rows of 1500
            // and 300 give 1800, formatted as currency in the current culture.
            var soma = entradas.Sum(x => x.Valor);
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
            lbl_Ano.Text = ano.ToString();
            lbl_saldo.Text = soma.ToString("C", System.Globalization.CultureInfo.CurrentCulture);
  
        }
        /// <summary>
        /// operacao true inserts a new row, false edits row id. It returns early with an alert when
        /// the name or value is empty, so nothing is written in that case.
        /// </summary>
        private async void Salvar(bool operacao, int id)
        {
            if(entry_nome.Text == null || entry_nome.Text == "")
            {
                await DisplayAlert("Erro", "Preencha o nome da Entrada para continuar", "ok");
                return;
            }
            if (entry_valor.Text == null || entry_valor.Text == "")
            {
                await DisplayAlert("Erro", "Preencha o valor da Entrada para continuar", "ok");
                return;
            }
            string nome = entry_nome.Text;
            string valor_string = entry_valor.Text.Replace("R$ ", "");
            // The value is parsed with the current culture after the "R$ " prefix is removed. Text
            // it cannot read throws here, before any database call.
            decimal valor = Convert.ToDecimal(valor_string);
            bool unica = Fixo.IsToggled;
            // Falls back to "Outros" when no category is picked, that is, when SelectedIndex is
            // -1.
            string natureza="Outros";
            if(liname.SelectedIndex >= 0)
            {
                natureza = liname.SelectedItem.ToString();
            }
            // The month key is "month/year" with no zero padding, built from the month on screen,
            // for example month 3 of year Y gives "3/Y".
            string mesano = mesGeral.ToString() + "/" +  anoGeral.ToString();

            if (operacao)
            {
                // When the Fixo switch is on, 240 rows are written, one per month for twenty
                // years. The first row takes the month on screen and each later row takes the next
                // month.
                if(unica)
                {
                    int cont = 1;
                    int total = 240;
                    int mesParcela = mesGeral;
                    int anoParcela = anoGeral;
                    // Trace from month 11 of year Y: rows go 11/Y, 12/Y, 1/(Y+1) and so on. The
                    // counter is advanced before the insert, but the insert uses the mesano of the
                    // step before, and mesano is only rebuilt after it.
                    while (cont <= total)
                    {
                        if(mesParcela < 12)
                        {
                            mesParcela++;
                        }
                        else
                        {
                            mesParcela = 1;
                            anoParcela++;
                        }
                        await App.Database.AddEntrada(nome, valor, unica, 0, natureza, mesano);
                        cont++;
                        mesano = mesParcela.ToString() + "/" + anoParcela.ToString();
                    }
                }
                else
                {
                    await App.Database.AddEntrada(nome, valor, unica, 0, natureza, mesano);
                }
                
            }
            else
            {
                if (unica)
                {
                    // For a recurring row only the name, value and category are changed, by id, so
                    // its month stays as it is. Only this one row of the series is affected.
                    await App.Database.UpdateEntradaValor(id, nome, valor, natureza);
                }

                else
                {
                    // The entry keeps its own month, which a search can show in another month.
                    await App.Database.UpdateEntrada(id, nome, valor, unica, 0, natureza, (await App.Database.ConsultaEntradasById(id)).Data);
                }
            }
            // The list is reloaded for the month on screen, so a row saved under another month
            // does not appear until the user moves there.
            await DisplayAlert("Entradas", "Entrada salva com sucesso", "ok");
            CarregaLista(mesGeral, anoGeral);
            Limpar();
            stackNew.IsVisible = false;
        }

        /// <summary>
        /// Empties the form, unlocks the Fixo switch and clears the edit state, so the next save
        /// inserts instead of updating. Salvar, Cancel and Delete all end here.
        /// </summary>
        private void Limpar()
        {
            entry_nome.Text = string.Empty;
            entry_valor.Text = string.Empty;
            Fixo.IsToggled = false;
            Fixo.IsEnabled = true;
            liname.SelectedIndex = -1;
            stackNew.IsVisible = false;
            Btn_Excluir.IsVisible = false;  
            update = false; 
        }

        private void Btn_entrada_Clicked(object sender, EventArgs e)
        {
            stackNew.IsVisible = true;
        }

        /// <summary>
        /// Searches the names of every stored entry, not only the loaded month. The result replaces
        /// the list source, but the balance label keeps the month total.
        /// </summary>
        private async void SBEntradas_TextChanged(object sender, TextChangedEventArgs e)
        {
            var source = await App.Database.ConsultaEntradas();
            // Both the keyword and the names are lowercased, so matching ignores case. An empty
            // search text shows the month on screen again.
            string keyword = (SBEntradas.Text ?? string.Empty).ToLower();
            ListEntradas.ItemsSource = keyword == "" ? entradas : source.Where(obj => obj.Nome.ToLower().Contains(keyword));
        }

        private async void ListEntradas_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The row is read again by id so the form shows the stored values and not only the
            // copy bound to the list.
            Entrada item = e.Item as Entrada;
            var entrada = await App.Database.ConsultaEntradasById(item.Id);
            entry_nome.Text = entrada.Nome;
            // Formatted as the currency mask writes it, "R$ " and two decimals in the current
            // culture, so that the parse in Salvar can read it back after the prefix is stripped.
            string valor = "R$ " + entrada.Valor.ToString("N2", System.Globalization.CultureInfo.CurrentCulture);

            // The currency mask is removed before the formatted value is written, which keeps the
            // mask from re-processing text that is already formatted, and attached again after.
            entry_valor.Behaviors.Clear();
            entry_valor.Text = valor;
            entry_valor.Behaviors.Add(new MascaraMoeda());
            Fixo.IsToggled =  entrada.Unica;
            // The switch is locked while editing, so Salvar sees the stored Unica and chooses the
            // matching update call.
            Fixo.IsEnabled = false;
            liname.SelectedItem = entrada.Natureza.ToString();
            // These two fields must be set together; Btn_salvar_Clicked reads both to send the
            // save to the edit path for this id.
            update = true;
            IdEntrada = item.Id;
            Btn_Excluir.IsVisible = true;
            stackNew.IsVisible = true;
        }

        private void Fixo_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            
        }

        private void Btn_Cancel_Clicked(object sender, EventArgs e)
        {
            Limpar();

        }

        /// <summary>
        /// Salvar is async void, so this handler returns at once and the alerts and reload happen
        /// later on the page.
        /// </summary>
        private void Btn_salvar_Clicked(object sender, EventArgs e)
        {
            if(update)
            {
                Salvar(false, IdEntrada);
            }
            else
            {
                Salvar(true,0);
            }
        }

        /// <summary>
        /// The current month is read from the label text rather than from mesGeral. January goes to
        /// December and lowers the year. Text that matches no month leaves mes at 0 and the label
        /// unchanged.
        /// </summary>
        private void Btn_Before_Clicked(object sender, EventArgs e)
        {
            int mes = 0;
            switch (lbl_Mes.Text)
            {
                case "Janeiro":
                    mes = 12;
                    anoGeral--;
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
            }
            // Going back, the interstitial is shown only on reaching an even month (2, 4, 6, 8,
            // 10, 12).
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
            }
            mesGeral = mes;
            CarregaLista(mesGeral, anoGeral);
        }

        /// <summary>
        /// Mirrors Btn_Before_Clicked: December goes to January and raises the year. In the switch
        /// that follows, the interstitial is shown on reaching an odd month instead.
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
                    anoGeral++;
                    break;
            }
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
            }
            mesGeral = mes;
            CarregaLista(mesGeral, anoGeral);
        }

        /// <summary>
        /// Only the row in IdEntrada is deleted, so for a recurring entry the other monthly rows
        /// stay. The form is cleared before the list is reloaded.
        /// </summary>
        private async void Btn_Excluir_Clicked(object sender, EventArgs e)
        {
            var confirmar = await DisplayAlert("Excluir", "Tem certeza que deseja excluir esta entrada ?", "Sim", "Não");
            if (confirmar)
            {
                await App.Database.DeleteEntradaById(IdEntrada);
                Limpar();
                CarregaLista(mesGeral, anoGeral);
            }
        }
    }
}
