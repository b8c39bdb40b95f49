/*
 * A product in a category, holding its text, seals, SEO fields and publication state.
 */
using System;

namespace Dominio
{
    public class tb_Produto
    {
        [System.ComponentModel.DataAnnotations.Key]
        public int ProdutoID { get; set; }
        public int CategoriaID { get; set; }
        public string Nome { get; set; }
        public string Chamada { get; set; }
        public string DescricaoE { get; set; }
        public string DescricaoD { get; set; }
        public string DescricaoID { get; set; }
        public string Flag { get; set; }
        public string Selo1 { get; set; }
        public string Selo2 { get; set; }
        public string Selo3 { get; set; }
        public string Selo4 { get; set; }
        public string Selo5 { get; set; }
        public string Selo6 { get; set; }
        public string Selo7 { get; set; }
        public string Selo8 { get; set; }
        public string Selo9 { get; set; }
        /// <summary>
        /// The product's own download. The images saved by the example go in tb_ProdutoImagem
        /// instead.
        /// </summary>
        public int DownloadID { get; set; }
        /// <summary>
        /// ListaCategoria lists only products where this is true.
        /// </summary>
        public bool Publicado { get; set; }
        /// <summary>
        /// Nullable, unlike the category's Ordem.
        /// </summary>
        public int? Ordem { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Keywords { get; set; }
        /// <summary>
        /// Joined after the category's SEUrl to form the item URL, so "canetas" and "p1" give
        /// "/canetas/p1".
        /// </summary>
        public string SEUrl { get; set; }
        public bool Deletado { get; set; }
        public DateTime DataCriacao { get; set; }
        /// <summary>
        /// Being virtual allows Entity Framework to load the category lazily.
        /// </summary>
        public virtual tb_Categoria tb_Categoria { get; set; }
    }
}
