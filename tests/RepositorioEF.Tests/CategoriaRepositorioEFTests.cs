/*
 * Checks CategoriaRepositorioEF on fresh tables from BancoDeTestes. The tests cover the ordering
 * rules for Ordem across insert, move and delete, and check that ListarPorId returns null for
 * deleted, absent and non-numeric IDs. They also check that ListaCategoria pages only the
 * published products of one category, twelve to a page.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class CategoriaRepositorioEFTests : BancoDeTestes
    {
        /// <summary>
        /// Renders the listing as name plus Ordem, as in "A1 D2 B3 C4", so a single string
        /// comparison checks both the sequence and the numbers.
        /// </summary>
        private static string Ordem()
        {
            return string.Join(" ", new CategoriaRepositorioEF().ListarTodos().Select(x => x.Nome + x.Ordem));
        }

        [Fact]
        public void InserirEmPosicaoOcupadaDeslocaAsSeguintes()
        {
            // D is saved at occupied position 2, which pushes B to 3 and C to 4.
            foreach (var (nome, ordem) in new[] { ("A", 1), ("B", 2), ("C", 3), ("D", 2) })
                new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = nome, Ordem = ordem });

            Assert.Equal("A1 D2 B3 C4", Ordem());
        }

        [Fact]
        public void MoverExcluirEListarPorId()
        {
            // Every category is saved with Ordem 9. The assertion after the move shows they end up
            // numbered 1 to 5 in insertion order.
            foreach (var nome in new[] { "A", "B", "C", "D", "E" })
                new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = nome, Ordem = 9 });

            var b = new CategoriaRepositorioEF().ListarPorId("2");
            // Moving B from 2 to 5 shifts C, D and E back by one.
            b.Ordem = 5;
            new CategoriaRepositorioEF().Salvar(b);
            Assert.Equal("A1 C2 D3 E4 B5", Ordem());

            // Moving B back to 2 shifts them forward again.
            b.Ordem = 2;
            new CategoriaRepositorioEF().Salvar(b);
            Assert.Equal("A1 B2 C3 D4 E5", Ordem());

            // Only the ID is needed. Deleting C moves D from 4 to 3 and E from 5 to 4.
            new CategoriaRepositorioEF().Excluir(new tb_Categoria { CategoriaID = 3 });
            Assert.Equal("A1 B2 D3 E4", Ordem());
            Assert.Null(new CategoriaRepositorioEF().ListarPorId("3"));
            Assert.Null(new CategoriaRepositorioEF().ListarPorId("99"));
            // A non-numeric ID yields null rather than an error.
            Assert.Null(new CategoriaRepositorioEF().ListarPorId("abc"));
        }

        [Fact]
        public void ListaCategoriaPaginaOsProdutosPublicados()
        {
            new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = "Canetas", SEUrl = "canetas", Ordem = 1 });
            new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = "Lapis", SEUrl = "lapis", Ordem = 2 });
            // The products are inserted in reverse from P13 to P01, and the listing is expected in
            // the opposite order.
            for (int i = 13; i >= 1; i--)
                new ProdutoRepositorioEF().Salvar(new tb_Produto { CategoriaID = 1, Nome = "P" + i.ToString("00"), SEUrl = "p" + i, Publicado = true, Ordem = 1 });
            // Both the unpublished P00 and the product from category 2 must be left out of the
            // listing.
            new ProdutoRepositorioEF().Salvar(new tb_Produto { CategoriaID = 1, Nome = "P00", Publicado = false, Ordem = 1 });
            new ProdutoRepositorioEF().Salvar(new tb_Produto { CategoriaID = 2, Nome = "L01", Publicado = true, Ordem = 1 });

            var pagina = new CategoriaRepositorioEF().ListaCategoria("1");

            Assert.Equal("Canetas", pagina.Nome);
            Assert.Equal(Enumerable.Range(1, 13).Select(i => "P" + i.ToString("00")), pagina.Itens.Select(x => x.Nome));
            Assert.Equal("/canetas/p1", pagina.Itens[0].Url);
            // Twelve items fit on a page: items 1 and 12 are on page 1 and item 13 is on page 2.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { pagina.Itens[0].nPagina, pagina.Itens[11].nPagina, pagina.Itens[12].nPagina });
            Assert.Equal(2, pagina.qPaginas);

            // Deleting the 13th item leaves 12, which fit on one page.
            new ProdutoRepositorioEF().Excluir(new tb_Produto { ProdutoID = pagina.Itens[12].ProdutoID });
            Assert.Equal(1, new CategoriaRepositorioEF().ListaCategoria("1").qPaginas);

            // An empty ID gives null Itens and zero pages, and so does an unknown ID.
            var vazia = new CategoriaRepositorioEF().ListaCategoria("");
            Assert.Null(vazia.Itens);
            Assert.Equal(0, vazia.qPaginas);
            Assert.Null(new CategoriaRepositorioEF().ListaCategoria("99").Itens);
        }
    }
}
