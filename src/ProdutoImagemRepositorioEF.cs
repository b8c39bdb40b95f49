/*
 * Stores product images and keeps each product's display order (Ordem) as a run starting at 1.
 * Salvar saves the entity and then shifts sibling images with raw SQL to open the chosen slot. It
 * then renumbers the product's images in order. Excluir removes the row and renumbers the rest.
 * The list and lookup methods each open a new Contexto, so their results do not come from entities
 * the instance context already tracks or from values changed by the raw SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio.contrato;
using Dominio;
using System.Drawing.Imaging;

namespace RepositorioEF
{
    public class ProdutoImagemRepositorioEF : IRepositorio<tb_ProdutoImagem>
    {
        private readonly Contexto contexto;

        public ProdutoImagemRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_ProdutoImagem entidade)
        {
            // This value stays 0 for inserts, which later selects the insert branch of the shift.
            int ordemAnterior = 0;

            if (entidade.ProdutoImagemID > 0)
            {
                var anterior = contexto.ProdutoImagem.First(x => x.ProdutoImagemID == entidade.ProdutoImagemID);

                // The old position is captured before it is overwritten, because the shift needs
                // both ends of the move.
                ordemAnterior = anterior.Ordem;

                anterior.ProdutoID = entidade.ProdutoID;
                anterior.DownloadID = entidade.DownloadID;
                anterior.Ordem = entidade.Ordem;
            }
            else
            {
                contexto.ProdutoImagem.Add(entidade);
            }


            contexto.SaveChanges();

            #region MudaOrdem
            // The shift runs only when another image already holds the new Ordem. ListarTodos is
            // not filtered by product, but every UPDATE below is.
            if (ListarTodos().Count(x => x.Ordem == entidade.Ordem && x.ProdutoImagemID != entidade.ProdutoImagemID) > 0)
            {
                string Sql = "";
                object[] parametros;

                if (ordemAnterior > 0)
                {
                    // When an image moves later, for example from 2 to 4, the images at 3 and 4
                    // slide back to 2 and 3.
                    if (ordemAnterior < entidade.Ordem)
                    {
                        Sql = "UPDATE tb_ProdutoImagem Set Ordem = (Ordem - 1) WHERE (Ordem > {1} AND Ordem <= {2}) AND ProdutoImagemID <> {0} AND ProdutoID = {3}";
                        parametros = new object[] { entidade.ProdutoImagemID, ordemAnterior, entidade.Ordem, entidade.ProdutoID };
                    }
                    else
                    {
                        // When an image moves earlier, for example from 4 to 2, the images at 2
                        // and 3 move to 3 and 4.
                        Sql = "UPDATE tb_ProdutoImagem Set Ordem = (Ordem + 1) WHERE (Ordem >= {1} AND Ordem < {2}) AND ProdutoImagemID <> {0} AND ProdutoID = {3}";
                        parametros = new object[] { entidade.ProdutoImagemID, entidade.Ordem, ordemAnterior, entidade.ProdutoID };
                    }
                }
                else
                {
                    // For an insert, or for an existing image stored with Ordem 0, every sibling
                    // at or after the new Ordem moves up by one.
                    Sql = "UPDATE tb_ProdutoImagem Set Ordem = (Ordem + 1) WHERE Ordem >= {1} AND ProdutoImagemID <> {0} AND ProdutoID = {2}";
                    parametros = new object[] { entidade.ProdutoImagemID, entidade.Ordem, entidade.ProdutoID };
                }

                // ExecuteSqlCommand turns the {n} placeholders into parameters bound from
                // parametros in order.
                contexto.Database.ExecuteSqlCommand(Sql, parametros);
            }

            // Renumbering compacts the product's images to 1..n. For example, orders 1, 3, 3, 7
            // become 1, 2, 3, 4. Ties keep whatever order the query returns.
            var Ordenado = ListarTodos().Where(x => x.ProdutoID == entidade.ProdutoID).OrderBy(x => x.Ordem);

            int Ordem = 0;

            foreach (var Imagem in Ordenado)
            {
                Ordem++;
                string Sql = "UPDATE tb_ProdutoImagem Set Ordem = {1} WHERE ProdutoImagemID = {0}";
                contexto.Database.ExecuteSqlCommand(Sql, Imagem.ProdutoImagemID, Ordem);
            }
            #endregion
        }

        public void Excluir(tb_ProdutoImagem entidade)
        {
            var anterior = contexto.ProdutoImagem.First(x => x.ProdutoImagemID == entidade.ProdutoImagemID);

            // This is a hard delete, not the Deletado flag the blog repositories use.
            contexto.ProdutoImagem.Remove(anterior);
            contexto.SaveChanges();

            #region Muda Ordem
            // Renumbering closes the gap, so orders 1, 2, 4 become 1, 2, 3.
            var Ordenado = ListarTodos().Where(x => x.ProdutoID == entidade.ProdutoID).OrderBy(x => x.Ordem);

            int Ordem = 0;

            foreach (var Imagem in Ordenado)
            {
                Ordem++;
                string Sql = "UPDATE tb_ProdutoImagem Set Ordem = {1} WHERE ProdutoImagemID = {0}";

                contexto.Database.ExecuteSqlCommand(Sql, Imagem.ProdutoImagemID, Ordem);
            }
            #endregion

        }

        public IEnumerable<tb_ProdutoImagem> ListarTodos()
        {
            return new Contexto().ProdutoImagem.OrderBy(x => x.Ordem);
        }

        public IEnumerable<tb_ProdutoImagem> ListarPorProdutoID(string id)
        {
            // A non-numeric id becomes 0 and is matched as such.
            int idInt; int.TryParse(id, out idInt);
            return new Contexto().ProdutoImagem.Where(x => x.ProdutoID == idInt).OrderBy(x => x.Ordem);
        }

        public tb_ProdutoImagem ListarPorId(string id)
        {
            int idInt; int.TryParse(id, out idInt);
            return new Contexto().ProdutoImagem.FirstOrDefault(x => x.ProdutoImagemID == idInt);
        }

        /// <summary>
        /// Returns the Diretorio of the download behind the product's first image (lowest Ordem),
        /// or an empty string when productid is 0 or less or the product has no images.
        /// </summary>
        public string GetFirstImage(int productid = 0)
        {
            if (productid > 0)
            {
                // This local context hides the field and is disposed when the block ends.
                using (Contexto contexto = new Contexto())
                {
                    IQueryable<tb_ProdutoImagem> imagens = contexto.ProdutoImagem.Where(x => x.ProdutoID == productid).OrderBy(x => x.Ordem);

                    if (imagens.Count() > 0)
                        return contexto.Downloads.Where(x => x.DownloadID == imagens.FirstOrDefault().DownloadID).FirstOrDefault().Diretorio;
                    else
                        return "";
                }
            }

            return "";
        }
    }
}
