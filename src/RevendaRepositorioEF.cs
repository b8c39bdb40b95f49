/*
 * Saves and reads reseller requests, hiding deleted ones through the Deletado flag instead of
 * removing rows. All methods share one Contexto per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class RevendaRepositorioEF : IRepositorio<tb_Revenda> 
    {
        private readonly Contexto contexto;

        public RevendaRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_Revenda entidade)
        {
            // An update also copies Deletado from the input, so Salvar can restore a soft-deleted
            // reseller. First finds the row even when it is deleted, and throws if the ID is
            // absent.
            if (entidade.RevendaID > 0)
            {
                var revenda = contexto.Revenda.First(x => x.RevendaID == entidade.RevendaID);

                revenda.Nome = entidade.Nome;
                revenda.Email = entidade.Email;
                revenda.Telefone = entidade.Telefone;
                revenda.CNPJ = entidade.CNPJ;
                revenda.Mensagem = entidade.Mensagem;
                revenda.Deletado = entidade.Deletado;
            }
            else
            {
                // DataCriacao is set only on insert, with local time.
                entidade.DataCriacao = DateTime.Now;
                contexto.Revenda.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public void Excluir(tb_Revenda entidade)
        {
            var revenda = contexto.Revenda.First(x => x.RevendaID == entidade.RevendaID);
            revenda.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_Revenda> ListarTodos()
        {
            return contexto.Revenda.Where(n => !n.Deletado);
        }

        public tb_Revenda ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            // An unparseable id becomes 0. Deleted rows are never returned.
            return contexto.Revenda.FirstOrDefault(x => x.RevendaID == idInt && !x.Deletado);
        }
    }
}
