/*
 * Defines the Saidas table row, like Entrada but with Parcelado instead of Unica plus ContaFixa,
 * which Database's partial updates copy from stored rows.
 */
using System;

using SQLite;

namespace FinancasSimples.DB.Model
{
    public class Saidas
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Nome { get; set; }
        public decimal Valor { get; set; }
        public Boolean Parcelado { get; set; }
        public int QtdeMeses { get; set; }
        public string Natureza { get; set; }
        public string Data { get; set; }
        public Boolean ContaFixa { get; set; }
    }
}
