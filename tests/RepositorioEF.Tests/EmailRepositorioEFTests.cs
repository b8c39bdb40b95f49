/*
 * Checks the email repositories: sending servers, recipients grouped by email type, and the server
 * chosen for each type and template.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class EmailRepositorioEFTests : BancoDeTestes
    {
        /// <summary>
        /// Pads Senha, Smtp and NomeParaEnvio with spaces so the assertions can show they come back
        /// trimmed.
        /// </summary>
        private static void Servidor(string email, int? template = null)
        {
            new EmailEnvioRepositorioEF().Salvar(new tb_EmailEnvio { Email = email, Senha = " x ", Smtp = " smtp." + email + " ", Porta = 587, NomeParaEnvio = " Loja ", TemSSL = true, EmailTemplateID = template });
        }

        [Fact]
        public void ServidoresDeEnvio()
        {
            // The servers get IDs 1 to 3 in this order.
            Servidor("a@loja", 5);
            Servidor("b@loja");
            Servidor("c@loja");
            // Updating server 2 without a template leaves its EmailTemplateID null.
            new EmailEnvioRepositorioEF().Salvar(new tb_EmailEnvio { EmailEnvioID = 2, Email = "d@loja", Senha = "y", Smtp = "smtp.d", NomeParaEnvio = "D" });
            // After this delete, RetornaDadosSmtpId(3) returns null, just as it does for the
            // absent ID 9.
            new EmailEnvioRepositorioEF().Excluir(new tb_EmailEnvio { EmailEnvioID = 3 });

            var smtp = new EmailEnvioRepositorioEF().RetornaDadosSmtpId(1);
            // The padded " smtp.a@loja " is returned as "smtp.a@loja", Implicito defaults to
            // false, and template 5 is returned as "5".
            Assert.Equal(new object[] { "smtp.a@loja", "a@loja", "x", 587, true, false, "Loja", "5" }, new object[] { smtp.Host, smtp.Email, smtp.Senha, smtp.Port, smtp.TemSSL, smtp.Implicito, smtp.NomeEnvio, smtp.EmailTemplateID });
            Assert.Null(new EmailEnvioRepositorioEF().RetornaDadosSmtpId(2).EmailTemplateID);
            Assert.Equal("smtp.d", new EmailEnvioRepositorioEF().RetornaDadosSmtpId(2).Host);
            Assert.Null(new EmailEnvioRepositorioEF().RetornaDadosSmtpId(3));
            Assert.Null(new EmailEnvioRepositorioEF().RetornaDadosSmtpId(9));
            Assert.Equal(new[] { "a@loja", "d@loja" }, new EmailEnvioRepositorioEF().ListarTodos().Select(x => x.Email));
        }

        [Fact]
        public void DestinatariosETiposDeEmail()
        {
            Servidor("a@loja");
            Servidor("b@loja");
            Servidor("c@loja");
            ConfigEmailType smtp;
            // With no email types yet, the method returns null and sets smtp to null.
            Assert.Null(new EmailRecebimentoRepositorioEF().EmailsRecebimentoSend(1, out smtp));
            Assert.Null(smtp);

            using (var contexto = new Contexto())
            {
                // Type 1 uses server 3 with Ordem 2, and type 2 uses server 2 with Ordem 1.
                contexto.EmailTipo.Add(new tb_EmailTipo { EmailEnvioID = 3, Ordem = 2 });
                contexto.EmailTipo.Add(new tb_EmailTipo { EmailEnvioID = 2, Ordem = 1 });
                contexto.SaveChanges();
            }
            foreach (var (tipo, email) in new[] { (1, "r1@loja"), (2, "r2@loja"), (2, "x@loja") })
                new EmailRecebimentoRepositorioEF().Salvar(new tb_EmailRecebimento { EmailTipoID = tipo, Email = email });
            // Recipient 2 becomes r3@loja and recipient 3, x@loja, is deleted, which leaves type 2
            // with only r3@loja.
            new EmailRecebimentoRepositorioEF().Salvar(new tb_EmailRecebimento { EmailRecebimentoID = 2, EmailTipoID = 2, Email = "r3@loja" });
            new EmailRecebimentoRepositorioEF().Excluir(new tb_EmailRecebimento { EmailRecebimentoID = 3 });

            // Types are listed by Ordem, so type 2 comes before type 1.
            Assert.Equal(new[] { 2, 1 }, new EmailTipoRepositorioEF().ListarTodos().Select(x => x.EmailTipoID));
            Assert.Null(new EmailRecebimentoRepositorioEF().ListarPorId("3"));
            // Each case pairs a type with the single recipient and server expected. Type 9 has no
            // row, yet r1@loja and b@loja are expected for it.
            foreach (var (tipo, destinatario, servidor) in new[] { (1, "r1@loja", "c@loja"), (2, "r3@loja", "b@loja"), (9, "r1@loja", "b@loja") })
            {
                var emails = new EmailRecebimentoRepositorioEF().EmailsRecebimentoSend(tipo, out smtp);
                Assert.Equal(new[] { destinatario }, emails.Select(x => x.Email));
                Assert.Equal(servidor, smtp.Email);
            }
        }

        [Fact]
        public void TemplatesEEnderecoDeEnvio()
        {
            new EmailTemplateRepositorioEF().Salvar(new tb_EmailTemplate { Nome = "Pedido" });
            var criado = new EmailTemplateRepositorioEF().ListarPorId("1").DataCriacao;
            // No server refers to the template yet, so EmailEnvio is null.
            Assert.Null(new EmailTemplateRepositorioEF().GetEmailEnvio(1).EmailEnvio);

            // An update by ID: the new name and download IDs are stored while DataCriacao stays as
            // it was.
            new EmailTemplateRepositorioEF().Salvar(new tb_EmailTemplate { EmailTemplateID = 1, Nome = "Compra", TopoDownloadID = 4, RodapeDownloadID = 5, Deletado = true });
            var template = new EmailTemplateRepositorioEF().ListarPorId("1");
            Assert.Equal(new object[] { "Compra", 4, 5, criado }, new object[] { template.Nome, template.TopoDownloadID, template.RodapeDownloadID, template.DataCriacao });

            Servidor("a@loja");
            // Server b@loja, with ID 2, is tied to template 1.
            Servidor("b@loja", 1);
            Assert.Equal("b@loja", new EmailTemplateRepositorioEF().GetEmailEnvio(1).EmailEnvio);
            // Template 2 has no server, and the test expects EmailEnvioID 1 for it.
            Assert.Equal(1, new EmailTemplateRepositorioEF().GetEmailEnvio(2).EmailEnvioID);

            // After Excluir, ListarTodos returns nothing.
            new EmailTemplateRepositorioEF().Excluir(template);
            Assert.Empty(new EmailTemplateRepositorioEF().ListarTodos());
        }
    }
}
