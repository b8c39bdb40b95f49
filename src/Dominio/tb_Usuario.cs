using System;

namespace Dominio
{
    /// <summary>
    /// A user account of type UsuarioTipoID. The password is held only as SaltKey and PasswordHash,
    /// and SenhaGuid sits alongside them.
    /// </summary>
    public class tb_Usuario
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int UsuarioID { get; set; }
        public string Nome { get; set; }
        public string Login { get; set; }
        public string Email { get; set; }
        public bool Deletado { get; set; }
        public int UsuarioTipoID { get; set; }
        public Guid SenhaGuid { get; set; }
        public string SaltKey { get; set; }
        public string PasswordHash { get; set; }
        public DateTime DataCriacao { get; set; }
    }
}
