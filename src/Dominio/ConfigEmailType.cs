/*
 * SMTP settings as RetornaDadosSmtpId returns them, with Host, Senha and NomeEnvio trimmed and
 * EmailTemplateID as text or null.
 */
namespace Dominio
{
    public class ConfigEmailType
    {
        public string Host { get; set; }
        public string Email { get; set; }
        public string Senha { get; set; }
        public int Port { get; set; }
        public bool TemSSL { get; set; }
        public bool Implicito { get; set; }
        public string NomeEnvio { get; set; }
        public string EmailTemplateID { get; set; }
    }
}
