/*
 * Checks DownloadRepositorioEF. SalvarDownload returns the ID, updates when it is given one, and
 * UrlPorId returns the stored Diretorio.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class DownloadRepositorioEFTests : BancoDeTestes
    {
        [Fact]
        public void SalvarUrlPorIdEExcluir()
        {
            new DownloadRepositorioEF().Salvar(new tb_Download { Diretorio = "/arquivos/a.pdf", Extension = "pdf" });
            var id = new DownloadRepositorioEF().SalvarDownload(new tb_Download { Diretorio = "/arquivos/b.pdf", Extension = "pdf" });
            // The same ID updates row 2 in place, so the table still holds two rows.
            new DownloadRepositorioEF().SalvarDownload(new tb_Download { DownloadID = id, Diretorio = "/arquivos/c.zip", Extension = "zip" });

            Assert.Equal(2, id);
            Assert.Equal("/arquivos/c.zip", new DownloadRepositorioEF().UrlPorId("2"));
            Assert.Equal("zip", new DownloadRepositorioEF().ListarPorId("2").Extension);

            // After deleting row 1, only row 2 is listed.
            new DownloadRepositorioEF().Excluir(new tb_Download { DownloadID = 1 });
            Assert.Null(new DownloadRepositorioEF().ListarPorId("1"));
            Assert.Single(new DownloadRepositorioEF().ListarTodos());
        }
    }
}
