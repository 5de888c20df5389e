using FinancasSimples.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MarcTron.Plugin;

namespace FinancasSimples
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Menu : MasterDetailPage
    {
        public Menu()
        {
            InitializeComponent();
            CrossMTAdmob.Current.LoadInterstitial("YOUR_ADMOB_INTERSTITIAL_ID");
            // This replaces the empty NavigationPage declared in the XAML, so the home screen is
            // showing at startup.
            Detail = new NavigationPage(new MainPage()) { BarBackgroundColor = Color.FromHex("#2ECC71"), BarTextColor = Color.FromHex("#fff") };
        }
        void Btn_entrada_Clicked(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new Entradas(DateTime.Now.Month, DateTime.Now.Year)) { BarBackgroundColor = Color.FromHex("#2ECC71"), BarTextColor = Color.FromHex("#fff") };
            // Closes the side menu after switching screens.
            this.IsPresented = false;
        }


        /// <summary>
        /// The erase runs only when the user taps "Sim". DisplayAlert returns true for the accept
        /// button, and the erase cannot be undone. The tables are dropped, so the app then builds
        /// a new Database, which creates them again, empty.
        /// </summary>
        async void Btn_relatorios_Clicked(object sender, EventArgs e)
        {
            bool apagar = await DisplayAlert("Excluir", "Tem certeza que deseja excluir todos os dados, após confirmar não sera possivel desfazer ?",
                "Sim", "Não");

            if (apagar)
            {
                await App.Database.ApagaBanco();
                App.Database = null;
            }
        }


        private void Btn_anuncios_Clicked(object sender, EventArgs e)
        {


        }


        void Btn_saida_Clicked(object sender, EventArgs e)
        {
            // The expense screen uses a red bar, while the other screens use green.
            Detail = new NavigationPage(new SaidasPage(DateTime.Now.Month, DateTime.Now.Year)) { BarBackgroundColor = Color.FromHex("#FF5850"), BarTextColor = Color.FromHex("#fff") };
            this.IsPresented = false;

        }



        void Btn_Home_Clicked(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new MainPage()) { BarBackgroundColor = Color.FromHex("#2ECC71"), BarTextColor = Color.FromHex("#fff") };
            this.IsPresented = false;

        }

    }
}
