/*
 * Stores categories through an Entity Framework context and builds the paged product listing of
 * one category. After each save or delete, it renumbers the Ordem values of non-deleted categories
 * as a gapless 1..n sequence. Salvar and Excluir write through the long-lived context field, then
 * read rows back via ListarTodos, which opens a fresh context, so each renumbering pass sees the
 * rows just committed. Salvar saves, shifts the other rows to make room for the chosen position,
 * and only then renumbers. ListaCategoria combines ListarPorId with the product, image and
 * download repositories to give each product a page number.
 */
using Dominio;
using Dominio.contrato;
using Dominio.Estruturas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositorioEF
{
    public class CategoriaRepositorioEF : IRepositorio<tb_Categoria>
    {
        /// <summary>
        /// Shared by Salvar and Excluir; it tracks the entity loaded for an update, so SaveChanges
        /// writes the copied fields back.
        /// </summary>
        private readonly Contexto contexto;
        public CategoriaRepositorioEF()
        {
            contexto = new Contexto();
        }
        /// <summary>
        /// A positive CategoriaID updates the existing row, which must exist or First throws; zero
        /// or less inserts the entity as new.
        /// </summary>
        public void Salvar(tb_Categoria entidade)
        {
            // Stays 0 on insert, which selects the open-ended shift below.
            int OrdemAntiga = 0;
            if (entidade.CategoriaID > 0)
            {
                var item = contexto.Categoria.First(x => x.CategoriaID == entidade.CategoriaID);
                OrdemAntiga = item.Ordem;
                item.Nome = entidade.Nome;
                item.Descricao = entidade.Descricao;
                item.Selo1 = entidade.Selo1;
                item.Selo2 = entidade.Selo2;
                item.Selo3 = entidade.Selo3;
                item.Selo4 = entidade.Selo4;
                item.Selo5 = entidade.Selo5;
                item.Selo6 = entidade.Selo6;
                item.Selo7 = entidade.Selo7;
                item.Selo8 = entidade.Selo8;
                item.Selo9 = entidade.Selo9;
                item.Publicado = entidade.Publicado;
                item.Title = entidade.Title;
                item.Description = entidade.Description;
                item.Keywords = entidade.Keywords;
                item.SEUrl = entidade.SEUrl;
                item.Ordem = entidade.Ordem;
                item.Deletado = entidade.Deletado;
            }
            else
            {
                // DataCriacao is set only on insert; an update leaves the stored value untouched.
                entidade.DataCriacao = DateTime.Now;
                contexto.Categoria.Add(entidade);
            }
            contexto.SaveChanges();

            // The shift runs only when another non-deleted category already holds the requested
            // Ordem, because the just-saved row now holds it too.
            if ((from tb in ListarTodos().Where(x => x.Ordem == entidade.Ordem && x.CategoriaID != entidade.CategoriaID) select tb).Count() > 0)
            {
                string strSqlAtualiza = "";
                // With no old position, as on insert, every other row at or after the new Ordem
                // moves one place later.
                if (OrdemAntiga > 0)
                {
                    // Moving later, e.g. from 2 to 5, rows at 3, 4 and 5 drop to 2, 3 and 4;
                    // moving earlier, from 5 to 2, rows at 2, 3 and 4 rise to 3, 4 and 5.
                    if (OrdemAntiga < entidade.Ordem)
                        strSqlAtualiza = "UPDATE tb_Categoria Set Ordem = (Ordem - 1) WHERE (Ordem > " + OrdemAntiga + " AND Ordem <= " + entidade.Ordem + ") AND CategoriaID <> " + entidade.CategoriaID.ToString();
                    else
                        strSqlAtualiza = "UPDATE tb_Categoria Set Ordem = (Ordem + 1) WHERE (Ordem >= " + entidade.Ordem + " AND Ordem < " + OrdemAntiga + ") AND CategoriaID <> " + entidade.CategoriaID.ToString();
                }
                else
                    strSqlAtualiza = "UPDATE tb_Categoria Set Ordem = (Ordem + 1) WHERE Ordem >= " + entidade.Ordem + " AND CategoriaID <> " + entidade.CategoriaID.ToString();

                contexto.Database.ExecuteSqlCommand(strSqlAtualiza);
            }

            // Rewrites every non-deleted category's Ordem as 1, 2, 3... in current order, closing
            // any gaps; e.g. orders 1, 3 and 7 become 1, 2 and 3.
            var lstCatOrder = from l in ListarTodos() orderby l.Ordem select l;
            int i = 0;
            foreach (var item in lstCatOrder)
            {
                i++;
                var strSql = "UPDATE tb_Categoria Set Ordem = " + i + " WHERE CategoriaID = " + item.CategoriaID;
                contexto.Database.ExecuteSqlCommand(strSql);
            }

        }
        /// <summary>
        /// Soft delete: the row stays with Deletado true, so ListarTodos and ListarPorId stop
        /// returning it; an unknown id makes First throw.
        /// </summary>
        public void Excluir(tb_Categoria entidade)
        {
            var item = contexto.Categoria.First(x => x.CategoriaID == entidade.CategoriaID);
            item.Deletado = true;
            contexto.SaveChanges();

            var lstCatOrder = from l in ListarTodos() orderby l.Ordem select l;
            int i = 0;
            foreach (var item2 in lstCatOrder)
            {
                i++;
                // {0} is the id and {1} the new position, so the remaining categories are
                // renumbered 1..n over the gap left by the deleted one.
                var sSql = string.Format("UPDATE tb_Categoria Set Ordem = {1} WHERE CategoriaID = {0}", item2.CategoriaID, i);
                contexto.Database.ExecuteSqlCommand(sSql);
            }
        }
        public IEnumerable<tb_Categoria> ListarTodos()
        {
            var cont = new Contexto();
            // The query is returned unexecuted over a context not disposed here, so it runs each
            // time the result is enumerated.
            return from n in cont.Categoria where !n.Deletado orderby n.Ordem select n;
        }
        public tb_Categoria ListarPorId(string id)
        {
            int idInt;
            // A non-numeric id leaves idInt at 0 and is looked up as such.
            int.TryParse(id, out idInt);

            using (var cont = new Contexto())
                return cont.Categoria.FirstOrDefault(x => x.CategoriaID == idInt && !x.Deletado);
        }

        public CategoriaItem ListaCategoria(String categoriaID)
        {
            // Twelve products per page, counted in name order; the page index rises after every
            // twelfth, so the 13th product gets page 2.
            int nProdPorPaginaList = 12;
            int nPaginalidade = 1;
            int qProdListado = 0;
            var downRepo = new DownloadRepositorioEF();

            var retCat = new CategoriaItem();

            var lstCategoria = new List<CategoriaProduto>();

            // An empty id, or one of no saved category, returns an empty item with Itens null and
            // qPaginas 0.
            if (!string.IsNullOrEmpty(categoriaID))
            {
                var _cat = this.ListarPorId(categoriaID);
                if (_cat == null)
                    return retCat;

                retCat.CategoriaID = _cat.CategoriaID;
                retCat.Selo1 = _cat.Selo1;
                retCat.Selo2 = _cat.Selo2;
                retCat.Selo3 = _cat.Selo3;
                retCat.Selo4 = _cat.Selo4;
                retCat.Selo5 = _cat.Selo5;
                retCat.Selo6 = _cat.Selo6;
                retCat.Selo7 = _cat.Selo7;
                retCat.Selo8 = _cat.Selo8;
                retCat.Selo9 = _cat.Selo9;
                retCat.Nome = _cat.Nome;
                retCat.Descricao = _cat.Descricao;
                retCat.Cor = _cat.Cor;
                retCat.Title = _cat.Title;
                retCat.Description = _cat.Description;
                retCat.Keywords = _cat.Keywords;
                retCat.SEUrl = _cat.SEUrl;

                var lstProdCat = from item in new ProdutoRepositorioEF().ListarTodos() where item.Publicado && item.CategoriaID == _cat.CategoriaID orderby item.Nome select item;

                // A category with no published products returns its fields with Itens null and
                // qPaginas 0.
                if (lstProdCat.Count() > 0)
                {
                    var prodRepo = new ProdutoRepositorioEF();
                    var prodImgRepo = new ProdutoImagemRepositorioEF();
                    foreach (var item in lstProdCat)
                    {
                        var cp = new CategoriaProduto();

                        cp.ProdutoID = item.ProdutoID;
                        cp.Nome = item.Nome;
                        cp.Url = prodRepo.UrlDetalhe(item.ProdutoID);
                        cp.Imagem = downRepo.GetImageUrl(prodImgRepo.GetFirstImage(item.ProdutoID), 170, 242, false, false);
                        cp.Flag = item.Flag;
                        qProdListado++;
                        cp.nPagina = nPaginalidade;
                        if (qProdListado == nProdPorPaginaList)
                        {
                            nPaginalidade++;
                            qProdListado = 0;
                        }
                        lstCategoria.Add(cp);
                    }
                    retCat.Itens = lstCategoria;
                    // The last product's page is the page count: 25 products give 3, while exactly
                    // 24 give 2, since the counter advanced after the 24th has no item.
                    retCat.qPaginas = lstCategoria.Last().nPagina;
                }

            }

            return retCat;
        }


    }
}
