using System;

namespace Briradex.DynamicRetail 
{
    [Serializable]
    public class FileEventArgs : EventArgs
    {
        /// <summary>
        /// Name relative to the watched folder, as the watcher reports it, not a full path.
        /// </summary>
        public string FileName { get; private set; }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public FileEventArgs(string fileName)
        {
            this.FileName = fileName;
        }
    }
}
