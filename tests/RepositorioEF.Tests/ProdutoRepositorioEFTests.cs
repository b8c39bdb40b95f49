/*
 * Checks ProdutoRepositorioEF on products that all belong to one category. It covers order
 * shifting on save and delete, detail urls built from category and product SEUrl, and paged search
 * over published products by name. It also covers related products found from either side of a
 * ProdutoRelacionado link.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class ProdutoRepositorioEFTests : BancoDeTestes
    {
        /// <summary>
        /// Every product goes into category 1, which the constructor creates, with its SEUrl set to
        /// the lower-cased name.
        /// </summary>
        private static void Produto(string nome, bool publicado = true, int ordem = 1)
        {
            new ProdutoRepositorioEF().Salvar(new tb_Produto { CategoriaID = 1, Nome = nome, SEUrl = nome.ToLower(), Publicado = publicado, Ordem = ordem });
        }

        /// <summary>
        /// Sorts by Ordem so the string shows each name next to its current position, e.g. "A1 D2
        /// B3 C4".
        /// </summary>
        private static string Ordem()
        {
            return string.Join(" ", new ProdutoRepositorioEF().ListarTodos().OrderBy(x => x.Ordem).Select(x => x.Nome + x.Ordem));
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with category 1,
        /// "canetas", in place.
        /// </summary>
        public ProdutoRepositorioEFTests()
        {
            new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = "Canetas", SEUrl = "canetas", Ordem = 1 });
        }

        [Fact]
        public void SalvarMoverExcluirEUrlDetalhe()
        {
            Produto("A", ordem: 1);
            Produto("B", ordem: 2);
            Produto("C", ordem: 3);
            // D asks for position 2, so B and C move down: A1 D2 B3 C4.
            Produto("D", ordem: 2);
            Assert.Equal("A1 D2 B3 C4", Ordem());

            var a = new ProdutoRepositorioEF().ListarPorId("1");
            // A moving from 1 to 3 lifts D and B up by one, giving D1 B2 A3 C4. Moving it back
            // restores the first order.
            a.Ordem = 3;
            new ProdutoRepositorioEF().Salvar(a);
            Assert.Equal("D1 B2 A3 C4", Ordem());
            a.Ordem = 1;
            new ProdutoRepositorioEF().Salvar(a);
            Assert.Equal("A1 D2 B3 C4", Ordem());

            // ProdutoID 4 is D. Deleting it closes the gap, so B and C return to 2 and 3.
            new ProdutoRepositorioEF().Excluir(new tb_Produto { ProdutoID = 4 });
            Assert.Equal("A1 B2 C3", Ordem());
            Assert.Null(new ProdutoRepositorioEF().ListarPorId("4"));
            // The detail url joins the category SEUrl and the product SEUrl: "/canetas" + "/b".
            Assert.Equal("/canetas/b", new ProdutoRepositorioEF().UrlDetalhe(2));
        }

        [Fact]
        public void ListaPaginacaoBuscaPorPalavraEmPaginasDeDoze()
        {
            // Names alternate between upper and lower case, so the search is expected to ignore
            // case. The unpublished "caneta oculta" and "Lapis" must not match.
            for (int i = 1; i <= 14; i++)
                Produto((i % 2 == 0 ? "Caneta " : "CANETA ") + i.ToString("00"));
            Produto("caneta oculta", publicado: false);
            Produto("Lapis");

            // The search term is trimmed and case-insensitive. Its 14 matches fill one page of
            // twelve and leave two for page 2.
            var pagina1 = new ProdutoRepositorioEF().ListaPaginacao(1, " caneta ");
            var pagina2 = new ProdutoRepositorioEF().ListaPaginacao(2, "CANETA");

            Assert.Equal(2, pagina1.qPaginas);
            Assert.Equal(Enumerable.Range(1, 12).Select(i => i.ToString("00")), pagina1.lista.Select(x => x.Nome.Substring(7)));
            Assert.Equal(new[] { "Caneta 13", "Caneta 14" }.Select(x => x.ToUpper()), pagina2.lista.Select(x => x.Nome.ToUpper()));
            Assert.Equal(2, pagina2.nPagina);
            Assert.Equal("/canetas/caneta 14", pagina2.lista[1].Url);
            var nada = new ProdutoRepositorioEF().ListaPaginacao(1, "borracha");
            // No matches give zero pages and an empty list.
            Assert.Equal(0, nada.qPaginas);
            Assert.Empty(nada.lista);
        }

        [Fact]
        public void ProdutosRelacionadosDosDoisLadosDoVinculo()
        {
            foreach (var nome in new[] { "A", "B", "C", "D", "E", "F" })
                Produto(nome, publicado: nome != "D");
            // Links run in both directions. The pair (1, 3) appears twice, and product 5 is
            // deleted afterwards while its link to 1 stays.
            foreach (var (produto, relacao) in new[] { (1, 3), (2, 1), (1, 4), (5, 1), (1, 3) })
                new ProdutoRelacionadoRepositorioEF().Salvar(new tb_ProdutoRelacionado { ProdutoID = produto, RelacaoProdutoID = relacao });
            new ProdutoRepositorioEF().Excluir(new tb_Produto { ProdutoID = 5 });

            // Product 1 is linked to B (from 2's side), C (twice), D and E. D is unpublished and E
            // deleted, so only B and C remain, each once.
            var relacionados = new ProdutoRepositorioEF().ProdutosRelacionados("1");

            Assert.Equal(new[] { "B", "C" }, relacionados.Select(x => x.Nome));
            Assert.Equal("/canetas/b", relacionados[0].Url);
            // Only F is offered: A is product 1 itself, B, C and D are linked to it, and E was
            // deleted.
            Assert.Equal(new[] { "F" }, new ProdutoRepositorioEF().ListarTodosPossiveisRelacionadosDdl("1").Select(x => x.Nome));
            // All five link rows involve product 1 on one side or the other, including the
            // duplicate and the link to the deleted E.
            Assert.Equal(5, new ProdutoRelacionadoRepositorioEF().ListarPorProdutoID("1").Count());
            Assert.Single(new ProdutoRelacionadoRepositorioEF().ListarPorProdutoID("2"));

            // Link 2 now joins F to 1 instead of B. Deleting link 5 removes one copy of (1, 3),
            // but C stays related through link 1.
            new ProdutoRelacionadoRepositorioEF().Salvar(new tb_ProdutoRelacionado { ProdutoRelacionadoID = 2, ProdutoID = 6, RelacaoProdutoID = 1 });
            new ProdutoRelacionadoRepositorioEF().Excluir(new tb_ProdutoRelacionado { ProdutoRelacionadoID = 5 });
            Assert.Equal(new[] { "C", "F" }, new ProdutoRepositorioEF().ProdutosRelacionados("1").Select(x => x.Nome));
            Assert.Null(new ProdutoRelacionadoRepositorioEF().ListarPorId("5"));
        }
    }
}
