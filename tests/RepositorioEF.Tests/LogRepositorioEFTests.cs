/*
 * Checks that LogRepositorioEF adds log rows, that a save carrying an existing LogID overwrites
 * that row, and that GerarLog stores the description, user and complement it is given, leaving
 * them null when they are omitted.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class LogRepositorioEFTests : BancoDeTestes
    {
        [Fact]
        public void SalvarListarEGerarLog()
        {
            new LogRepositorioEF().Salvar(new tb_Log { Descricao = "entrou" });
            // LogID 1 is the row added just before, so this save updates it instead of adding one.
            // That is why four calls leave three rows.
            new LogRepositorioEF().Salvar(new tb_Log { LogID = 1, Descricao = "saiu", UsuarioID = 3 });
            new LogRepositorioEF().GerarLog("Exportou", null, 7, "planilha");
            new LogRepositorioEF().GerarLog("Acessou");

            Assert.Equal("saiu", new LogRepositorioEF().ListarPorId("1").Descricao);
            var gerado = new LogRepositorioEF().ListarPorId("2");
            Assert.Equal(new object[] { "Exportou", 7, "planilha" }, new object[] { gerado.Descricao, gerado.UsuarioID, gerado.Complemento });
            // The third row comes from GerarLog with only a description, so user and complement
            // stay unset.
            var semUsuario = new LogRepositorioEF().ListarPorId("3");
            Assert.Null(semUsuario.UsuarioID);
            Assert.Null(semUsuario.Complemento);
            Assert.Equal(3, new LogRepositorioEF().ListarTodos().Count());
        }
    }
}
