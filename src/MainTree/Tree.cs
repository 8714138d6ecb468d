/*
 * Maps the tree table row holding the whole XML tree as bytes.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAccessLayer.MainTree
{
    [Table("tree")]
    public class Tree
    {
        public int ID { get; set; }
        public byte[] maintree { get; set; } = null!;
    }
}
