using System;
using System.IO;
using FinancasSimples.DB.DataHelper;
using Xamarin.Forms;

namespace FinancasSimples
{
    public class App : Application
    {
        static Database database;

        /// <summary>
        /// Built once, on a file in the app's local data folder. Set to null, the next use builds it
        /// again, which creates the tables anew.
        /// </summary>
        public static Database Database
        {
            get
            {
                if (database == null)
                {
                    database = new Database(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FinancasSimples.db3"));
                }
                return database;
            }
            set { database = value; }
        }

        public App()
        {
            MainPage = new Menu();
        }
    }
}
