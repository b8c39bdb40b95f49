namespace Dominio
{
    /// <summary>
    /// A user type holding only its key.
    /// </summary>
    public class tb_UsuarioTipo
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int UsuarioTipoID { get; set; }
    }
}
