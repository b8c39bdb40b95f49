/*
 * Stores products and keeps the Ordem values of products not flagged Deletado in a 1..n sequence.
 * Saving writes the entity, shifts the other products with a raw SQL UPDATE when the new position
 * is already taken, and then renumbers all active products. Deletion sets the flag and renumbers.
 * The remaining methods build site lists: products not yet related to a given one, the related
 * products of one, and a name search of 12 per page. Each is mapped to EstruturaProduto with a
 * category/product URL and a first image scaled through DownloadRepositorioEF.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositorioEF
{
    public class ProdutoRepositorioEF : Dominio.contrato.IRepositorio<Dominio.tb_Produto>
    {
        private readonly Contexto contexto;

        public ProdutoRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(Dominio.tb_Produto entidade)
        {
            var ordemAnterior = 0;

            if (entidade.ProdutoID > 0)
            {
                var produto = contexto.Produto.First(x => x.ProdutoID == entidade.ProdutoID);

                // The previous position is captured before it is overwritten. A null Ordem
                // converts to 0, and a new product also keeps 0, which selects the insert shift
                // below.
                ordemAnterior = Convert.ToInt32(produto.Ordem);

                produto.CategoriaID = entidade.CategoriaID;
                produto.Nome = entidade.Nome;
                produto.Chamada = entidade.Chamada;
                produto.DescricaoE = entidade.DescricaoE;
                produto.DescricaoD = entidade.DescricaoD;
                produto.DescricaoID = entidade.DescricaoID;
                produto.Flag = entidade.Flag;
                produto.Selo1 = entidade.Selo1;
                produto.Selo2 = entidade.Selo2;
                produto.Selo3 = entidade.Selo3;
                produto.Selo4 = entidade.Selo4;
                produto.Selo5 = entidade.Selo5;
                produto.Selo6 = entidade.Selo6;
                produto.Selo7 = entidade.Selo7;
                produto.Selo8 = entidade.Selo8;
                produto.Selo9 = entidade.Selo9;
                produto.DownloadID = entidade.DownloadID;
                produto.Publicado = entidade.Publicado;
                produto.Ordem = entidade.Ordem;
                produto.Title = entidade.Title;
                produto.Description = entidade.Description;
                produto.Keywords = entidade.Keywords;
                produto.SEUrl = entidade.SEUrl;
                produto.Deletado = entidade.Deletado;

            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.Produto.Add(entidade);
            }

            contexto.SaveChanges();

            // ListarTodos opens a fresh context, so this count sees the row just saved. The shift
            // runs only when another active product already holds the new Ordem.
            if (ListarTodos().Count(x => x.Ordem == entidade.Ordem && x.ProdutoID != entidade.ProdutoID) > 0)
            {
                var updateOrdem = "";

                if (ordemAnterior > 0)
                {
                    // Moving from 2 to 5 lowers the rows at 3 through 5 by one, which frees
                    // position 5. Moving from 5 to 2 raises the rows at 2 through 4. When there is
                    // no previous position, inserting at 3 raises every row at 3 or above.
                    if (ordemAnterior < entidade.Ordem)
                        updateOrdem = string.Format("UPDATE tb_Produto Set Ordem = (Ordem - 1) WHERE (Ordem > {1} AND Ordem <= {2}) AND ProdutoID <> {0} AND Deletado = 0", entidade.ProdutoID, ordemAnterior, entidade.Ordem);
                    else
                        updateOrdem = string.Format("UPDATE tb_Produto Set Ordem = (Ordem + 1) WHERE (Ordem >= {1} AND Ordem < {2}) AND ProdutoID <> {0} AND Deletado = 0", entidade.ProdutoID, entidade.Ordem, ordemAnterior);
                }
                else
                    updateOrdem = string.Format("UPDATE tb_Produto Set Ordem = (Ordem + 1) WHERE Ordem >= {1} AND ProdutoID <> {0} AND Deletado = 0", entidade.ProdutoID, entidade.Ordem);

                // The SQL runs in the database directly, and entities already loaded in contexto
                // keep their old Ordem in memory.
                contexto.Database.ExecuteSqlCommand(updateOrdem);
            }

            // Active products are then numbered 1, 2, 3… in Ordem order, which closes gaps left by
            // deletions or repeated values. This costs one UPDATE per product.
            var lista = ListarTodos().OrderBy(x => x.Ordem);
            var contador = 0;

            foreach (var item in lista)
            {
                contador++;
                var update = string.Format("UPDATE tb_Produto Set Ordem = {1} WHERE ProdutoID = {0}", item.ProdutoID, contador);
                contexto.Database.ExecuteSqlCommand(update);
            }
        }

        public void Excluir(Dominio.tb_Produto entidade)
        {
            var produto = contexto.Produto.First(x => x.ProdutoID == entidade.ProdutoID);

            // The flagged row drops out of ListarTodos, so the renumbering closes its gap.
            produto.Deletado = true;
            contexto.SaveChanges();

            var lista = ListarTodos().OrderBy(x => x.Ordem);
            var contador = 0;

            foreach (var item in lista)
            {
                contador++;
                var update = string.Format("UPDATE tb_Produto Set Ordem = {1} WHERE ProdutoID = {0}", item.ProdutoID, contador);
                contexto.Database.ExecuteSqlCommand(update);
            }
        }

        public IEnumerable<Dominio.tb_Produto> ListarTodos()
        {
            return new Contexto().Produto.Where(n => !n.Deletado);
        }

        public Dominio.tb_Produto ListarPorId(string id)
        {
            int idInt;
            int.TryParse(id, out idInt);

            // A flagged or unknown product gives null.
            return new Contexto().Produto.FirstOrDefault(x => x.ProdutoID == idInt && !x.Deletado);
        }

        public List<Dominio.PossiveisListaDdl> ListarTodosPossiveisRelacionadosDdl(string id)
        {
            int idInt;
            var lista = new List<Dominio.PossiveisListaDdl>();
            int.TryParse(id, out idInt);

            // Candidates exclude the product itself and any product already related to it in
            // either direction, using one count query per candidate.
            var listaProdutos = ListarTodos().Where(x => x.ProdutoID != idInt).OrderBy(x => x.Nome);

            foreach (var item in listaProdutos)
            {
                var qtd = new Contexto().ProdutoRelacionado.Count(x => (x.ProdutoID == item.ProdutoID && x.RelacaoProdutoID == idInt) || (x.ProdutoID == idInt && x.RelacaoProdutoID == item.ProdutoID));

                if (qtd == 0)
                {
                    lista.Add(new Dominio.PossiveisListaDdl()
                    {
                        ID = item.ProdutoID,
                        Nome = item.Nome
                    });
                }
            }

            return lista;
        }

        public List<Dominio.EstruturaProduto> ProdutosRelacionados(string id)
        {
            var lista = new List<Dominio.EstruturaProduto>();

            var rep = new DownloadRepositorioEF();
            var repImg = new ProdutoImagemRepositorioEF();

            // Unlike the TryParse calls elsewhere, Convert.ToInt32 throws on a non-numeric id, so
            // id must be numeric here.
            var _id = Convert.ToInt32(id);
            var listaRelacionados = new Contexto().ProdutoRelacionado.Where(x => x.ProdutoID == _id || x.RelacaoProdutoID == _id);

            foreach (var item in listaRelacionados)
            {
                var relid = 0;
                // A relation counts in both directions, so the related product is whichever end of
                // the pair is not _id.
                if (item.ProdutoID == _id)
                {
                    if (ListarPorId(item.RelacaoProdutoID.ToString()) != null)
                        relid = item.RelacaoProdutoID;
                }
                else
                {
                    if (ListarPorId(item.ProdutoID.ToString()) != null)
                        relid = item.ProdutoID;
                }

                if (relid > 0)
                {
                    var produto = ListarPorId(relid.ToString());

                    if (produto != null)
                    {
                        // Only published products are listed, and a product reached through two
                        // relation rows is added once, with its image at 139x197.
                        if (produto.Deletado == false && produto.Publicado == true && lista.Count(x => x.ProdutoID == relid) == 0)
                        {
                            lista.Add(new Dominio.EstruturaProduto()
                            {
                                ProdutoID = produto.ProdutoID,
                                Nome = produto.Nome,
                                Url = UrlDetalhe(produto.ProdutoID),
                                Imagem = rep.GetImageUrl(repImg.GetFirstImage(produto.ProdutoID), 139, 197),
                                Flag = produto.Flag
                            });
                        }
                    }
                }
            }

            if (lista.Count() > 0)
                lista = lista.OrderBy(x => x.Nome).ToList();

            return lista;
        }

        public Dominio.ListaPaginada ListaPaginacao(int nPagina, string palavra)
        {
            var quantidadePorPagina = 12;

            var repImg = new ProdutoImagemRepositorioEF();
            var rep = new DownloadRepositorioEF();

            // palavra must not be null. An empty search matches every published product, because
            // Contains("") is true.
            palavra = palavra.Trim().ToLower();

            var lista = ListarTodos().Where(x => x.Publicado == true && x.Nome.ToLower().Contains(palavra)).OrderBy(x => x.Nome).AsQueryable();

            var qtd = lista.Count();
            var qpaginas = 0;

            if (qtd > quantidadePorPagina)
            {
                // For 25 matches, 25/12 truncates to 2, and 2×12 = 24 < 25 gives 3 pages. Exactly
                // 24 gives 2 pages, 1 to 12 give 1 page, and 0 gives 0.
                var dqtd = Math.Truncate(((double)qtd / quantidadePorPagina));
                qpaginas = Convert.ToInt32(dqtd);

                if ((dqtd * quantidadePorPagina) < qtd)
                    qpaginas++;
            }
            else
            {
                if (qtd > 0)
                    qpaginas = 1;
            }

            // Page 3 skips 24 and takes 12. Page 1, 0 or a negative number takes the first 12, and
            // nPagina is returned as given.
            if (nPagina > 1)
            {
                var skip = ((nPagina * quantidadePorPagina) - quantidadePorPagina);
                lista = lista.Skip(skip).Take(quantidadePorPagina);
            }
            else
            {
                if (lista.Count() > quantidadePorPagina)
                    lista = lista.Take(quantidadePorPagina);
            }

            var listaEstrutura = new List<Dominio.EstruturaProduto>();
            foreach (var item in lista)
            {
                listaEstrutura.Add(new Dominio.EstruturaProduto()
                {
                    ProdutoID = item.ProdutoID,
                    Nome = item.Nome,
                    Url = UrlDetalhe(item.ProdutoID),
                    Imagem = rep.GetImageUrl(repImg.GetFirstImage(item.ProdutoID), 169, 242),
                    Flag = item.Flag
                });
            }

            var retorno = new Dominio.ListaPaginada()
            {
                lista = listaEstrutura,
                qPaginas = qpaginas,
                nPagina = nPagina
            };

            return retorno;
        }

        public string UrlDetalhe(int id)
        {
            var produto = ListarPorId(id.ToString());
            // The id must belong to an active product; otherwise produto is null and this line
            // throws.
            return "/" + produto.tb_Categoria.SEUrl + "/" + produto.SEUrl;
        }
    }
}
