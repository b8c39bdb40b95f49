/*
 * Keeps file records and the files behind them. Uploads are written under a site-relative folder,
 * and a tb_Download row pointing at them is saved through the same update-or-add pattern the other
 * repositories use. Image URLs can be turned into resized or WebP copies on disk the first time
 * they are asked for, and later calls reuse those copies. The image and upload methods map virtual
 * paths through HttpContext.Current, so they need a running web request. GetImageId and
 * GetImageUrl resize first and then convert, so a resized copy can itself get a WebP sibling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using WebPWrapper;

namespace RepositorioEF
{
    public class DownloadRepositorioEF : Dominio.contrato.IRepositorio<Dominio.tb_Download>
    {
        private readonly Contexto contexto;
        // Extensions the web server runs as code; an upload that ends in one of them is not saved.
        private static readonly string[] extensoesExecutaveis = { ".aspx", ".ashx", ".asmx", ".axd", ".svc", ".xamlx", ".soap", ".rem", ".cshtml", ".vbhtml", ".asp", ".asa", ".cer", ".cdx", ".shtml", ".shtm", ".stm", ".config" };

        // Trailing dots and spaces are dropped as Windows does when it saves the file.
        private static bool ExtensaoExecutavel(string nomeArquivo)
        {
            return extensoesExecutaveis.Contains(Path.GetExtension(nomeArquivo.TrimEnd('.', ' ')).ToLower());
        }

        public DownloadRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(Dominio.tb_Download entidade)
        {
            if (entidade.DownloadID > 0)
            {
                // First throws when the ID is unknown. Only the path, content type, name and
                // extension are copied onto the stored row.
                var download = contexto.Downloads.First(x => x.DownloadID == entidade.DownloadID);

                download.Diretorio = entidade.Diretorio;
                download.ContentType = entidade.ContentType;
                download.Filename = entidade.Filename;
                download.Extension = entidade.Extension;

            }
            else
            {
                contexto.Downloads.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public int SalvarDownload(Dominio.tb_Download entidade)
        {
            if (entidade.DownloadID > 0)
            {
                var download = contexto.Downloads.First(x => x.DownloadID == entidade.DownloadID);

                download.Diretorio = entidade.Diretorio;
                download.ContentType = entidade.ContentType;
                download.Filename = entidade.Filename;
                download.Extension = entidade.Extension;

            }
            else
            {
                contexto.Downloads.Add(entidade);
            }

            contexto.SaveChanges();

            // Same as Salvar, but it returns the key; for an insert this is the key the database
            // generated, and the upload methods pass it back to their callers.
            return entidade.DownloadID;
        }

        public void Excluir(Dominio.tb_Download entidade)
        {
            var download = contexto.Downloads.First(x => x.DownloadID == entidade.DownloadID);
            // Remove deletes the row itself rather than flagging it, and the file at Diretorio is
            // not touched.
            contexto.Downloads.Remove(download);

            contexto.SaveChanges();
        }

        public IEnumerable<Dominio.tb_Download> ListarTodos()
        {
            // Returns the whole table with no filter, through a context that is never disposed, so
            // the query runs when it is enumerated.
            return new Contexto().Downloads;
        }

        public Dominio.tb_Download ListarPorId(string id)
        {
            int idInt;
            int.TryParse(id, out idInt);

            using (var cont = new Contexto())
                return cont.Downloads.FirstOrDefault(x => x.DownloadID == idInt);
        }

        public string UrlPorId(string id)
        {
            // An unknown id gives null instead of throwing.
            return ListarPorId(id)?.Diretorio;
        }

        public string GetImageId(string id, int width = 0, int height = 0, bool aplicalargura = false, bool retornaWebp = false)
        {
            // A missing record leaves url null, and both image steps return a null or empty url
            // unchanged.
            var url = ListarPorId(id)?.Diretorio;

            // Resizing happens only when both sides are positive; a zero in either one keeps the
            // stored image size.
            if (width > 0 && height > 0)
                url = GetImageSize(url, width, height, aplicalargura);

            if (retornaWebp)
                url = GetImageWebp(url);

            return url;
        }

        public string GetImageUrl(string url, int width = 0, int height = 0, bool aplicalargura = false, bool retornaWebp = false)
        {
            if (width > 0 && height > 0)
                url = GetImageSize(url, width, height, aplicalargura);

            if (retornaWebp)
                url = GetImageWebp(url);

            return url;
        }

        /// <summary>
        /// Resized copies go into a subfolder named after the size, and the size is also added to
        /// the file name. Each copy is made once, because a copy already on disk is returned
        /// without scaling again. aplicalargura is passed through to Library.Scale unchanged.
        /// </summary>
        public string GetImageSize(string url, int width = 0, int height = 0, bool aplicalargura = false)
        {
            if (!string.IsNullOrEmpty(url) && width > 0 && height > 0)
            {
                // If the source file is missing on disk, the url is returned exactly as given.
                var pathimg = HttpContext.Current.Server.MapPath(url);

                if (File.Exists(pathimg))
                {
                    var nDir = Path.GetDirectoryName(url);
                    // For url "/img/a.jpg" with width 139 and height 197, the copy is
                    // "img/139_197/a_139_197.jpg". On Windows, GetDirectoryName and Combine return
                    // this path with backslashes.
                    var nName = Path.GetFileNameWithoutExtension(url) + "_" + width.ToString() + "_" + height.ToString() + Path.GetExtension(url);

                    nDir = Path.Combine(nDir, width.ToString() + "_" + height.ToString());

                    var pDir = HttpContext.Current.Server.MapPath(nDir);

                    if (!Directory.Exists(pDir))
                        Directory.CreateDirectory(pDir);

                    var urlOriginal = url;
                    url = Path.Combine(nDir, nName);

                    var pathimg2 = HttpContext.Current.Server.MapPath(url);

                    if (!File.Exists(pathimg2))
                    {
                        // A WebP source is not decoded. Instead, a .jpg or .png with the same name
                        // next to it is scaled, saved as that type in the size folder, and then
                        // encoded to WebP at the target path. For example, "a.webp" reads "a.jpg"
                        // and writes "a_139_197.jpg" and then "a_139_197.webp".
                        if (pathimg.ToLower().Contains(".webp"))
                        {
                            var extImg = pathimg.ToLower().Replace(".webp", ".jpg");
                            var extImg2 = pathimg2.ToLower().Replace(".webp", ".jpg");

                            if (File.Exists(extImg))
                            {
                                // Image.FromFile keeps the file locked until it is disposed, so
                                // the source is released as soon as it has been scaled.
                                var imgtemp = System.Drawing.Image.FromFile(extImg);                            
                                var image = new Library().Scale(imgtemp, width, height, aplicalargura);
                                imgtemp.Dispose();
                                image.Save(extImg2);
                                image.Dispose();

                                // The scaled JPEG is reopened from disk for the encoder and stays
                                // on disk beside the WebP file.
                                var bmp = new Bitmap(extImg2);
                                using (var webp = new WebP())
                                {                       
                                    webp.Save(bmp, pathimg2);
                                }
                                bmp.Dispose();
                            }

                            var extImgPng = pathimg.ToLower().Replace(".webp", ".png");
                            var extImgPng2 = pathimg2.ToLower().Replace(".webp", ".png");

                            // This block writes to the same pathimg2 as the jpg block, so when
                            // both sources exist, the png is encoded last.
                            if (File.Exists(extImgPng))
                            {
                                var imgtemp = System.Drawing.Image.FromFile(extImgPng);                             
                                var imagePng = new Library().Scale(imgtemp, width, height, aplicalargura);
                                imgtemp.Dispose();
                                imagePng.Save(extImgPng2);
                                imagePng.Dispose();

                                var bmp2 = new Bitmap(extImgPng2);
                                using (var webp = new WebP())
                                {                       
                                    webp.Save(bmp2, pathimg2);
                                }
                                bmp2.Dispose();
                            }

                            // Neither a jpg nor a png source: no resized copy, so the original stays.
                            if (!File.Exists(pathimg2))
                                url = urlOriginal;
                        }
                        else
                        {
                            // Any other source is scaled directly and saved at the sized path.
                            var imgtemp = System.Drawing.Image.FromFile(pathimg);
                            var image = new Library().Scale(imgtemp, width, height, aplicalargura);
                            imgtemp.Dispose();
                            image.Save(pathimg2);
                            image.Dispose();
                        }                        
                    }
                }
            }

            return url;
        }

        /// <summary>
        /// For an existing .jpg or .png file, a WebP file with the same name is made beside it
        /// once, and its URL is returned. A WebP file, a missing file or any other type returns the
        /// path without conversion. The WebP URL is lower-cased, so "/Img/A.JPG" comes back as
        /// "img/a.webp" in lower case.
        /// </summary>
        public string GetImageWebp(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                var pathimg = HttpContext.Current.Server.MapPath(url);

                if (File.Exists(pathimg))
                {
                    var nDir = Path.GetDirectoryName(url);
                    // Name plus extension is the same file name, so this only rebuilds the url
                    // through Path, which changes the separators.
                    var nName = Path.GetFileNameWithoutExtension(url) + Path.GetExtension(url);

                    url = Path.Combine(nDir, nName);

                    if(!pathimg.ToLower().Contains(".webp"))
                    {
                        if(pathimg.ToLower().Contains(".jpg") || pathimg.ToLower().Contains(".png"))
                        {
                            string pathimg2 = "";
                            string url2 = "";

                            if (pathimg.ToLower().Contains(".jpg"))
                            {
                                pathimg2 = pathimg.ToLower().Replace(".jpg", ".webp");
                                url2 = url.ToLower().Replace(".jpg", ".webp");
                            }
                            else if(pathimg.ToLower().Contains(".png"))
                            {
                                pathimg2 = pathimg.ToLower().Replace(".png", ".webp");
                                url2 = url.ToLower().Replace(".png", ".webp");
                            }    

                            // An existing WebP copy is not re-encoded; its URL is returned at the
                            // end of this branch.
                            if (!File.Exists(pathimg2))
                            {
                                var bmp = new Bitmap(pathimg);
                                using (var webp = new WebP())
                                {                       
                                    webp.Save(bmp, pathimg2);
                                }
                                bmp.Dispose();
                                
                                // If the encoder left no file, the url of the original image is
                                // returned.
                                if(File.Exists(pathimg2))
                                    return url2;
                                else
                                    return url;
                            }

                            return url2;
                        }
                    }

                }
            }

            return url;
        }

        /// <summary>
        /// Turns saveToPath into a "/dir" form with no "~" and no trailing slash, so "~/uploads/"
        /// and "uploads" both become "/uploads". It then writes the upload to disk, with an
        /// optional GUID prefix that gives each save a distinct name, and records it. It returns
        /// the new record's ID, or 0 when nothing was recorded.
        /// </summary>
        public int SaveImagePath(string saveToPath, HttpPostedFileBase file, bool aplicaGuid = true, bool saveWebp = false)
        {
            var retorno = 0;

            if (!string.IsNullOrEmpty(saveToPath) && file != null)
            {
                if (file.ContentLength > 0)
                {
                    if (saveToPath.Substring(0, 1) == "~")
                        saveToPath = saveToPath.Substring(1, saveToPath.Length - 1);

                    if (saveToPath.Substring(0, 1) != "/")
                        saveToPath = "/" + saveToPath;

                    if (saveToPath.Substring(saveToPath.Length - 1, 1) == "/")
                        saveToPath = saveToPath.Substring(0, saveToPath.Length - 1);

                    // Adding "~" back lets MapPath resolve the folder from the application root.
                    var dirFile = "~" + saveToPath;
                    var nameFile = Path.GetFileName(file.FileName);
                    // An upload with a blocked extension returns 0 before anything is written.
                    if (ExtensaoExecutavel(nameFile))
                        return retorno;
                    var nameFileSave = (aplicaGuid ? Guid.NewGuid() + "_" : "") + nameFile;
                    var pathFile = Path.Combine(HttpContext.Current.Server.MapPath(dirFile), nameFileSave);

                    // No folder is created here, so the target directory must already exist.
                    file.SaveAs(pathFile);

                    // With saveWebp, the record points to the WebP copy and not the upload. For
                    // "foto.jpg" saved as "<guid>_foto.jpg", Diretorio becomes
                    // "/uploads/<guid>_foto.webp" and Filename becomes "foto.webp". The uploaded
                    // file stays on disk without a record. Only .jpg and .png are recorded in this
                    // branch; any other type is written to disk, but 0 is returned.
                    if (saveWebp)
                    {
                        var ext = Path.GetExtension(nameFileSave);
                        var onlyNameFile = Path.GetFileNameWithoutExtension(nameFileSave);
                        var onlyNameFile2 = Path.GetFileNameWithoutExtension(nameFile);
                        // This is the physical path without an extension, and ".webp" is appended
                        // to it below.
                        var pathFile2 = Path.Combine(HttpContext.Current.Server.MapPath(dirFile), onlyNameFile);

                        if (ext.ToLower() == "jpg" || ext.ToLower() == ".jpg")
                        {       
                            System.Drawing.Bitmap bmp = new Bitmap(pathFile);
                            var filewebp = pathFile2 + ".webp";
                            using(var webp = new WebP())
                            {                       
                                webp.Save(bmp, filewebp);
                            }
                            bmp.Dispose();

                            var download = new Dominio.tb_Download();
                            download.Diretorio = saveToPath + "/" + onlyNameFile + ".webp";
                            download.Extension = "webp";
                            download.ContentType = "image/webp";
                            download.Filename = onlyNameFile2 + ".webp";

                            retorno = SalvarDownload(download);
                        }
                        else if (ext.ToLower() == "png" || ext.ToLower() == ".png")
                        {                     
                            System.Drawing.Bitmap bmp = new Bitmap(pathFile);
                            var filewebp = pathFile2 + ".webp";
                            using(var webp = new WebP())
                            {                       
                                webp.Save(bmp, filewebp);
                            }
                            bmp.Dispose();

                            var download = new Dominio.tb_Download();
                            download.Diretorio = saveToPath + "/" + onlyNameFile + ".webp";
                            download.Extension = "webp";
                            download.ContentType = "image/webp";
                            download.Filename = onlyNameFile2 + ".webp";

                            retorno = SalvarDownload(download);
                        }
                    }
                    else
                    {
                        var download = new Dominio.tb_Download();
                        download.Diretorio = saveToPath + "/" + nameFileSave;
                        // Extension is stored in lower case without the dot, while Filename keeps
                        // file.FileName as sent; the disk name was built from Path.GetFileName of
                        // it.
                        download.Extension = Path.GetExtension(file.FileName).Replace(".", "").ToLower();
                        download.ContentType = file.ContentType;
                        download.Filename = file.FileName;

                        retorno = SalvarDownload(download);
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Uses the same path normalization, blocked-extension check and optional GUID prefix as
        /// SaveImagePath, without the WebP branch. Any allowed file is written and recorded as
        /// uploaded, and the new ID is returned, or 0 when nothing was saved.
        /// </summary>
        public int SaveFilePath(string saveToPath, HttpPostedFileBase file, bool aplicaGuid = true)
        {
            var retorno = 0;

            if (!string.IsNullOrEmpty(saveToPath) && file != null)
            {
                if (file.ContentLength > 0)
                {
                    if (saveToPath.Substring(0, 1) == "~")
                        saveToPath = saveToPath.Substring(1, saveToPath.Length - 1);

                    if (saveToPath.Substring(0, 1) != "/")
                        saveToPath = "/" + saveToPath;

                    if (saveToPath.Substring(saveToPath.Length - 1, 1) == "/")
                        saveToPath = saveToPath.Substring(0, saveToPath.Length - 1);

                    var dirFile = "~" + saveToPath;
                    var nameFile = Path.GetFileName(file.FileName);
                    if (ExtensaoExecutavel(nameFile))
                        return retorno;
                    var nameFileSave = (aplicaGuid ? Guid.NewGuid() + "_" : "") + nameFile;
                    var pathFile = Path.Combine(HttpContext.Current.Server.MapPath(dirFile), nameFileSave);

                    file.SaveAs(pathFile);

                    var download = new Dominio.tb_Download();
                    download.Diretorio = saveToPath + "/" + nameFileSave;
                    download.Extension = Path.GetExtension(file.FileName).Replace(".", "").ToLower();
                    download.ContentType = file.ContentType;
                    download.Filename = file.FileName;

                    retorno = SalvarDownload(download);
                }
            }

            return retorno;
        }
    }
}
