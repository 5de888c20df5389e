/*
 * Defines the Entrada table row; SQLite assigns Id on insert, and Data holds the "month/year" text
 * that month queries compare exactly.
 */
using System;

using SQLite;

namespace FinancasSimples.DB.Model
{
    public class Entrada
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Nome { get; set; }
        public decimal Valor { get; set; }
        public Boolean Unica { get; set; }
        public int QtdeMeses { get; set; }
        public string Natureza { get; set; }
        public string Data { get; set; }
    }
}
