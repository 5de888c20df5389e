/*
 * Wraps one SQLite async connection and stores two kinds of dated records, Entrada and Saidas
 * rows, with insert, update, delete and query methods for each. The constructor creates the three
 * tables before anything else runs. ApagaBanco drops all three, while LimpaBanco only empties two.
 * Each partial update first reads the stored row by Id, copies the fields it keeps into a new
 * object, and writes the whole object back. Month queries build a "month/year" text and match the
 * Data column exactly.
 */
using FinancasSimples.DB.Model;
using System;
using System.Collections.Generic;
using SQLite;
using System.Threading.Tasks;
using System.Linq;

namespace FinancasSimples.DB.DataHelper
{
    public class Database
    {
        /// <summary>
        /// Opened once from the path given to the constructor and shared by every method here.
        /// </summary>
        readonly SQLiteAsyncConnection _database;
        
        public Database(string dbPath)
        {
            _database = new SQLiteAsyncConnection(dbPath);
            // Wait blocks the constructor until each table exists, so no query here can run before
            // its table is created; a table that already exists keeps its rows.
            _database.CreateTableAsync<Entrada>().Wait();
            _database.CreateTableAsync<Saidas>().Wait();
            // Mensal gets a table here, but no method in this class reads or writes its rows.
            _database.CreateTableAsync<Mensal>().Wait();           
        }

        public async Task ApagaBanco()
        {           
            // Drops run one after another through Wait. Tables are created only in the
            // constructor, so after this call the instance has no tables until a new Database is
            // built.
            _database.DropTableAsync<Entrada>().Wait();
            _database.DropTableAsync<Saidas>().Wait();
            _database.DropTableAsync<Mensal>().Wait();            
        }

        #region CRUD-ENTRADAS

        public Task AddEntrada(string nome, decimal valor, bool unica, int qtdeMeses, string natureza, string data)
        {
            var history = new Entrada()
            {
                Nome = nome,
                Valor = valor,
                Unica = unica,
                QtdeMeses = qtdeMeses,
                Natureza = natureza,
                Data = data
            };
            // Id is left at 0 so AutoIncrement gives the new row its key. Data is stored as
            // passed, so it must be the same "month/year" text that ConsultaEntradasByData builds,
            // or the row is not found by month.
            return _database.InsertAsync(history); ;
        }

        /// <summary>
        /// UpdateAsync matches the row by id and overwrites every column with the arguments; an id
        /// with no row updates nothing and adds no row.
        /// </summary>
        public Task UpdateEntrada(int id, string nome, decimal valor, bool unica, int qtdeMeses, string natureza, string data)
        {
            var item = _database.Table<Entrada>().Where(x => x.Id == id).FirstOrDefaultAsync();
            var history = new Entrada()
            {
                Id = id,
                Nome = nome,
                Valor = valor,
                Unica = unica,
                QtdeMeses = qtdeMeses,
                Natureza = natureza,
                Data = data,
            };
            return _database.UpdateAsync(history);
        }

        /// <summary>
        /// Keeps Unica, QtdeMeses and Data from the stored row. A missing id leaves item null and
        /// throws here.
        /// </summary>
        public async Task UpdateEntradaValor(int id, string nome, decimal valor, string natureza)
        {
            Entrada item = await _database.Table<Entrada>().Where(x => x.Id == id).FirstOrDefaultAsync();
            var history = new Entrada()
            {
                Id = id,
                Nome = nome,
                Valor = valor,
                Unica = item.Unica,                
                QtdeMeses = item.QtdeMeses,
                Natureza = natureza,
                Data = item.Data
            };
            await _database.UpdateAsync(history);
        }

        /// <summary>
        /// The outer task ends once the stored row is read and copied with its new QtdeMeses. The
        /// write itself is the inner Task returned, so a caller must await that one too to know it
        /// finished. A missing id throws on item.
        /// </summary>
        public async Task<Task> UpdateEntradaParcela(int id, int qtdeParcelas)
        {
            Entrada item = await _database.Table<Entrada>().Where(x => x.Id == id).FirstOrDefaultAsync();
            var history = new Entrada()
            {
                Id = id,
                Nome = item.Nome,
                Valor = item.Valor,
                Unica = item.Unica,
                QtdeMeses = qtdeParcelas,
                Natureza = item.Natureza,
                Data = item.Data
            };
            return _database.UpdateAsync(history);
        }

        /// <summary>
        /// With a missing id, item is null and is still passed to DeleteAsync.
        /// </summary>
        public async Task DeleteEntradaById(int id)
        {
            Entrada item = await _database.Table<Entrada>().Where(x => x.Id == id).FirstOrDefaultAsync();
            await _database.DeleteAsync(item);
        }

        public async Task<List<Entrada>> ConsultaEntradas()
        {
            // Data is text, so rows are ordered by characters, not by date: "10/2023" sorts before
            // "3/2023", and "12/2024" before "3/2023".
            return await _database.Table<Entrada>().OrderBy(x => x.Data).ToListAsync();
        }

        public async Task<Entrada> ConsultaEntradasById(int id)
        {

            return await _database.Table<Entrada>().Where(x => x.Id == id).FirstOrDefaultAsync();


        }

        public async Task<List<Entrada>> ConsultaEntradasByData(int mes, int ano)
        {
            // No zero padding is added: mes 3 and ano 2024 give "3/2024", which matches a row
            // saved as "3/2024" but not one saved as "03/2024".
            string competencia = mes.ToString() + "/" + ano.ToString();
            // Every returned row has Data equal to competencia, so the order among them comes from
            // Nome.
            return await _database.Table<Entrada>().Where(x => x.Data == competencia).OrderBy(x => x.Data).OrderBy(x => x.Nome).ToListAsync();
        }

