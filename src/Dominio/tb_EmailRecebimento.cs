namespace Dominio
{
    /// <summary>
    /// A recipient address for one email type, returned by EmailsRecebimentoSend.
    /// </summary>
    public class tb_EmailRecebimento
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int EmailRecebimentoID { get; set; }
        public int EmailTipoID { get; set; }
        public string Email { get; set; }
        public bool Deletado { get; set; }
    }
}
