/*
 * Runs the repositories end to end from the command line. Main checks the arguments, makes an
 * ASP.NET application host on the folder above bin and calls Executar through the returned object,
 * which runs in the host's application domain because Programa is a MarshalByRefObject. Executar
 * gives that domain a request context so Server.MapPath resolves, creates the App_Data and imagens
 * folders, and loads the schema into an empty database. It then saves the category before anything
 * else, because each product takes its CategoriaID from the saved category object. Each image then
 * gets an upload, a product and a link between the two.
 */
using System;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using Dominio;
using RepositorioEF;

namespace Exemplo
{
    /// <summary>
    /// The library's example: exemplo/bin/Exemplo.exe "Category" image.jpg [image.png ...]
    /// It does the web host's part, an ASP.NET application domain on this example's folder (bin/
    /// and Web.config), and there saves the category, one published product per image with the
    /// image uploaded as WebP, and prints the category page that ListaCategoria builds.
    /// </summary>
    public class Programa : MarshalByRefObject
    {
        public static void Main(string[] args)
        {
            // With no image after the category name, it prints usage and exits.
            if (args.Length < 2)
            {
                Console.WriteLine("uso: Exemplo.exe \"Categoria\" imagem.jpg [imagem.png ...]");
                return;
            }

            // BaseDirectory is bin/ with a trailing slash, which is trimmed so GetParent goes one
            // level up: "/x/exemplo/bin/" becomes "/x/exemplo/bin", whose parent is "/x/exemplo".
            var pasta = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')).FullName;
            var site = (Programa)ApplicationHost.CreateApplicationHost(typeof(Programa), "/", pasta);
            // Image paths are made absolute against this process's current directory before they
            // are passed into the host domain.
            site.Executar(args[0], args.Skip(1).Select(Path.GetFullPath).ToArray());
        }

        public void Executar(string nomeCategoria, string[] imagens)
        {
            // A request context for a dummy page, so HttpContext.Current and its Server.MapPath
            // work outside a web server.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
            var servidor = HttpContext.Current.Server;
            Directory.CreateDirectory(servidor.MapPath("~/App_Data"));
            Directory.CreateDirectory(servidor.MapPath("~/imagens"));

            // The tables are made from the library's schema.sql on the first run.
            using (var banco = new SQLiteConnection(ConfigurationManager.ConnectionStrings["ConexaoDB"].ConnectionString))
            using (var comando = banco.CreateCommand())
            {
                banco.Open();
                // Zero rows in sqlite_master means the database has no tables yet.
                comando.CommandText = "SELECT count(*) FROM sqlite_master";
                if (Convert.ToInt32(comando.ExecuteScalar()) == 0)
                {
                    comando.CommandText = File.ReadAllText(servidor.MapPath("~/bin/schema.sql"));
                    comando.ExecuteNonQuery();
                }
            }

            // The category URL is lowercased with spaces turned into hyphens, so "Canetas Azuis"
            // becomes "canetas-azuis".
            var categoria = new tb_Categoria { Nome = nomeCategoria, SEUrl = nomeCategoria.ToLower().Replace(' ', '-'), Publicado = true, Ordem = 1 };
            new CategoriaRepositorioEF().Salvar(categoria);

            foreach (var imagem in imagens)
            {
                var nome = Path.GetFileNameWithoutExtension(imagem);
                // Any extension other than .png, in any case, is labelled image/jpeg.
                var tipo = Path.GetExtension(imagem).ToLower() == ".png" ? "image/png" : "image/jpeg";
                // The returned DownloadID is what ties the uploaded image to the product below.
                var downloadID = new DownloadRepositorioEF().SaveImagePath("~/imagens/", new ArquivoLocal(imagem, tipo), true, true);

                // The product URL is only lowercased, so spaces in the file name stay in it.
                var produto = new tb_Produto { CategoriaID = categoria.CategoriaID, Nome = nome, SEUrl = nome.ToLower(), Publicado = true, Ordem = 1 };
                new ProdutoRepositorioEF().Salvar(produto);
                new ProdutoImagemRepositorioEF().Salvar(new tb_ProdutoImagem { ProdutoID = produto.ProdutoID, DownloadID = downloadID, Ordem = 1 });
            }

            // ListaCategoria takes the category ID as a string.
            var pagina = new CategoriaRepositorioEF().ListaCategoria(categoria.CategoriaID.ToString());
            Console.WriteLine("{0} ({1} página(s))", pagina.Nome, pagina.qPaginas);
            foreach (var item in pagina.Itens)
                Console.WriteLine("  {0}  {1}  {2}", item.Nome, item.Url, item.Imagem);
        }
    }
}
