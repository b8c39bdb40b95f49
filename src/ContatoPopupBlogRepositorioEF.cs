/*
 * Keeps blog popup contact records through one Contexto that the constructor creates and every
 * method reuses. Salvar and SalvarRetorno share the same logic: they update Nome and Email of an
 * existing row or insert a new row stamped with the current time. SalvarRetorno also returns the
 * key. Excluir only flags rows as Deletado, and both read methods leave flagged rows out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio.contrato;
using Dominio;

namespace RepositorioEF
{
    public class ContatoPopupBlogRepositorioEF : IRepositorio<tb_ContatoPopupBlog>
    {
        private readonly Contexto contexto;

        public ContatoPopupBlogRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_ContatoPopupBlog entidade)
        {

            // An ID above zero selects update and zero or less selects insert; First throws if no
            // row has that ID, deleted rows included.
            if (entidade.ContatoPopupBlogID > 0)
            {

                var anterior = contexto.ContatoPopupBlog.First(x => x.ContatoPopupBlogID == entidade.ContatoPopupBlogID);

                anterior.Nome = entidade.Nome;
                anterior.Email = entidade.Email;

            }
            else
            {
                // DataCriacao is set only on insert, so later updates keep the original creation
                // time.
                entidade.DataCriacao = DateTime.Now;
                contexto.ContatoPopupBlog.Add(entidade);
            }

            contexto.SaveChanges();

        }

        public int SalvarRetorno(tb_ContatoPopupBlog entidade)
        {

            if (entidade.ContatoPopupBlogID > 0)
            {

                var anterior = contexto.ContatoPopupBlog.First(x => x.ContatoPopupBlogID == entidade.ContatoPopupBlogID);

                anterior.Nome = entidade.Nome;
                anterior.Email = entidade.Email;

            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.ContatoPopupBlog.Add(entidade);
            }

            // The update path needs no Attach because the row was loaded by, and is tracked in,
            // this same context.
            contexto.SaveChanges();

            // For a store-generated key, EF writes the new ID into the added entity during
            // SaveChanges, so an insert returns the new ID and an update returns the one passed
            // in.
            return entidade.ContatoPopupBlogID;

        }

        public void Excluir(tb_ContatoPopupBlog entidade)
        {
            var contato = contexto.ContatoPopupBlog.First(x => x.ContatoPopupBlogID == entidade.ContatoPopupBlogID);
            // The row stays in the table; ListarTodos and ListarPorId then skip it.
            contato.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_ContatoPopupBlog> ListarTodos()
        {
            return contexto.ContatoPopupBlog.Where(n => !n.Deletado);
        }

        public tb_ContatoPopupBlog ListarPorId(string id)
        {
            // A non-numeric id leaves idInt at 0, so the lookup searches for ID 0.
            int idInt; int.TryParse(id, out idInt);
            return contexto.ContatoPopupBlog.FirstOrDefault(x => x.ContatoPopupBlogID == idInt && !x.Deletado);
        }

    }
}
