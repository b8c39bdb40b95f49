/*
 * Writes audit log rows. GerarLog builds a tb_Log from a description. For the descriptions
 * "inseriu", "atualizou" and "deletou", it also records the current request URL followed by a dump
 * of the entity's non-empty string and non-zero int properties. It then passes the entry to
 * Salvar, which opens and disposes its own context on every call instead of keeping one. Excluir
 * has an empty body, so log rows are not removed through this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RepositorioEF
{
    public class LogRepositorioEF : Dominio.contrato.IRepositorio<Dominio.tb_Log>
    {
        public LogRepositorioEF()
        {
        }

        public void Salvar(Dominio.tb_Log entidade)
        {
            var contexto = new Contexto();

            if (entidade.LogID > 0)
            {
                // First throws for an unknown LogID. Only the user, description and complement are
                // copied, and DataCriacao keeps its stored value.
                var log = contexto.Log.First(x => x.LogID == entidade.LogID);

                log.UsuarioID = entidade.UsuarioID;
                log.Descricao = entidade.Descricao;
                log.Complemento = entidade.Complemento;
            }
            else
            {
                entidade.DataCriacao = DateTime.Now;
                contexto.Log.Add(entidade);
            }

            contexto.SaveChanges();
            contexto.Dispose();
        }

        public void Excluir(Dominio.tb_Log entidade)
        {

        }

        public IEnumerable<Dominio.tb_Log> ListarTodos()
        {
            return new Contexto().Log;
        }

        public Dominio.tb_Log ListarPorId(string id)
        {
            int idInt;
            int.TryParse(id, out idInt);

            using (var cont = new Contexto())
                return cont.Log.FirstOrDefault(x => x.LogID == idInt);
        }

        public void GerarLog(string descricao, object entity = null, int usuarioId = 0, string complemento = null)
        {
            var log = new Dominio.tb_Log();
            log.LogID = 0;
            log.Descricao = descricao;

            // The case-insensitive match on these three words is what triggers the property dump,
            // and for them the entity must not be null. Any other description is logged with the
            // complemento that was passed in.
            if (descricao.ToLower() == "inseriu" || descricao.ToLower() == "atualizou" || descricao.ToLower() == "deletou")
            {
                var propriedades = entity.GetType().GetProperties();
                var valores = "<br>";
                foreach (var propriedade in propriedades)
                {
                    var value = propriedade.GetValue(entity, null);
                    // Strings shorter than 250 characters and non-zero ints are added as "Name:
                    // value<br>". For example, Nome "X" and ID 5 give "<br>Nome: X<br>ID: 5<br>".
                    // Other types are skipped.
                    if (value is string && false == string.IsNullOrEmpty((string)value))
                    {
                        if ((value as string).Length < 250)
                        {
                            valores += propriedade.Name + ": " + value + "<br>";
                        }

                    }
                    else if (value is int && (int)value != 0)
                    {
                        valores += propriedade.Name + ": " + value + "<br>";
                    }
                }
                if (valores == "<br>")
                    valores = "";

                // For the three dump descriptions, this replaces any complemento argument and
                // needs HttpContext.Current.
                complemento = System.Web.HttpContext.Current.Request.Url.AbsoluteUri + valores;
            }

            // A usuarioId of 0 or an empty complemento leaves that field unset on the new entry.
            if (usuarioId > 0)
                log.UsuarioID = usuarioId;

            if (!string.IsNullOrEmpty(complemento))
                log.Complemento = complemento;

            // LogID was set to 0, so Salvar always inserts and stamps DataCriacao.
            Salvar(log);
        }
    }
}
