/*
 * Maps a DetailText row, a note stored for one tree path with plain text, RTF bytes and a modify
 * time.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAccessLayer.DetailTextNode
{
    [Table("DetailText")]
    public class DetailText
    {
        public int ID { get; set; }
        public string Path { get; set; } = null!;
        public string? Text { get; set; }
        public byte[]? RTFText { get; set; }
        public DateTime ModifyTime { get; set; }
    }
}
