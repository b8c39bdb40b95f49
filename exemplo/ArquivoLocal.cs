using System.IO;
using System.Web;

namespace Exemplo
{
    /// <summary>
    /// The upload the web site's framework hands to SaveImagePath and SaveFilePath, here over a
    /// file on disk.
    /// </summary>
    public class ArquivoLocal : HttpPostedFileBase
    {
        private readonly string caminho;
        private readonly string tipo;

        public ArquivoLocal(string caminho, string tipo)
        {
            this.caminho = caminho;
            this.tipo = tipo;
        }

        public override string FileName
        {
            get { return Path.GetFileName(caminho); }
        }

        public override string ContentType
        {
            get { return tipo; }
        }

        public override int ContentLength
        {
            get { return (int)new FileInfo(caminho).Length; }
        }

        public override void SaveAs(string filename)
        {
            File.Copy(caminho, filename, true);
        }
    }
}