        public async Task<List<Entrada>> ConsultaEntradasByDataNatureza(int mes, int ano, string natureza)
        {
            string competencia = mes.ToString() + "/" + ano.ToString();
            // A row is returned only when its Data and its Natureza both equal the given texts.
            return await _database.Table<Entrada>().Where(x => x.Data == competencia).Where(x => x.Natureza == natureza).OrderBy(x => x.Data).OrderBy(x => x.Nome).ToListAsync();
        }
        #endregion

        #region CRUD-SAIDAS        

        public Task AddSaida(string nome, decimal valor, bool parcelado, int qtdeMeses, string natureza, string data, bool contaFixa)
        {
            var history = new Saidas()
            {
                Nome = nome,
                Valor = valor,
                Parcelado = parcelado,
                QtdeMeses = qtdeMeses,
                Natureza = natureza,
                Data = data,
                ContaFixa = contaFixa
            };
            // As in AddEntrada, Id 0 lets AutoIncrement choose the key, and data must be the
            // "month/year" text the month queries build.
            return _database.InsertAsync(history); ;
        }

        /// <summary>
        /// All columns, ContaFixa included, are replaced from the arguments for the row matched by
        /// id; contaFixo is written to ContaFixa.
        /// </summary>
        public Task UpdateSaida(int id, string nome, decimal valor, bool parcelado, int qtdeMeses, string natureza, string data, bool contaFixo)
        {
            var item = _database.Table<Saidas>().Where(x => x.Id == id).FirstOrDefaultAsync();
            var history = new Saidas()
            {
                Id = id,
                Nome = nome,
                Valor = valor,
                Parcelado = parcelado,
                QtdeMeses = qtdeMeses,
                Natureza = natureza,
                Data = data,
                ContaFixa = contaFixo
            };
            return _database.UpdateAsync(history);
        }

        /// <summary>
        /// Replaces only Nome, Valor and Natureza. Parcelado, QtdeMeses, Data and ContaFixa are
        /// copied from the stored row, and a missing id leaves item null, so reading it throws.
        /// </summary>
        public async Task UpdateSaidasValor(int id, string nome, decimal valor, string natureza)
        {
            Saidas item = await _database.Table<Saidas>().Where(x => x.Id == id).FirstOrDefaultAsync();
            var history = new Saidas()
            {
                Id = id,
                Nome = nome,
                Valor = valor,
                Parcelado = item.Parcelado,                
                QtdeMeses = item.QtdeMeses,
                Natureza = natureza,
                Data = item.Data,
                ContaFixa = item.ContaFixa
            };
            await _database.UpdateAsync(history);
        }

        /// <summary>
        /// Same two-level result as UpdateEntradaParcela: the outer task covers the read, and the
        /// returned inner task covers the write that changes only QtdeMeses.
        /// </summary>
        public async Task<Task> UpdateSaidasParcela(int id, int qtdeParcelas)
        {
            Saidas item = await _database.Table<Saidas>().Where(x => x.Id == id).FirstOrDefaultAsync();
            var history = new Saidas()
            {
                Id = id,
                Nome = item.Nome,
                Valor = item.Valor,
                Parcelado = item.Parcelado,
                QtdeMeses = qtdeParcelas,
                Natureza = item.Natureza,
                Data = item.Data,
                ContaFixa = item.ContaFixa
            };
            return _database.UpdateAsync(history);
        }

        /// <summary>
        /// A missing id passes null to DeleteAsync.
        /// </summary>
        public async Task DeleteSaidaById(int id)
        {
            Saidas item = await _database.Table<Saidas>().Where(x => x.Id == id).FirstOrDefaultAsync();
            await _database.DeleteAsync(item);
        }

        public async Task<List<Saidas>> ConsultaSaidas()
        {
            return await _database.Table<Saidas>().OrderBy(x => x.Data).ToListAsync();
        }

        public async Task<Saidas> ConsultaSaidasById(int id)
        {

            return await _database.Table<Saidas>().Where(x => x.Id == id).FirstOrDefaultAsync();


        }

        public async Task<List<Saidas>> ConsultaSaidasByData(int mes, int ano)
        {
            // Built the same unpadded way as in ConsultaEntradasByData; for example, mes 11 and
            // ano 2023 give "11/2023".
            string competencia = mes.ToString() + "/" + ano.ToString();
            return await _database.Table<Saidas>().Where(x => x.Data == competencia).OrderBy(x => x.Data).OrderBy(x => x.Nome).ToListAsync();
        }

        public async Task<List<Saidas>> ConsultaSaidasByDataNatureza(int mes, int ano, string natureza)
        {
            string competencia = mes.ToString() + "/" + ano.ToString();
            return await _database.Table<Saidas>().Where(x => x.Data == competencia).Where(x => x.Natureza == natureza).OrderBy(x => x.Data).OrderBy(x => x.Nome).ToListAsync();
        }

        #endregion


        public async Task LimpaBanco()
        {
            // Removes every row from Saidas and then Entrada but keeps the tables, so the instance
            // can keep inserting; Mensal rows are left untouched.
            await _database.DeleteAllAsync<Saidas>();
            await _database.DeleteAllAsync<Entrada>();
        }
    }
}
