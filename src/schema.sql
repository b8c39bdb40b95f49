-- SQLite tables for the entities in Dominio, one per DbSet of Contexto (names as the classes).

CREATE TABLE tb_Categoria (
    CategoriaID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Descricao nvarchar,
    Cor nvarchar,
    Selo1 nvarchar,
    Selo2 nvarchar,
    Selo3 nvarchar,
    Selo4 nvarchar,
    Selo5 nvarchar,
    Selo6 nvarchar,
    Selo7 nvarchar,
    Selo8 nvarchar,
    Selo9 nvarchar,
    Publicado bit NOT NULL,
    Title nvarchar,
    Description nvarchar,
    Keywords nvarchar,
    SEUrl nvarchar,
    Ordem int NOT NULL,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_Produto (
    ProdutoID INTEGER PRIMARY KEY AUTOINCREMENT,
    CategoriaID int NOT NULL,
    Nome nvarchar,
    Chamada nvarchar,
    DescricaoE nvarchar,
    DescricaoD nvarchar,
    DescricaoID nvarchar,
    Flag nvarchar,
    Selo1 nvarchar,
    Selo2 nvarchar,
    Selo3 nvarchar,
    Selo4 nvarchar,
    Selo5 nvarchar,
    Selo6 nvarchar,
    Selo7 nvarchar,
    Selo8 nvarchar,
    Selo9 nvarchar,
    DownloadID int NOT NULL,
    Publicado bit NOT NULL,
    Ordem int,
    Title nvarchar,
    Description nvarchar,
    Keywords nvarchar,
    SEUrl nvarchar,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_ProdutoImagem (
    ProdutoImagemID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProdutoID int NOT NULL,
    DownloadID int NOT NULL,
    Ordem int NOT NULL
);

CREATE TABLE tb_ProdutoRelacionado (
    ProdutoRelacionadoID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProdutoID int NOT NULL,
    RelacaoProdutoID int NOT NULL
);

CREATE TABLE tb_Download (
    DownloadID INTEGER PRIMARY KEY AUTOINCREMENT,
    Diretorio nvarchar,
    ContentType nvarchar,
    Filename nvarchar,
    Extension nvarchar
);

CREATE TABLE tb_Log (
    LogID INTEGER PRIMARY KEY AUTOINCREMENT,
    UsuarioID int,
    Descricao nvarchar,
    Complemento nvarchar,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_Usuario (
    UsuarioID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Login nvarchar,
    Email nvarchar,
    Deletado bit NOT NULL,
    UsuarioTipoID int NOT NULL,
    SenhaGuid uniqueidentifier NOT NULL,
    SaltKey nvarchar,
    PasswordHash nvarchar,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_UsuarioTipo (
    UsuarioTipoID INTEGER PRIMARY KEY AUTOINCREMENT
);

CREATE TABLE tb_EmailEnvio (
    EmailEnvioID INTEGER PRIMARY KEY AUTOINCREMENT,
    EmailTemplateID int,
    Email nvarchar,
    Senha nvarchar,
    Smtp nvarchar,
    Porta int NOT NULL,
    NomeParaEnvio nvarchar,
    TemSSL bit NOT NULL,
    Implicito bit NOT NULL,
    Deletado bit NOT NULL
);

CREATE TABLE tb_EmailRecebimento (
    EmailRecebimentoID INTEGER PRIMARY KEY AUTOINCREMENT,
    EmailTipoID int NOT NULL,
    Email nvarchar,
    Deletado bit NOT NULL
);

CREATE TABLE tb_EmailTipo (
    EmailTipoID INTEGER PRIMARY KEY AUTOINCREMENT,
    EmailEnvioID int NOT NULL,
    Ordem int NOT NULL
);

CREATE TABLE tb_EmailTemplate (
    EmailTemplateID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    TopoDownloadID int NOT NULL,
    RodapeDownloadID int NOT NULL,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_ContatoPopup (
    ContatoPopupID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Email nvarchar,
    Empresa nvarchar,
    Telefone nvarchar,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_ContatoPopupBlog (
    ContatoPopupBlogID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Email nvarchar,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_NewsletterBlog (
    NewsletterBlogID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Email nvarchar,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_Rastreamento (
    RastreamentoID INTEGER PRIMARY KEY AUTOINCREMENT,
    Email nvarchar,
    Acao nvarchar,
    Guid uniqueidentifier NOT NULL,
    TipoID int NOT NULL,
    AcaoID int NOT NULL,
    Score int NOT NULL,
    Pulou bit NOT NULL,
    PopupContatoID int NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_Revenda (
    RevendaID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Email nvarchar,
    Telefone nvarchar,
    CNPJ nvarchar,
    Mensagem nvarchar,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);

CREATE TABLE tb_Sac (
    SacID INTEGER PRIMARY KEY AUTOINCREMENT,
    Nome nvarchar,
    Email nvarchar,
    Telefone nvarchar,
    Assunto nvarchar,
    Mensagem nvarchar,
    Deletado bit NOT NULL,
    DataCriacao datetime NOT NULL
);
