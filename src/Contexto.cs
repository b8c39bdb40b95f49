/*
 * Defines the Entity Framework context that every repository here opens to reach the database,
 * with one DbSet per table, plus two plain classes that hold login data. Some repositories keep
 * one Contexto for their lifetime, and others create a short-lived one for each read.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using Dominio;
using System.Data.SqlClient;

namespace RepositorioEF
{
    public class Contexto : DbContext
    {
        /// <summary>
        /// DbContext looks for a connection string with this name in the application configuration
        /// before it treats the name as a database name.
        /// </summary>
        public Contexto() : base("ConexaoDB")  
        {

        }

        public DbSet<tb_Categoria> Categoria { get; set; }
        public DbSet<tb_ContatoPopup> ContatoPopup { get; set; }
        public DbSet<tb_ContatoPopupBlog> ContatoPopupBlog { get; set; }
        public DbSet<tb_Download> Downloads { get; set; }
        public DbSet<tb_EmailEnvio> EmailEnvio { get; set; }
        public DbSet<tb_EmailRecebimento> EmailRecebimento { get; set; }
        public DbSet<tb_EmailTemplate> EmailTemplate { get; set; }
        public DbSet<tb_EmailTipo> EmailTipo { get; set; }
        public DbSet<tb_Log> Log { get; set; }
        public DbSet<tb_NewsletterBlog> NewsletterBlog { get; set; }
        public DbSet<tb_Produto> Produto { get; set; }
        public DbSet<tb_ProdutoImagem> ProdutoImagem { get; set; }
        public DbSet<tb_ProdutoRelacionado> ProdutoRelacionado { get; set; }
        public DbSet<tb_Rastreamento> Rastreamento { get; set; }
        public DbSet<tb_Revenda> Revenda { get; set; }
        public DbSet<tb_Sac> Sac { get; set; }
        public DbSet<tb_Usuario> Usuarios { get; set; }
        public DbSet<tb_UsuarioTipo> UsuariosTipo { get; set; }


        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            // With pluralization removed, each DbSet maps to a table named exactly after its
            // entity class, so tb_Usuario maps to table tb_Usuario rather than tb_Usuarios.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
        }
    }

    /// <summary>
    /// Holds the data of a user being authenticated. UsuarioID carries the Key attribute, so any
    /// model that includes this class uses it as the primary key.
    /// </summary>
    public class Account
    {
        //
        // Summary:
        //     Gets or sets the primary key for Account.
        [System.ComponentModel.DataAnnotations.Key]
        public int UsuarioID { get; set; }

        //
        // Summary:
        //     Gets or sets the Guid Id.
        public System.Guid Guid { get; set; }

        //
        // Summary:
        //     Gets or sets the login name.
        public string Login { get; set; }

        //
        // Summary:
        //     Gets or sets the password.
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the roles.
        /// </summary>
        public string[] Roles { get; set; }
    }

    public class AccountViewModel
    {
        //
        // Summary:
        //     Gets or sets the account being authenticated.
        public Account Account { get; set; }
    }
}
