using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FinancasSimples;
using FormsHost;
using Xamarin.Forms;
using Xunit;

// The app's state (its database, Application.Current, the host's main thread) is process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FinancasSimples.Tests
{
    /// <summary>Starts the app through the stand-in host on an empty database in a new temporary folder.</summary>
    static class Tela
    {
        public static readonly string[] Meses = { "Janeiro", "Fevereiro", "Março", "Abril", "Maio", "Junho", "Julho", "Agosto", "Setembro", "Outubro", "Novembro", "Dezembro" };

        public static App Iniciar()
        {
            string pasta = Path.Combine(Path.GetTempPath(), "FinancasSimples.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", pasta);
            App.Database = null;
            Host.AcceptAlerts = true;
            return Host.Start();
        }

        public static T Achar<T>(string nome) where T : Element => Host.VisiblePage.FindByName<T>(nome);

        public static string Texto(string label) => Achar<Label>(label).Text;

        public static void Tocar(string botao) => Host.Run(() => Achar<Button>(botao).SendClicked());

        /// <summary>Types the text one character at a time into an emptied field.</summary>
        public static void Digitar(string campo, string texto) => Host.Run(() =>
        {
            var input = Achar<InputView>(campo);
            input.Text = string.Empty;
            foreach (char c in texto)
                input.Text += c;
        });

        public static void Abrir(Func<Page> pagina) => Host.Run(() => Host.VisiblePage.Navigation.PushAsync(pagina()));

        public static void Voltar() => Host.Run(() => Host.VisiblePage.Navigation.PopAsync());

        /// <summary>The names of the rows the list shows.</summary>
        public static List<string> Linhas(string lista = "ListEntradas") =>
            Achar<ListView>(lista).ItemsSource.Cast<object>().Select(x => (string)x.GetType().GetProperty("Nome").GetValue(x)).ToList();

        public static void TocarLinha(string nome) =>
            Host.Run(() => Achar<ListView>("ListEntradas").NotifyRowTapped(Linhas().IndexOf(nome), null));
    }
}
