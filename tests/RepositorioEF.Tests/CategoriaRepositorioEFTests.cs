using System.Linq;
using Dominio;
using Xunit;

namespace RepositorioEF.Tests
{
    public class CategoriaRepositorioEFTests : BancoDeTestes
    {
        [Fact]
        public void InserirEmPosicaoOcupadaDeslocaAsSeguintes()
        {
            var repositorio = new CategoriaRepositorioEF();
            foreach (var (nome, ordem) in new[] { ("A", 1), ("B", 2), ("C", 3), ("D", 2) })
                new CategoriaRepositorioEF().Salvar(new tb_Categoria { Nome = nome, Ordem = ordem });

            var lista = repositorio.ListarTodos().ToList();

            Assert.Equal(new[] { "A", "D", "B", "C" }, lista.Select(x => x.Nome));
            Assert.Equal(new[] { 1, 2, 3, 4 }, lista.Select(x => x.Ordem));
        }
    }
}
