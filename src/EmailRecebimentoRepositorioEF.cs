/*
 * Stores recipient addresses grouped by email type, using Deletado for soft deletion. It also
 * picks both the recipients and the SMTP configuration for a message of a given type.
 * EmailsRecebimentoSend combines this repository with the type and sender repositories, each
 * created fresh, so every lookup opens its own Contexto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class EmailRecebimentoRepositorioEF : IRepositorio<tb_EmailRecebimento> 
    {
        private readonly Contexto contexto;

        public EmailRecebimentoRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_EmailRecebimento entidade)
        {
            if (entidade.EmailRecebimentoID > 0)
            {
                var recebimento = contexto.EmailRecebimento.First(x => x.EmailRecebimentoID == entidade.EmailRecebimentoID);

                recebimento.EmailTipoID = entidade.EmailTipoID;
                recebimento.Email = entidade.Email;
            }
            else
            {
                entidade.Deletado = false;
                contexto.EmailRecebimento.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public void Excluir(tb_EmailRecebimento entidade)
        {
            var recebimento = contexto.EmailRecebimento.First(x => x.EmailRecebimentoID == entidade.EmailRecebimentoID);
            recebimento.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_EmailRecebimento> ListarTodos()
        {
            return contexto.EmailRecebimento.Where(n => !n.Deletado);
        }

        public tb_EmailRecebimento ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            return contexto.EmailRecebimento.FirstOrDefault(x => x.EmailRecebimentoID == idInt && !x.Deletado);
        }

        /// <summary>
        /// When no undeleted recipients exist, it returns null and sets smtp to null. Otherwise
        /// smtp can still be null if the chosen sender configuration is missing or soft-deleted.
        /// </summary>
        public IEnumerable<tb_EmailRecebimento> EmailsRecebimentoSend(int emailTipoID, out ConfigEmailType smtp)
        {
            IEnumerable<tb_EmailRecebimento> emails = new EmailRecebimentoRepositorioEF().ListarTodos();
            if (emails.Count() > 0)
            {
                // The sender ID defaults to 1. A type matching emailTipoID supplies its
                // EmailEnvioID; failing that, the lowest EmailEnvioID among all types is used. For
                // example, types with sender IDs 4 and 2 give 2.
                int idSmtp = 1;
                if (new EmailTipoRepositorioEF().ListarTodos().Count(x=>x.EmailTipoID == emailTipoID) > 0)
                    idSmtp = new EmailTipoRepositorioEF().ListarTodos().Where(x=>x.EmailTipoID == emailTipoID).FirstOrDefault().EmailEnvioID;
                else if (new EmailTipoRepositorioEF().ListarTodos().Count() > 0)
                    idSmtp = new EmailTipoRepositorioEF().ListarTodos().OrderBy(x => x.EmailEnvioID).FirstOrDefault().EmailEnvioID;

                smtp = new EmailEnvioRepositorioEF().RetornaDadosSmtpId(idSmtp);

                // Recipients fall back to type 1 when none have the requested type, so a request
                // for type 3 with no type 3 recipients returns the type 1 recipients.
                if (emails.Count(x=>x.EmailTipoID == emailTipoID) > 0)
                    emails = emails.Where(x=>x.EmailTipoID == emailTipoID);
                else
                    emails = emails.Where(x=>x.EmailTipoID == 1);

                // The result is a deferred query, evaluated again on each enumeration.
                return emails;
            }
            else
            {
                smtp = null;
                return null;
            }
        }
    }
}
