using System;

namespace Dominio
{
    /// <summary>
    /// A reseller request. A save by ID takes Deletado from the object given, so it can hide or
    /// restore the row.
    /// </summary>
    public class tb_Revenda
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int RevendaID { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string CNPJ { get; set; }
        public string Mensagem { get; set; }
        public bool Deletado { get; set; }
        public DateTime DataCriacao { get; set; }
    }
}
