/*
 * Manages newsletter subscribers with soft delete through one per-instance Contexto. Salvar
 * updates an existing row or inserts a row stamped with the current time. Excluir flags the row,
 * and the read methods hide flagged rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio.contrato;
using Dominio;

namespace RepositorioEF
{
    public class NewsletterBlogRepositorioEF : IRepositorio<tb_NewsletterBlog>
    {
        private readonly Contexto contexto;

        public NewsletterBlogRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_NewsletterBlog entidade)
        {

            if (entidade.NewsletterBlogID > 0)
            {

                // The lookup is not filtered by Deletado, so a soft-deleted subscriber can still
                // be found here and updated.
                var anterior = contexto.NewsletterBlog.First(x => x.NewsletterBlogID == entidade.NewsletterBlogID);

                anterior.Nome = entidade.Nome;
                anterior.Email = entidade.Email;
                // This save also copies Deletado, so it can restore a deleted subscriber or delete
                // one, unlike the other blog repositories.
                anterior.Deletado = entidade.Deletado;

            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.NewsletterBlog.Add(entidade);
            }

            contexto.SaveChanges();

        }

        public void Excluir(tb_NewsletterBlog entidade)
        {
            var assinante = contexto.NewsletterBlog.First(x => x.NewsletterBlogID == entidade.NewsletterBlogID);
            // This is a soft delete, so the row stays in the table.
            assinante.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_NewsletterBlog> ListarTodos()
        {
            return contexto.NewsletterBlog.Where(n => !n.Deletado);
        }

        public tb_NewsletterBlog ListarPorId(string id)
        {
            // A non-numeric id becomes 0 and is matched as such.
            int idInt; int.TryParse(id, out idInt);
            return contexto.NewsletterBlog.FirstOrDefault(x => x.NewsletterBlogID == idInt && !x.Deletado);
        }
    }
}
