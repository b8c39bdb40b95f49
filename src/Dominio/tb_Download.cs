/*
 * A stored file. UrlPorId returns its Diretorio.
 */
namespace Dominio
{
    public class tb_Download
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int DownloadID { get; set; }
        public string Diretorio { get; set; }
        public string ContentType { get; set; }
        public string Filename { get; set; }
        /// <summary>
        /// The tests store this without the dot, as "pdf".
        /// </summary>
        public string Extension { get; set; }
    }
}
