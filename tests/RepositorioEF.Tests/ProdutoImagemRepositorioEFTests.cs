/*
 * Checks that ProdutoImagemRepositorioEF keeps each product's image orders as a gap-free run 1..n,
 * shifting the other images of the same product when one is inserted, moved or deleted. It also
 * checks that GetFirstImage gives the directory of the image in first position, or an empty string
 * when the product has none.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class ProdutoImagemRepositorioEFTests : BancoDeTestes
    {
        /// <summary>
        /// Every image points at a download row, so one is saved first. Salvar fills
        /// ProdutoImagemID on the object passed in, and that key is returned.
        /// </summary>
        private static int Imagem(int produto, string diretorio, int ordem)
        {
            var downloadID = new DownloadRepositorioEF().SalvarDownload(new tb_Download { Diretorio = diretorio });
            var imagem = new tb_ProdutoImagem { ProdutoID = produto, DownloadID = downloadID, Ordem = ordem };
            new ProdutoImagemRepositorioEF().Salvar(imagem);
            return imagem.ProdutoImagemID;
        }

        private static string Ordem(int produto)
        {
            return string.Join(" ", new ProdutoImagemRepositorioEF().ListarPorProdutoID(produto.ToString()).Select(x => x.ProdutoImagemID + ":" + x.Ordem));
        }

        [Fact]
        public void PosicoesPorProdutoEPrimeiraImagem()
        {
            var i1 = Imagem(1, "/fotos/a.jpg", 1);
            var i2 = Imagem(1, "/fotos/b.jpg", 2);
            var outra = Imagem(2, "/fotos/outra.jpg", 1);
            // Order 1 is already taken, so i1 and i2 move down to 2 and 3. Product 2's image keeps
            // its own order 1.
            var i3 = Imagem(1, "/fotos/c.jpg", 1);
            Assert.Equal($"{i3}:1 {i1}:2 {i2}:3", Ordem(1));
            Assert.Equal("/fotos/c.jpg", new ProdutoImagemRepositorioEF().GetFirstImage(1));

            var imagem = new ProdutoImagemRepositorioEF().ListarPorId(i3.ToString());
            // Moving i3 from 1 to 3 shifts i1 and i2 up by one. Moving it back to 2 then pushes
            // only i2 down to 3.
            imagem.Ordem = 3;
            new ProdutoImagemRepositorioEF().Salvar(imagem);
            Assert.Equal($"{i1}:1 {i2}:2 {i3}:3", Ordem(1));
            imagem.Ordem = 2;
            new ProdutoImagemRepositorioEF().Salvar(imagem);
            Assert.Equal($"{i1}:1 {i3}:2 {i2}:3", Ordem(1));

            // Only the key and product are given. The remaining images close the gap left by i1.
            new ProdutoImagemRepositorioEF().Excluir(new tb_ProdutoImagem { ProdutoImagemID = i1, ProdutoID = 1 });
            Assert.Null(new ProdutoImagemRepositorioEF().ListarPorId(i1.ToString()));
            Assert.Equal($"{i3}:1 {i2}:2", Ordem(1));
            Assert.Equal($"{outra}:1", Ordem(2));
            Assert.Equal("", new ProdutoImagemRepositorioEF().GetFirstImage(0));
            Assert.Equal("", new ProdutoImagemRepositorioEF().GetFirstImage(3));
        }
    }
}
