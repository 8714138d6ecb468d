/*
 * Carries a stored file's ID, path, size and add time without its bytes. Setting the path, size or
 * add time raises PropertyChanged, but setting ID raises nothing. Two instances are equal when
 * their FilePath strings match, whatever their IDs.
 */
using System;
using System.ComponentModel;

namespace DataAccessLayer.FolderNode
{
    public class DBFileInfo : INotifyPropertyChanged
    {
        public int ID { get; set; }

        private string _filePath = "";
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                _filePath = value; OnPropertyChanged("FilePath");
            }
        }

        private long _fileSize;
        public long FileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value; OnPropertyChanged("FileSize");
            }
        }

        private DateTime _addTime;
        public DateTime AddTime
        {
            get
            {
                return _addTime;
            }
            set
            {
                _addTime = value; OnPropertyChanged("AddTime");
            }
        }

        /// <summary>
        /// Builds a DiskFile from the info and the given bytes, or returns null for a null info;
        /// FileSize is copied from the info, not taken from fileContent.Length.
        /// </summary>
        public static DiskFile? toDiskFile(DBFileInfo? fileInfo, byte[] fileContent)
        {
            if(fileInfo != null)
            return new DiskFile()
                {
                    ID = fileInfo.ID,
                    FileSize = fileInfo.FileSize,
                    FilePath = fileInfo.FilePath,
                    AddTime = fileInfo.AddTime,
                    FileContent = fileContent
                };
            else 
                return null;
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first keeps a handler removed by another thread between the
            // check and the call from making it null.
            PropertyChangedEventHandler? handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public override bool Equals(object? obj)
        {
            // The string == comparison is ordinal and case-sensitive, so "A.txt" and "a.txt" are
            // not equal.
            if (!(obj is DBFileInfo))
                return false;
            else
                return (_filePath == (obj as DBFileInfo)!.FilePath);
        }
        public override int GetHashCode()
        {
            // The hash follows FilePath, so it changes whenever FilePath is set.
            return this._filePath.GetHashCode();
        }
    }
}
