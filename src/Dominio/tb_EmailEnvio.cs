/*
 * A sending SMTP server, read back as ConfigEmailType.
 */
namespace Dominio
{
    public class tb_EmailEnvio
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int EmailEnvioID { get; set; }
        /// <summary>
        /// Null when the server is tied to no template.
        /// </summary>
        public int? EmailTemplateID { get; set; }
        public string Email { get; set; }
        public string Senha { get; set; }
        /// <summary>
        /// Trimmed when read back, so " smtp.a " is returned as "smtp.a".
        /// </summary>
        public string Smtp { get; set; }
        public int Porta { get; set; }
        public string NomeParaEnvio { get; set; }
        public bool TemSSL { get; set; }
        public bool Implicito { get; set; }
        public bool Deletado { get; set; }
    }
}
