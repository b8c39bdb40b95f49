using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace RepositorioEF.Tests
{
    /// <summary>
    /// The web site's part for the web jobs: an ASP.NET application domain on a folder of its own,
    /// whose bin holds this test output and whose Web.config is this assembly's App.config. Run
    /// takes a static test method and calls it there inside a request for /default.aspx.
    /// </summary>
    public class SiteDeTestes : MarshalByRefObject
    {
        public static readonly string Pasta = Path.Combine(Path.GetTempPath(), "repositorioef-site");
        private static SiteDeTestes site;

        public static void Run(Action teste)
        {
            if (site == null)
            {
                if (Directory.Exists(Pasta))
                    Directory.Delete(Pasta, true);
                var bin = Directory.CreateDirectory(Path.Combine(Pasta, "bin")).FullName;
                foreach (var arquivo in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                    File.Copy(arquivo, Path.Combine(bin, Path.GetFileName(arquivo)), true);
                File.Copy(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, Path.Combine(Pasta, "Web.config"), true);
                site = (SiteDeTestes)ApplicationHost.CreateApplicationHost(typeof(SiteDeTestes), "/", Pasta);
            }
            site.Executar(teste);
        }

        public void Executar(Action teste)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("default.aspx", "", new StringWriter()));
            try
            {
                teste();
            }
            catch (Exception erro)
            {
                // xunit's exceptions cannot cross application domains; their text can.
                throw new Exception(erro.ToString());
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
