/*
 * A folder node keyed by ID and looked up by its slash-separated Path, with note text, RTF bytes,
 * an optional modify time and the files it owns through DiskFiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAccessLayer.FolderNode
{
    [Table("Folder")]
    public class Folder
    {
        [Key]
        public int ID { get; set; }
        public string Path { get; set; } = string.Empty;
        public string? Text { get; set; }
        public byte[]? RTFText { get; set; }

        public DateTime? ModifyTime { get; set; }

        public List<DiskFile> DiskFiles { get; set; } = new List<DiskFile>();
    }
}
