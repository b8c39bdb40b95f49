/*
 * Saves and reads users, using Deletado for soft deletion. Salvar and Excluir use the instance's
 * Contexto, while the read methods open and dispose their own, so the entities they return are
 * tracked by no context. Salvar still updates such an entity because it refetches the row by ID
 * and copies the fields across.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;
using System.Security.Cryptography;

namespace RepositorioEF
{
    public class UsuarioRepositorioEF : IRepositorio<tb_Usuario> 
    {
        private readonly Contexto contexto;

        public UsuarioRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_Usuario entidade)
        {
            if (entidade.UsuarioID > 0)
            {
                var user = contexto.Usuarios.First(x => x.UsuarioID == entidade.UsuarioID);

                user.Nome = entidade.Nome;
                user.Login = entidade.Login;
                user.Email = entidade.Email;
                user.Deletado = entidade.Deletado;
                user.UsuarioTipoID = entidade.UsuarioTipoID;
                user.SenhaGuid = entidade.SenhaGuid;
                // Salt and hash are replaced only when a new SaltKey is supplied, so an update
                // with an empty SaltKey keeps the current password.
                if(!string.IsNullOrEmpty(entidade.SaltKey))
                {
                    user.SaltKey = entidade.SaltKey;
                    user.PasswordHash = entidade.PasswordHash;
                }
            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.Usuarios.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public void Excluir(tb_Usuario entidade)
        {
            var user = contexto.Usuarios.First(x => x.UsuarioID == entidade.UsuarioID);
            user.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_Usuario> ListarTodos()
        {
            // ToList runs the query before the context is disposed, so the caller gets a filled
            // list rather than a query on a closed context.
            using (var cont = new Contexto())
                return cont.Usuarios.Where(n => !n.Deletado).ToList(); 
        }

        public tb_Usuario ListarPorId(string id)
        {
            int idInt = 0;
            int.TryParse(id, out idInt);
            using (var cont = new Contexto())
                return cont.Usuarios.FirstOrDefault(x => x.UsuarioID == idInt && !x.Deletado);
        }
    }
}
