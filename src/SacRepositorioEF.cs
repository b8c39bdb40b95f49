/*
 * Saves and reads customer service messages, using Deletado for soft deletion. It keeps one
 * Contexto per repository instance, so loaded entities stay tracked between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class SacRepositorioEF : IRepositorio<tb_Sac> 
    {
        private readonly Contexto contexto;

        public SacRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_Sac entidade)
        {
            // For an existing ID, Deletado is also copied from the input, so an update can
            // undelete a message. First throws when no row has that ID.
            if (entidade.SacID > 0)
            {
                var sac = contexto.Sac.First(x => x.SacID == entidade.SacID);

                sac.Nome = entidade.Nome;
                sac.Email = entidade.Email;
                sac.Telefone = entidade.Telefone;
                sac.Assunto = entidade.Assunto;
                sac.Mensagem = entidade.Mensagem;
                sac.Deletado = entidade.Deletado;
            }
            else
            {
                // Only inserts stamp DataCriacao, with local time.
                entidade.DataCriacao = DateTime.Now;
                contexto.Sac.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public void Excluir(tb_Sac entidade)
        {
            var sac = contexto.Sac.First(x => x.SacID == entidade.SacID);
            sac.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_Sac> ListarTodos()
        {
            // Returns a deferred query over undeleted messages, run on enumeration against this
            // instance's context.
            return contexto.Sac.Where(n => !n.Deletado);
        }

        public tb_Sac ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            return contexto.Sac.FirstOrDefault(x => x.SacID == idInt && !x.Deletado);
        }
    }
}
