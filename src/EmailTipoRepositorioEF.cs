/*
 * Reads email types, each linked to a sender configuration through EmailEnvioID, using one
 * Contexto per instance.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class EmailTipoRepositorioEF : IRepositorio<tb_EmailTipo> 
    {
        private readonly Contexto contexto;

        public EmailTipoRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_EmailTipo entidade)
        {
        }

        public void Excluir(tb_EmailTipo entidade)
        {
        }

        public IEnumerable<tb_EmailTipo> ListarTodos()
        {
            // ToList loads all rows before sorting, so the ordering by Ordem and any later filter
            // run in memory.
            return contexto.EmailTipo.ToList().OrderBy(x => x.Ordem); 
        }

        public tb_EmailTipo ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            return contexto.EmailTipo.FirstOrDefault(x => x.EmailTipoID == idInt);
        }
    }
}
