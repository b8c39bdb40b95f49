using System;
using System.Drawing;

namespace RepositorioEF
{
    public class Library
    {
        /// <summary>
        /// Returns a new image with the source's proportions: fitted inside width x height, or,
        /// with aplicalargura, taking the whole width with the height that follows from it.
        /// </summary>
        public Image Scale(Image imagem, int width, int height, bool aplicalargura)
        {
            double fator = (double)width / imagem.Width;

            if (!aplicalargura)
                fator = Math.Min(fator, (double)height / imagem.Height);

            int novaLargura = Math.Max(1, (int)Math.Round(imagem.Width * fator));
            int novaAltura = Math.Max(1, (int)Math.Round(imagem.Height * fator));

            return new Bitmap(imagem, novaLargura, novaAltura);
        }
    }
}
