/*
 * Stores popup contact records through Entity Framework. An entity with a positive ID has its
 * name, email, company and phone copied onto the stored row, and any other entity is stamped with
 * the current time and added. Deletion only sets the Deletado flag, and both read methods leave
 * flagged rows out. Writes go through the context the constructor creates and keeps for the
 * repository's lifetime, while each read opens its own context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositorioEF
{
    public class ContatoPopupRepositorioEF : Dominio.contrato.IRepositorio<Dominio.tb_ContatoPopup>
    {
        private readonly Contexto contexto;

        public ContatoPopupRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(Dominio.tb_ContatoPopup entidade)
        {
            if (entidade.ContatoPopupID > 0)
            {
                // First throws when no row has this ID, so an unknown ID fails instead of being
                // inserted. Only these four fields are copied; DataCriacao and Deletado on the
                // stored row keep their values.
                var contato = contexto.ContatoPopup.First(x => x.ContatoPopupID == entidade.ContatoPopupID);

                contato.Nome = entidade.Nome;
                contato.Email = entidade.Email;
                contato.Empresa = entidade.Empresa;
                contato.Telefone = entidade.Telefone;

            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.ContatoPopup.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public int SalvarRetorno(Dominio.tb_ContatoPopup entidade)
        {
            if (entidade.ContatoPopupID > 0)
            {
                var contato = contexto.ContatoPopup.First(x => x.ContatoPopupID == entidade.ContatoPopupID);

                contato.Nome = entidade.Nome;
                contato.Email = entidade.Email;
                contato.Empresa = entidade.Empresa;
                contato.Telefone = entidade.Telefone;

            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.ContatoPopup.Add(entidade);
            }

            contexto.SaveChanges();

            // For an insert, SaveChanges writes the database-generated key back into the added
            // entity, so the caller gets the new ID; for an update it is the ID passed in.
            return entidade.ContatoPopupID;
        }

        public void Excluir(Dominio.tb_ContatoPopup entidade)
        {
            var contato = contexto.ContatoPopup.First(x => x.ContatoPopupID == entidade.ContatoPopupID);
            contato.Deletado = true;

            contexto.SaveChanges();
        }

        public IEnumerable<Dominio.tb_ContatoPopup> ListarTodos()
        {
            // The context is not disposed here, so the returned query stays open and runs only
            // when it is enumerated.
            return new Contexto().ContatoPopup.Where(n => !n.Deletado);
        }

        public Dominio.tb_ContatoPopup ListarPorId(string id)
        {
            int idInt;
            // An empty or non-numeric id parses to 0 and is searched for as ID 0 rather than
            // raising an error.
            int.TryParse(id, out idInt);

            using (var cont = new Contexto())
                return cont.ContatoPopup.FirstOrDefault(x => x.ContatoPopupID == idInt && !x.Deletado);
        }
    }
}
