/*
 * Tests the parts of the repositories that depend on HttpContext.Current: resizing images, WebP
 * conversion, saving uploads, audit log text and image urls on listing pages. Each fact hands a
 * static method to SiteDeTestes.Run so it executes inside a request of the test site. The helpers
 * draw plain bitmaps at app-relative urls through Server.MapPath and read back pixel sizes, so
 * each test can check the files the repositories write as well as the urls they return.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using Dominio;
using Exemplo;
using Xunit;

namespace RepositorioEF.Tests
{
    /// <summary>
    /// The jobs that call HttpContext.Current; each runs in SiteDeTestes, on image files it makes.
    /// </summary>
    public class WebTests : BancoDeTestes
    {
        /// <summary>
        /// Maps an app-relative url onto the test site's folder. It works only inside
        /// SiteDeTestes.Run, where a current request exists.
        /// </summary>
        private static string Caminho(string url)
        {
            return HttpContext.Current.Server.MapPath(url);
        }

        /// <summary>
        /// Creates the folder, fills a bitmap of the given size, and saves it as PNG for ".png"
        /// urls and as JPEG otherwise. It returns the url so a call can be nested as an argument.
        /// </summary>
        private static string Imagem(string url, int largura, int altura)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Caminho(url)));
            using (var bmp = new Bitmap(largura, altura))
            {
                Graphics.FromImage(bmp).Clear(Color.SteelBlue);
                bmp.Save(Caminho(url), url.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
            }
            return url;
        }

        /// <summary>
        /// Reads the real pixel size of a written file so resize results can be checked against the
        /// returned url.
        /// </summary>
        private static Size Tamanho(string url)
        {
            var bytes = File.ReadAllBytes(Caminho(url));
            if (!url.EndsWith(".webp"))
                using (var imagem = Image.FromStream(new MemoryStream(bytes)))
                    return imagem.Size;
            // A lossy WebP file: RIFF, WEBP, then a VP8 chunk with 14-bit width and height.
            Assert.Equal("RIFFWEBPVP8 ", string.Concat(new[] { 0, 8, 12 }.Select(i => System.Text.Encoding.ASCII.GetString(bytes, i, 4))));
            // In the VP8 frame header, width and height are little-endian 16-bit values at bytes
            // 26 and 28. The top two bits of each hold a scale, so the mask keeps the low 14.
            return new Size(BitConverter.ToUInt16(bytes, 26) & 0x3fff, BitConverter.ToUInt16(bytes, 28) & 0x3fff);
        }

        /// <summary>
        /// A failing assertion inside the site comes back as a plain Exception carrying the
        /// original message text.
        /// </summary>
        [Fact]
        public void Redimensionar()
        {
            SiteDeTestes.Run(RedimensionarNoSite);
        }

        private static void RedimensionarNoSite()
        {
            var repositorio = new DownloadRepositorioEF();
            // The 400x200 source is fitted inside the 100x100 box with its aspect kept, giving
            // 100x50. The file is named after the requested box, not the result.
            Assert.Equal("/fotos/100_100/a_100_100.jpg", repositorio.GetImageUrl(Imagem("/fotos/a.jpg", 400, 200), 100, 100));
            Assert.Equal(new Size(100, 50), Tamanho("/fotos/100_100/a_100_100.jpg"));
            // With the extra true argument, the 100x400 source is scaled to the 50 width, giving
            // 50x200, rather than kept inside the 60 height.
            Assert.Equal("/fotos/50_60/b_50_60.png", repositorio.GetImageSize(Imagem("/fotos/b.png", 100, 400), 50, 60, true));
            Assert.Equal(new Size(50, 200), Tamanho("/fotos/50_60/b_50_60.png"));

            // The back-dated file keeps its year after a second call, which shows an existing
            // resized file is reused and not rewritten.
            File.SetLastWriteTimeUtc(Caminho("/fotos/100_100/a_100_100.jpg"), new DateTime(2000, 1, 1));
            repositorio.GetImageSize("/fotos/a.jpg", 100, 100);
            Assert.Equal(2000, File.GetLastWriteTimeUtc(Caminho("/fotos/100_100/a_100_100.jpg")).Year);

            // Makes /fotos/b.webp, which is then resized like any other source: 100x400 into 40x40
            // gives 10x40, still as WebP.
            repositorio.GetImageWebp("/fotos/b.png");
            Assert.Equal("/fotos/40_40/b_40_40.webp", repositorio.GetImageSize("/fotos/b.webp", 40, 40));
            Assert.Equal(new Size(10, 40), Tamanho("/fotos/40_40/b_40_40.webp"));
            var id = repositorio.SalvarDownload(new tb_Download { Diretorio = "/fotos/a.jpg" });
            // Looks the download up by key. The last flag asks for WebP output, so 400x200 fitted
            // into 200x200 gives 200x100.
            Assert.Equal("/fotos/200_200/a_200_200.webp", repositorio.GetImageId(id.ToString(), 200, 200, false, true));
            Assert.Equal(new Size(200, 100), Tamanho("/fotos/200_200/a_200_200.webp"));

            // A missing file returns the url unchanged, and an empty url returns an empty string.
            Assert.Equal("/fotos/nada.jpg", repositorio.GetImageSize("/fotos/nada.jpg", 10, 10));
            Assert.Equal("", repositorio.GetImageUrl("", 10, 10));
        }

        [Fact]
        public void ConverterParaWebp()
        {
            SiteDeTestes.Run(ConverterParaWebpNoSite);
        }

        private static void ConverterParaWebpNoSite()
        {
            var repositorio = new DownloadRepositorioEF();
            Assert.Equal("/webp/c.webp", repositorio.GetImageWebp(Imagem("/webp/c.jpg", 30, 20)));
            Assert.Equal(new Size(30, 20), Tamanho("/webp/c.webp"));

            // An existing WebP is not rewritten. A url already ending in .webp is returned as it
            // is.
            File.SetLastWriteTimeUtc(Caminho("/webp/c.webp"), new DateTime(2000, 1, 1));
            Assert.Equal("/webp/c.webp", repositorio.GetImageUrl("/webp/c.jpg", 0, 0, false, true));
            Assert.Equal(2000, File.GetLastWriteTimeUtc(Caminho("/webp/c.webp")).Year);
            Assert.Equal("/webp/c.webp", repositorio.GetImageWebp("/webp/c.webp"));

            // The file only holds a GIF signature and cannot be decoded. The original url is
            // returned and no .webp is written.
            File.WriteAllText(Caminho("/webp/d.gif"), "GIF89a");
            Assert.Equal("/webp/d.gif", repositorio.GetImageWebp("/webp/d.gif"));
            Assert.False(File.Exists(Caminho("/webp/d.webp")));
        }

        [Fact]
        public void EnviarImagensEArquivos()
        {
            SiteDeTestes.Run(EnviarImagensEArquivosNoSite);
        }

        private static void EnviarImagensEArquivosNoSite()
        {
            var repositorio = new DownloadRepositorioEF();
            var foto = new ArquivoLocal(Caminho(Imagem("/origem/foto.jpg", 40, 20)), "image/jpeg");
            Directory.CreateDirectory(Caminho("~/x"));

            // By default, the stored name gets a 36-character hex-and-dash prefix and "_" before
            // the original name. "~/x/" is stored as "/x/".
            var comGuid = repositorio.ListarPorId(repositorio.SaveImagePath("~/x/", foto).ToString());
            Assert.Matches("^/x/[0-9a-f-]{36}_foto.jpg$", comGuid.Diretorio);
            Assert.Equal(new[] { "jpg", "image/jpeg", "foto.jpg" }, new[] { comGuid.Extension, comGuid.ContentType, comGuid.Filename });
            Assert.Equal(new Size(40, 20), Tamanho(comGuid.Diretorio));
            // Passing false drops the prefix, and a bare "x" folder still ends up as "/x/".
            Assert.Equal("/x/foto.jpg", repositorio.ListarPorId(repositorio.SaveImagePath("x", foto, false).ToString()).Diretorio);

            // Asking for WebP changes the stored path, extension and content type together.
            var webp = repositorio.ListarPorId(repositorio.SaveImagePath("/x", foto, false, true).ToString());
            Assert.Equal(new[] { "/x/foto.webp", "webp", "image/webp" }, new[] { webp.Diretorio, webp.Extension, webp.ContentType });
            Assert.Equal(new Size(40, 20), Tamanho(webp.Diretorio));

            File.WriteAllText(Caminho("/origem/vazio.jpg"), "");
            // An empty file and a null upload both return 0 and add no download row.
            Assert.Equal(0, repositorio.SaveImagePath("x", new ArquivoLocal(Caminho("/origem/vazio.jpg"), "image/jpeg")));
            Assert.Equal(0, repositorio.SaveImagePath("x", null));

            File.WriteAllText(Caminho("/origem/Manual.PDF"), "%PDF");
            // The extension is stored lower-cased while Filename keeps its case, and the bytes are
            // copied unchanged.
            var arquivo = repositorio.ListarPorId(repositorio.SaveFilePath("x", new ArquivoLocal(Caminho("/origem/Manual.PDF"), "application/pdf")).ToString());
            Assert.Equal(new[] { "pdf", "application/pdf", "Manual.PDF" }, new[] { arquivo.Extension, arquivo.ContentType, arquivo.Filename });
            Assert.Equal("%PDF", File.ReadAllText(Caminho(arquivo.Diretorio)));

            File.WriteAllText(Caminho("/origem/pagina.aspx"), "<%@ Page %>");
            var pagina = new ArquivoLocal(Caminho("/origem/pagina.aspx"), "text/plain");
            // Both methods are expected to give 0 for an .aspx upload, and no copy may appear in
            // /x.
            Assert.Equal(0, repositorio.SaveImagePath("x", pagina, false) + repositorio.SaveFilePath("x", pagina, false));
            Assert.False(File.Exists(Caminho("/x/pagina.aspx")));
        }

        [Fact]
        public void LogDeAuditoria()
        {
            SiteDeTestes.Run(LogDeAuditoriaNoSite);
        }

        private static void LogDeAuditoriaNoSite()
        {
            // The complement starts with the request url, then lists each property as "Name:
            // value<br>". The empty Email and the 250-character Mensagem do not appear in it.
            new LogRepositorioEF().GerarLog("Inseriu", new tb_Sac { SacID = 4, Nome = "Ana", Email = "", Mensagem = new string('m', 250) }, 2);

            var log = new LogRepositorioEF().ListarPorId("1");
            Assert.Equal("http://127.0.0.1/default.aspx<br>SacID: 4<br>Nome: Ana<br>", log.Complemento);
            Assert.Equal(2, log.UsuarioID);
        }

        [Fact]
        public void PaginasComImagens()
        {
            SiteDeTestes.Run(PaginasComImagensNoSite);
        }

        /// <summary>
        /// Each listing asks for its own box: 170x242 for the category, 139x197 for related
        /// products and 169x242 for search. A separate file is written for each box.
        /// </summary>
        private static void PaginasComImagensNoSite()
        {
            new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = "Canetas", SEUrl = "canetas", Ordem = 1 });
            foreach (var nome in new[] { "p1", "p2" })
            {
                var produto = new tb_Produto { CategoriaID = 1, Nome = nome, SEUrl = nome, Publicado = true, Ordem = 1 };
                new ProdutoRepositorioEF().Salvar(produto);
                var download = new DownloadRepositorioEF().SalvarDownload(new tb_Download { Diretorio = Imagem("/paginas/" + nome + ".jpg", 340, 400) });
                new ProdutoImagemRepositorioEF().Salvar(new tb_ProdutoImagem { ProdutoID = produto.ProdutoID, DownloadID = download, Ordem = 1 });
            }
            new ProdutoRelacionadoRepositorioEF().Salvar(new tb_ProdutoRelacionado { ProdutoID = 1, RelacaoProdutoID = 2 });

            Assert.Equal(new[] { "/paginas/170_242/p1_170_242.jpg", "/paginas/170_242/p2_170_242.jpg" }, new CategoriaRepositorioEF().ListaCategoria("1").Itens.Select(x => x.Imagem));
            // 340x400 fitted into 170x242 is limited by the width, giving 170x200.
            Assert.Equal(new Size(170, 200), Tamanho("/paginas/170_242/p1_170_242.jpg"));
            Assert.Equal("/paginas/139_197/p2_139_197.jpg", new ProdutoRepositorioEF().ProdutosRelacionados("1").Single().Imagem);
            Assert.Equal("/paginas/169_242/p1_169_242.jpg", new ProdutoRepositorioEF().ListaPaginacao(1, "p1").lista.Single().Imagem);
            Assert.True(File.Exists(Caminho("/paginas/139_197/p2_139_197.jpg")) && File.Exists(Caminho("/paginas/169_242/p1_169_242.jpg")));
        }
    }
}
