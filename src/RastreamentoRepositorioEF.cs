/*
 * Saves and reads tracking records that tie an email and an action to a score and a popup contact.
 * Salvar uses the instance's Contexto, while the read methods open separate contexts. Entities
 * they return are therefore not tracked by the context that Salvar saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class RastreamentoRepositorioEF : IRepositorio<tb_Rastreamento> 
    {
        private readonly Contexto contexto;

        public RastreamentoRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_Rastreamento entidade)
        {
            // An update copies the fields onto the stored row and keeps its DataCriacao. An insert
            // stamps DataCriacao with local time.
            if (entidade.RastreamentoID > 0)
            {
                var rastreamento = contexto.Rastreamento.FirstOrDefault(x => x.RastreamentoID == entidade.RastreamentoID);

                rastreamento.Email = entidade.Email;
                rastreamento.Acao = entidade.Acao;
                rastreamento.Guid = entidade.Guid;
                rastreamento.TipoID = entidade.TipoID;
                rastreamento.AcaoID = entidade.AcaoID;
                rastreamento.Score = entidade.Score;
                rastreamento.Pulou = entidade.Pulou;
                rastreamento.PopupContatoID = entidade.PopupContatoID;
            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.Rastreamento.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public void Excluir(tb_Rastreamento entidade)
        {
        }

        public IEnumerable<tb_Rastreamento> ListarTodos()
        {
            // Returns the DbSet of a new context that is not disposed here. The query runs when
            // the caller enumerates it.
            return new Contexto().Rastreamento;
        }

        public tb_Rastreamento ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            // FirstOrDefault executes before the context is disposed, so the caller receives a
            // loaded entity.
            using (var cont = new Contexto())
                return cont.Rastreamento.FirstOrDefault(x => x.RastreamentoID == idInt);
        }
    }
}
