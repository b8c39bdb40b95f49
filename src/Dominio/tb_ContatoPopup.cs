/*
 * A contact left through the popup form. SalvarRetorno returns its new ID.
 */
using System;

namespace Dominio
{
    public class tb_ContatoPopup
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int ContatoPopupID { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Empresa { get; set; }
        public string Telefone { get; set; }
        public bool Deletado { get; set; }
        /// <summary>
        /// Set on the first save and kept when the row is saved again by its ID.
        /// </summary>
        public DateTime DataCriacao { get; set; }
    }
}
