/*
 * A popup contact from the blog, holding only Nome and Email.
 */
using System;

namespace Dominio
{
    public class tb_ContatoPopupBlog
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int ContatoPopupBlogID { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public bool Deletado { get; set; }
        /// <summary>
        /// Kept unchanged when the row is saved again by its ID.
        /// </summary>
        public DateTime DataCriacao { get; set; }
    }
}
