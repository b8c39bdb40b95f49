/*
 * Reads user types, opening and disposing a Contexto inside each read instead of keeping one per
 * instance.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class UsuarioTipoRepositorioEF : IRepositorio<tb_UsuarioTipo>
    {
        public UsuarioTipoRepositorioEF()
        {   }

        public void Salvar(tb_UsuarioTipo entidade)
        {   }

        public void Excluir(tb_UsuarioTipo entidade)
        {   }

        public IEnumerable<tb_UsuarioTipo> ListarTodos()
        {
            using (var cont = new Contexto())
                return cont.UsuariosTipo.ToList();
        }

        public tb_UsuarioTipo ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            // FirstOrDefault executes inside the using block. An unparseable id becomes 0, which
            // yields null unless a type has ID 0.
            using (var cont = new Contexto())
                return cont.UsuariosTipo.FirstOrDefault(x => x.UsuarioTipoID == idInt);
        }
    }
}
