namespace Dominio
{
    /// <summary>
    /// Pairs a product with a related product, both given by ID.
    /// </summary>
    public class tb_ProdutoRelacionado
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int ProdutoRelacionadoID { get; set; }
        public int ProdutoID { get; set; }
        public int RelacaoProdutoID { get; set; }
    }
}
