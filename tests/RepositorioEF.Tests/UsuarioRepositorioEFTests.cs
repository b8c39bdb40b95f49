/*
 * Checks that UsuarioRepositorioEF updates a user without touching the stored salt and hash unless
 * a new SaltKey comes with the save. It also checks that a deleted user is no longer returned by
 * ListarPorId or ListarTodos. A second test checks that user types read back by
 * UsuarioTipoRepositorioEF get keys 1 and 2 in insert order.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class UsuarioRepositorioEFTests : BancoDeTestes
    {
        [Fact]
        public void SenhaSoMudaComSaltKeyEExcluirOculta()
        {
            new UsuarioRepositorioEF().Salvar(new tb_Usuario { Nome = "Ana", SaltKey = "s1", PasswordHash = "h1" });
            new UsuarioRepositorioEF().Salvar(new tb_Usuario { Nome = "Bia" });
            // No SaltKey is given, so only the name changes. The stored "s1" and "h1" must survive
            // the update.
            new UsuarioRepositorioEF().Salvar(new tb_Usuario { UsuarioID = 1, Nome = "Ana Lima" });
            var usuario = new UsuarioRepositorioEF().ListarPorId("1");
            Assert.Equal(new[] { "Ana Lima", "s1", "h1" }, new[] { usuario.Nome, usuario.SaltKey, usuario.PasswordHash });

            // With a SaltKey present, both the salt and the hash are replaced.
            new UsuarioRepositorioEF().Salvar(new tb_Usuario { UsuarioID = 1, Nome = "Ana", SaltKey = "s2", PasswordHash = "h2" });
            usuario = new UsuarioRepositorioEF().ListarPorId("1");
            Assert.Equal(new[] { "s2", "h2" }, new[] { usuario.SaltKey, usuario.PasswordHash });

            // Only the key is set on the object passed in.
            new UsuarioRepositorioEF().Excluir(new tb_Usuario { UsuarioID = 2 });
            Assert.Null(new UsuarioRepositorioEF().ListarPorId("2"));
            Assert.Equal(new[] { "Ana" }, new UsuarioRepositorioEF().ListarTodos().Select(x => x.Nome));
        }

        [Fact]
        public void TiposDeUsuario()
        {
            // The types are written straight through Contexto, because this test makes no save
            // call on UsuarioTipoRepositorioEF.
            using (var contexto = new Contexto())
            {
                contexto.UsuariosTipo.Add(new tb_UsuarioTipo());
                contexto.UsuariosTipo.Add(new tb_UsuarioTipo());
                contexto.SaveChanges();
            }

            Assert.Equal(new[] { 1, 2 }, new UsuarioTipoRepositorioEF().ListarTodos().Select(x => x.UsuarioTipoID));
            Assert.Equal(2, new UsuarioTipoRepositorioEF().ListarPorId("2").UsuarioTipoID);
            // A key with no row gives null, not an exception.
            Assert.Null(new UsuarioTipoRepositorioEF().ListarPorId("3"));
        }
    }
}
