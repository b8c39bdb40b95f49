using System.Collections.Generic;

namespace Dominio
{
    /// <summary>
    /// A page of EstruturaProduto entries along with the total page count.
    /// </summary>
    public class ListaPaginada
    {
        public List<EstruturaProduto> lista { get; set; }
        public int qPaginas { get; set; }
        public int nPagina { get; set; }
    }
}
