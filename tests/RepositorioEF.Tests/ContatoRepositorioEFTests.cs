/*
 * Checks the contact repositories. SalvarRetorno returns the new ID, and a save with an existing
 * ID updates the row while keeping DataCriacao. Excluir hides the row from both ListarPorId and
 * ListarTodos. For the newsletter, an update takes Deletado from the object given, which revives a
 * deleted row.
 */
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class ContatoRepositorioEFTests : BancoDeTestes
    {
        [Fact]
        public void ContatoPopup()
        {
            // This is the first row, so the returned ID is 1.
            var id = new ContatoPopupRepositorioEF().SalvarRetorno(new tb_ContatoPopup { Nome = "Ana", Email = "ana@x" });
            var criado = new ContatoPopupRepositorioEF().ListarPorId(id.ToString()).DataCriacao;
            // Giving the ID makes this an update, not a new row.
            new ContatoPopupRepositorioEF().Salvar(new tb_ContatoPopup { ContatoPopupID = id, Nome = "Ana", Empresa = "Loja", Telefone = "1" });
            new ContatoPopupRepositorioEF().Salvar(new tb_ContatoPopup { Nome = "Bia" });

            var contato = new ContatoPopupRepositorioEF().ListarPorId(id.ToString());
            // DataCriacao must be unchanged by the update.
            Assert.Equal(new object[] { 1, "Loja", criado }, new object[] { id, contato.Empresa, contato.DataCriacao });
            new ContatoPopupRepositorioEF().Excluir(contato);
            Assert.Null(new ContatoPopupRepositorioEF().ListarPorId("1"));
            Assert.Equal(new[] { "Bia" }, new ContatoPopupRepositorioEF().ListarTodos().Select(x => x.Nome));
        }

        [Fact]
        public void ContatoPopupBlog()
        {
            new ContatoPopupBlogRepositorioEF().Salvar(new tb_ContatoPopupBlog { Nome = "Ana" });
            // This is the second row, so SalvarRetorno returns 2.
            var id = new ContatoPopupBlogRepositorioEF().SalvarRetorno(new tb_ContatoPopupBlog { Nome = "Bia" });
            var criado = new ContatoPopupBlogRepositorioEF().ListarPorId("2").DataCriacao;
            // SalvarRetorno also updates when it is given an existing ID.
            new ContatoPopupBlogRepositorioEF().SalvarRetorno(new tb_ContatoPopupBlog { ContatoPopupBlogID = id, Nome = "Bia", Email = "bia@x" });

            var contato = new ContatoPopupBlogRepositorioEF().ListarPorId("2");
            Assert.Equal(new object[] { 2, "bia@x", criado }, new object[] { id, contato.Email, contato.DataCriacao });
            new ContatoPopupBlogRepositorioEF().Excluir(contato);
            Assert.Null(new ContatoPopupBlogRepositorioEF().ListarPorId("2"));
            Assert.Equal(new[] { "Ana" }, new ContatoPopupBlogRepositorioEF().ListarTodos().Select(x => x.Nome));
        }

        [Fact]
        public void NewsletterAtualizacaoCopiaDeletado()
        {
            new NewsletterBlogRepositorioEF().Salvar(new tb_NewsletterBlog { Nome = "Ana", Email = "ana@x" });
            // Excluir needs only the ID.
            new NewsletterBlogRepositorioEF().Excluir(new tb_NewsletterBlog { NewsletterBlogID = 1 });
            Assert.Null(new NewsletterBlogRepositorioEF().ListarPorId("1"));

            // Saving by ID with Deletado left false brings the row back with the new email, and
            // Single confirms no second row was added.
            new NewsletterBlogRepositorioEF().Salvar(new tb_NewsletterBlog { NewsletterBlogID = 1, Nome = "Ana", Email = "ana@y" });
            Assert.Equal("ana@y", new NewsletterBlogRepositorioEF().ListarTodos().Single().Email);
        }
    }
}
