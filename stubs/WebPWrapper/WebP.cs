// Stand-in for the WebPWrapper package, which is not served here: only the members the library
// calls, encoding through Debian's libwebp (libwebp.so.7).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WebPWrapper
{
    public sealed class WebP : IDisposable
    {
        [DllImport("libwebp.so.7")]
        private static extern UIntPtr WebPEncodeBGRA(IntPtr bgra, int width, int height, int stride, float quality, out IntPtr output);

        [DllImport("libwebp.so.7")]
        private static extern void WebPFree(IntPtr ptr);

        /// <summary>
        /// Writes the bitmap to path as a lossy WebP file.
        /// </summary>
        public void Save(Bitmap bmp, string path)
        {
            var dados = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            IntPtr saida = IntPtr.Zero;

            try
            {
                int tamanho = (int)WebPEncodeBGRA(dados.Scan0, bmp.Width, bmp.Height, dados.Stride, 75, out saida).ToUInt32();

                if (tamanho == 0)
                    throw new InvalidOperationException("WebP encoding failed");

                var bytes = new byte[tamanho];
                Marshal.Copy(saida, bytes, 0, tamanho);
                File.WriteAllBytes(path, bytes);
            }
            finally
            {
                if (saida != IntPtr.Zero)
                    WebPFree(saida);
                bmp.UnlockBits(dados);
            }
        }

        public void Dispose()
        {
        }
    }
}
