/*
 * Contract for saving, deleting, listing and looking up entities of T by a string id.
 */
using Dominio.Estruturas;
using System.Collections.Generic;

namespace Dominio.contrato
{
    public interface IRepositorio<T>
    {
        void Salvar(T entidade);
        void Excluir(T entidade);
        IEnumerable<T> ListarTodos();
        T ListarPorId(string id);
    }
}
