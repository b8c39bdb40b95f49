using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;

namespace RepositorioEF.Tests
{
    /// <summary>
    /// Each test class derives from this: every test starts on empty tables made from
    /// src/schema.sql, in the SQLite file that ConexaoDB names.
    /// </summary>
    public abstract class BancoDeTestes
    {
        protected BancoDeTestes()
        {
            var conexao = ConfigurationManager.ConnectionStrings["ConexaoDB"].ConnectionString;
            var arquivo = new SQLiteConnectionStringBuilder(conexao).DataSource;

            File.Delete(arquivo);

            using (var banco = new SQLiteConnection(conexao))
            using (var comando = banco.CreateCommand())
            {
                banco.Open();
                comando.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
                comando.ExecuteNonQuery();
            }
        }
    }
}
