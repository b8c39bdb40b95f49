/*
 * Stores links between two products (ProdutoID and RelacaoProdutoID) with hard deletes. Salvar and
 * Excluir use the Contexto that each instance creates. The read methods each open a new Contexto.
 * ListarPorProdutoID treats a link as belonging to both of its products.
 */
using System.Collections.Generic;
using System.Linq;
using Dominio.contrato;
using Dominio;
using System.Drawing.Imaging;

namespace RepositorioEF
{
    public class ProdutoRelacionadoRepositorioEF : IRepositorio<tb_ProdutoRelacionado>
    {
        private readonly Contexto contexto;

        public ProdutoRelacionadoRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_ProdutoRelacionado entidade)
        {
            // An ID above zero updates an existing link and anything else inserts one; First
            // throws when the ID does not exist.
            if (entidade.ProdutoRelacionadoID > 0)
            {
                var tabela = contexto.ProdutoRelacionado.First(x => x.ProdutoRelacionadoID == entidade.ProdutoRelacionadoID);

                // Both ends of the link are overwritten, so an update can repoint it to different
                // products.
                tabela.ProdutoID = entidade.ProdutoID;
                tabela.RelacaoProdutoID = entidade.RelacaoProdutoID;
            }
            else
            {
                contexto.ProdutoRelacionado.Add(entidade);
            }


            contexto.SaveChanges(); 
        }

        public void Excluir(tb_ProdutoRelacionado entidade)
        {
            var anterior = contexto.ProdutoRelacionado.First(x => x.ProdutoRelacionadoID == entidade.ProdutoRelacionadoID);

            // The link row is removed outright, because this entity has no deletion flag.
            contexto.ProdutoRelacionado.Remove(anterior);

            contexto.SaveChanges();
        }

        public IEnumerable<tb_ProdutoRelacionado> ListarTodos()
        {
            // The full set is returned unfiltered and is queried only when enumerated.
            return new Contexto().ProdutoRelacionado;
        }

        public IEnumerable<tb_ProdutoRelacionado> ListarPorProdutoID(string id)
        {
            int idInt; int.TryParse(id, out idInt);
            // A link matches from either side. For example, id 7 returns both (7, 9) and (3, 7),
            // so callers must check which column holds the other product.
            return new Contexto().ProdutoRelacionado.Where(x => x.ProdutoID == idInt || x.RelacaoProdutoID == idInt);
        }

        public tb_ProdutoRelacionado ListarPorId(string id)
        {
            // A non-numeric id becomes 0 and is matched as such.
            int idInt; int.TryParse(id, out idInt);
            return new Contexto().ProdutoRelacionado.FirstOrDefault(x => x.ProdutoRelacionadoID == idInt);
        }
    }
}
