/*
 * Stores one file's bytes with its path, size and add time; defaults are an empty path and
 * content, size zero and the local time at construction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAccessLayer.FolderNode
{
    [Table("DiskFile")]
    public class DiskFile
    {
        [Key]
        public int ID { get; set; }
        public long FileSize { get; set; } = 0;
        public string FilePath { get; set; } = string.Empty;
        public byte[] FileContent { get; set; } = Array.Empty<byte>();
        public DateTime AddTime { get; set; } = DateTime.Now;
    }
}
