using System;

namespace Dominio
{
    /// <summary>
    /// A named email template. Saving again by ID keeps DataCriacao.
    /// </summary>
    public class tb_EmailTemplate
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int EmailTemplateID { get; set; }
        public string Nome { get; set; }
        public int TopoDownloadID { get; set; }
        public int RodapeDownloadID { get; set; }
        /// <summary>
        /// In the tests, a save with this set still leaves the template found by ListarPorId.
        /// </summary>
        public bool Deletado { get; set; }
        public DateTime DataCriacao { get; set; }
    }
}
