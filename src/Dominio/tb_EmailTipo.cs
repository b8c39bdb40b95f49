namespace Dominio
{
    /// <summary>
    /// An email type tied to one sending server. ListarTodos orders the types by Ordem.
    /// </summary>
    public class tb_EmailTipo
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int EmailTipoID { get; set; }
        public int EmailEnvioID { get; set; }
        public int Ordem { get; set; }
    }
}
