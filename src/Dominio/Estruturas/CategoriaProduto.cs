/*
 * A product item on a category page, where nPagina is the number of the page it falls on.
 */
namespace Dominio.Estruturas
{
    public class CategoriaProduto
    {
        public int ProdutoID { get; set; }
        public string Nome { get; set; }
        public string Url { get; set; }
        public string Imagem { get; set; }
        public string Flag { get; set; }
        public int nPagina { get; set; }
    }
}
