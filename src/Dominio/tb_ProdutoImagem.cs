namespace Dominio
{
    /// <summary>
    /// Links a product to an uploaded image through DownloadID, in Ordem sequence.
    /// </summary>
    public class tb_ProdutoImagem
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int ProdutoImagemID { get; set; }
        public int ProdutoID { get; set; }
        public int DownloadID { get; set; }
        public int Ordem { get; set; }
    }
}
