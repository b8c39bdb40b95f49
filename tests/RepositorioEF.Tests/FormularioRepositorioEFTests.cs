/*
 * Checks the tracking, reseller and customer service repositories. A save with an existing ID
 * updates the row, and for resellers and service messages Deletado is taken from the object saved.
 */
using System;
using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class FormularioRepositorioEFTests : BancoDeTestes
    {
        [Fact]
        public void Rastreamento()
        {
            var guid = Guid.NewGuid();
            new RastreamentoRepositorioEF().Salvar(new tb_Rastreamento { Email = "ana@x", Acao = "abriu", Guid = guid });
            // Saving with RastreamentoID 1 overwrites the first record, and the Single check below
            // confirms no second row was added.
            new RastreamentoRepositorioEF().Salvar(new tb_Rastreamento { RastreamentoID = 1, Email = "ana@x", Acao = "clicou", Guid = guid, Score = 3, Pulou = true });

            var rastro = new RastreamentoRepositorioEF().ListarPorId("1");
            Assert.Equal(new object[] { "clicou", guid, 3, true }, new object[] { rastro.Acao, rastro.Guid, rastro.Score, rastro.Pulou });
            Assert.Single(new RastreamentoRepositorioEF().ListarTodos());
            // A non-numeric ID gives null.
            Assert.Null(new RastreamentoRepositorioEF().ListarPorId("x"));
        }

        [Fact]
        public void RevendaAtualizacaoCopiaDeletado()
        {
            new RevendaRepositorioEF().Salvar(new tb_Revenda { Nome = "Loja A", CNPJ = "1" });
            new RevendaRepositorioEF().Salvar(new tb_Revenda { Nome = "Loja B" });
            // Deleting by ID alone hides Loja A.
            new RevendaRepositorioEF().Excluir(new tb_Revenda { RevendaID = 1 });
            Assert.Null(new RevendaRepositorioEF().ListarPorId("1"));

            // A save with Deletado left false restores Loja A with the new CNPJ, while the next
            // save hides Loja B, leaving only CNPJ "2" listed.
            new RevendaRepositorioEF().Salvar(new tb_Revenda { RevendaID = 1, Nome = "Loja A", CNPJ = "2" });
            new RevendaRepositorioEF().Salvar(new tb_Revenda { RevendaID = 2, Nome = "Loja B", Deletado = true });
            Assert.Equal(new[] { "2" }, new RevendaRepositorioEF().ListarTodos().Select(x => x.CNPJ));
        }

        [Fact]
        public void SacAtualizacaoCopiaDeletado()
        {
            new SacRepositorioEF().Salvar(new tb_Sac { Nome = "Ana", Assunto = "troca" });
            new SacRepositorioEF().Salvar(new tb_Sac { Nome = "Bia" });
            new SacRepositorioEF().Excluir(new tb_Sac { SacID = 1 });
            Assert.Null(new SacRepositorioEF().ListarPorId("1"));

            // As with resellers, the first message is restored with the new subject and the second
            // is hidden by the save that sets Deletado.
            new SacRepositorioEF().Salvar(new tb_Sac { SacID = 1, Nome = "Ana", Assunto = "defeito" });
            new SacRepositorioEF().Salvar(new tb_Sac { SacID = 2, Nome = "Bia", Deletado = true });
            Assert.Equal(new[] { "defeito" }, new SacRepositorioEF().ListarTodos().Select(x => x.Assunto));
        }
    }
}
