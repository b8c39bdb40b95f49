/*
 * Stores and reads SMTP sender configurations, using the Deletado flag for soft deletion, and
 * turns a stored configuration into a ConfigEmailType for sending mail. All methods share one
 * Contexto per repository instance, so entities loaded by one call stay tracked and are written by
 * later SaveChanges calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dominio;
using Dominio.contrato;

namespace RepositorioEF
{
    public class EmailEnvioRepositorioEF : IRepositorio<tb_EmailEnvio> 
    {
        private readonly Contexto contexto;

        public EmailEnvioRepositorioEF()
        {
            contexto = new Contexto();
        }

        public void Salvar(tb_EmailEnvio entidade)
        {
            // A positive ID means an update: First fetches the tracked row, throws when no row has
            // that ID, and its fields are then overwritten. Deletado keeps its stored value.
            if (entidade.EmailEnvioID > 0)
            {
                var envio = contexto.EmailEnvio.First(x => x.EmailEnvioID == entidade.EmailEnvioID);

                envio.EmailTemplateID = entidade.EmailTemplateID;
                envio.Email = entidade.Email;
                envio.Senha = entidade.Senha;
                envio.Smtp = entidade.Smtp;
                envio.Porta = entidade.Porta;
                envio.NomeParaEnvio = entidade.NomeParaEnvio;
                envio.TemSSL = entidade.TemSSL;
                envio.Implicito = entidade.Implicito;
            }
            else
            {
                entidade.Deletado = false;
                contexto.EmailEnvio.Add(entidade);
            }

            contexto.SaveChanges();
        }

        public void Excluir(tb_EmailEnvio entidade)
        {
            var envio = contexto.EmailEnvio.First(x => x.EmailEnvioID == entidade.EmailEnvioID);
            envio.Deletado = true;
            contexto.SaveChanges();
        }

        public IEnumerable<tb_EmailEnvio> ListarTodos()
        {
            // The query is deferred and runs against this instance's context each time the result
            // is enumerated.
            return contexto.EmailEnvio.Where(n => !n.Deletado);
        }

        public tb_EmailEnvio ListarPorId(string id)
        {
            int idInt = 0;
            // An unparseable id leaves idInt at 0, so the lookup finds nothing unless a row has ID
            // 0.
            int.TryParse(id, out idInt);
            return contexto.EmailEnvio.FirstOrDefault(x => x.EmailEnvioID == idInt && !x.Deletado);
        }

        public ConfigEmailType RetornaDadosSmtpId(int id)
        {
            // Goes through ListarPorId, so a missing or soft-deleted configuration yields null.
            tb_EmailEnvio config = ListarPorId(id.ToString());
            if (config != null)
            {
                ConfigEmailType mtp = new ConfigEmailType();
                mtp.Host = config.Smtp.Trim();
                mtp.Email = config.Email.Trim();
                mtp.Senha = config.Senha.Trim();
                mtp.Port = config.Porta;
                mtp.TemSSL = config.TemSSL;
                mtp.Implicito = config.Implicito;
                mtp.NomeEnvio = config.NomeParaEnvio.Trim();
                // A null template ID leaves EmailTemplateID unset on the result.
                if(config.EmailTemplateID.HasValue) mtp.EmailTemplateID = config.EmailTemplateID.ToString();
                return mtp;
            }
            else
            {
                return null;
            }
        }
    }
}
