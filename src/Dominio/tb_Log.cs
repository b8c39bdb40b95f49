using System;

namespace Dominio
{
    /// <summary>
    /// One log entry. UsuarioID is nullable, so an entry can exist without a user.
    /// </summary>
    public class tb_Log
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int LogID { get; set; }
        public int? UsuarioID { get; set; }
        public string Descricao { get; set; }
        public string Complemento { get; set; }
        public DateTime DataCriacao { get; set; }
    }
}
