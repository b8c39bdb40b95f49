/*
 * The sending address that GetEmailEnvio finds for a template.
 */
namespace Dominio
{
    public class EmailEnvioTemplate
    {
        public int EmailEnvioID { get; set; }
        public string EmailEnvio { get; set; }
    }
}
