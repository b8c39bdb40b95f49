/*
 * An ID and a Nome pair.
 */
namespace Dominio
{
    public class PossiveisListaDdl
    {
        public int ID { get; set; }
        public string Nome { get; set; }
    }
}
