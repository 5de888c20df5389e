/*
 * Defines the Mensal table row; Database creates and drops this table but reads and writes none of
 * its rows.
 */
using System;

using SQLite;

namespace FinancasSimples.DB.Model
{
    public class Mensal
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int IdEntrada { get; set; }
        
        public int IdSaida { get; set; }
        public Decimal Valor { get; set; }
        public Boolean Tipo { get; set; }
        public int Mes { get; set; }
        public int Ano { get; set; }
    }
}
