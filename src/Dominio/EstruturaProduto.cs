/*
 * A product entry in a listing, held in ListaPaginada.lista.
 */
namespace Dominio
{
    public class EstruturaProduto
    {
        public int ProdutoID { get; set; }
        public string Nome { get; set; }
        public string Url { get; set; }
        public string Imagem { get; set; }
        public string Flag { get; set; }
    }
}
