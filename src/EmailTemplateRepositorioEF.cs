/*
 * Manages email templates with soft delete and resolves which sender address a template uses.
 * Writes and reads go through the Contexto that each instance creates. GetEmailEnvio reads sender
 * records through a separate EmailEnvioRepositorioEF with its own context. It falls back to the
 * first sender record when none is tied to the requested template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio.contrato;
using Dominio;

namespace RepositorioEF
{
    public class EmailTemplateRepositorioEF : IRepositorio<tb_EmailTemplate>
    {
        private readonly Contexto contexto;

        public EmailTemplateRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_EmailTemplate entidade)
        {

            // An update copies only Nome and the top and footer download IDs, so Deletado and
            // DataCriacao keep their stored values.
            if (entidade.EmailTemplateID > 0)
            {

                var anterior = contexto.EmailTemplate.First(x => x.EmailTemplateID == entidade.EmailTemplateID);

                anterior.Nome = entidade.Nome;
                anterior.TopoDownloadID = entidade.TopoDownloadID;
                anterior.RodapeDownloadID = entidade.RodapeDownloadID;

            }
            else
            {
                // A new template always starts as not deleted, whatever the caller passed.
                entidade.Deletado = false;
                entidade.DataCriacao = DateTime.Now;
                contexto.EmailTemplate.Add(entidade);
            }

            contexto.SaveChanges();

        }

        public void Excluir(tb_EmailTemplate entidade)
        {
            var template = contexto.EmailTemplate.First(x => x.EmailTemplateID == entidade.EmailTemplateID);
            
            template.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_EmailTemplate> ListarTodos()
        {
            return contexto.EmailTemplate.Where(n => !n.Deletado);
        }

        public tb_EmailTemplate ListarPorId(string id)
        {
            int idInt; int.TryParse(id, out idInt);
            return contexto.EmailTemplate.FirstOrDefault(x => x.EmailTemplateID == idInt && !x.Deletado);
        }

        public EmailEnvioTemplate GetEmailEnvio(int id)
        {

            EmailEnvioTemplate Email = new EmailEnvioTemplate();

            IEnumerable<tb_EmailEnvio> M_Emails = new EmailEnvioRepositorioEF().ListarTodos();

            // With no sender records at all, the method returns an EmailEnvioTemplate whose fields
            // keep their defaults.
            if (M_Emails.Count() > 0)
            {
                // The first record returned becomes the default sender, with no ordering applied.
                Email.EmailEnvioID = M_Emails.FirstOrDefault().EmailEnvioID;
                Email.EmailEnvio = M_Emails.FirstOrDefault().Email;

                // The default is replaced by a sender whose EmailTemplateID equals id. For
                // example, with records A (template 2) and B (template 5), id 5 yields B and id 7
                // yields whichever of the two comes back first.
                M_Emails = M_Emails.Where(x => x.EmailTemplateID == id);

                if (M_Emails.Count() > 0)
                {
                    Email.EmailEnvioID = M_Emails.FirstOrDefault().EmailEnvioID;
                    Email.EmailEnvio = M_Emails.FirstOrDefault().Email;
                }
            }
            return Email;
        }
    }
}
