using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

namespace Briradex.DynamicRetail 
{
    /// <summary>
    /// Wraps one FileSystemWatcher and the file dialogs. Without a SynchronizingObject the watcher
    /// raises its events on thread-pool threads, so handlers here run off the UI thread.
    /// </summary>
    public class FileSystem : IDisposable
    {
        private EventHandler<FileEventArgs> fileCreated;
        private EventHandler<FileEventArgs> fileRenamed;
        private EventHandler<FileEventArgs> fileChanged;
        private EventHandler<FileEventArgs> fileDeleted;

        private FileSystemWatcher FolderWatcher = new FileSystemWatcher();

        #region Event *_____________________________________________________________
        /// <summary>
        /// Each accessor retries the compare-exchange until no other thread has changed the handler
        /// list in between. Concurrent subscribe and unsubscribe calls therefore never drop one
        /// another. All four events follow this pattern.
        /// </summary>
        public event EventHandler<FileEventArgs> FileCreated
        {
            add
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileCreated;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileCreated, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileCreated;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileCreated, newHandler, prevHandler) != prevHandler);
            }
        }

        public event EventHandler<FileEventArgs> FileRenamed
        {
            add
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileRenamed;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileRenamed, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileRenamed;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileRenamed, newHandler, prevHandler) != prevHandler);
            }
        }

        public event EventHandler<FileEventArgs> FileChanged
        {
            add
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileChanged;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileChanged, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileChanged;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileChanged, newHandler, prevHandler) != prevHandler);
            }
        }

        public event EventHandler<FileEventArgs> FileDeleted
        {
            add
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileDeleted;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileDeleted, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler<FileEventArgs> prevHandler;
                EventHandler<FileEventArgs> newHandler;
                do
                {
                    prevHandler = this.fileDeleted;
                    newHandler = (EventHandler<FileEventArgs>)Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<FileEventArgs>>(ref this.fileDeleted, newHandler, prevHandler) != prevHandler);
            }
        }
        #endregion

        #region Constructor/Destructor *_____________________________________________
        public FileSystem() 
        {
            // Attached once here, so a second WatchFolder call does not report each event twice.
            FolderWatcher.Created += FolderWatcherCreated;
            FolderWatcher.Deleted += FolderWatcherDeleted;
            FolderWatcher.Renamed += FolderWatcherRenamed;
            FolderWatcher.Changed += FolderWatcherChanged;
        }
        #endregion

        #region IDisposable Members *________________________________________________
        private bool Disposed;

        /// <summary>
        /// A second call does nothing because the Disposed flag is already set.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    if (FolderWatcher != null)
                        FolderWatcher.Dispose();
                }

                Disposed = true;
            }
        }
        #endregion

        /// <summary>
        /// Lookup file name to open.
        /// </summary>
        public static string LookupOpenFileName(string currentFileName, string initialPath
                                            , string caption, string typeFilter)
        {
            OpenFileDialog openFileDlg = new OpenFileDialog();
            openFileDlg.InitialDirectory = initialPath;
            openFileDlg.Multiselect = false;
            openFileDlg.Title = caption;
            openFileDlg.FileName = currentFileName;
            openFileDlg.Filter = typeFilter;
         
            // Cancel or close returns an empty string, not the name passed in.
            if (openFileDlg.ShowDialog() == DialogResult.OK)
                currentFileName = openFileDlg.FileName;
            else
                currentFileName = "" ;

            openFileDlg.Dispose();

            return currentFileName;
        }

        /// <summary>
        /// Lookup file name to save.
        /// </summary>
        public static string LookupSaveFileName(string currentFileName, string initialPath
                                            , string caption, string typeFilter)
        {
            SaveFileDialog saveFileDlg = new SaveFileDialog();
            saveFileDlg.InitialDirectory = initialPath;
            saveFileDlg.Title = caption;
            saveFileDlg.FileName = currentFileName;
            saveFileDlg.Filter = typeFilter;

            // Cancel or close returns an empty string, as in the open dialog.
            if (saveFileDlg.ShowDialog() == DialogResult.OK)
                currentFileName = saveFileDlg.FileName;
            else
                currentFileName = "" ;

            saveFileDlg.Dispose();

            return currentFileName;
        }

        /// <summary>
        /// Lookup directory name.
        /// </summary>
        public static string LookupFolderName(string currentFolderName, string description)
        {
            FolderBrowserDialog folderBrowserDlg = new FolderBrowserDialog();
            folderBrowserDlg.ShowNewFolderButton = true;
            folderBrowserDlg.Description = description;
            folderBrowserDlg.SelectedPath = currentFolderName;

            // Cancel or close returns an empty string, not the folder passed in.
            if (folderBrowserDlg.ShowDialog() == DialogResult.OK)
                currentFolderName = folderBrowserDlg.SelectedPath;
            else
                currentFolderName = "";

            folderBrowserDlg.Dispose();

            return currentFolderName;
        }

        /// <summary>
        /// Watch folder.
        /// </summary>
        public bool WatchFolder(string path)
        {
            try
            {
                // Only NullReferenceException is caught. A path that is not an existing directory
                // raises ArgumentException, which reaches the caller.
                FolderWatcher.Path = path;
                FolderWatcher.IncludeSubdirectories = false;
                // 65536 bytes is eight times the watcher's default 8192. This lowers the chance of
                // losing events when many files change at once.
                FolderWatcher.InternalBufferSize = 65536;
                FolderWatcher.EnableRaisingEvents = true;

                return true;
            }
            catch (NullReferenceException)
            {
                return false;
            }
        }

        /// <summary>
        /// Folder watcher changed.
        /// </summary>
        private void FolderWatcherChanged(object sender, FileSystemEventArgs e)
        {
            // Without a subscriber the event is neither checked nor waited for.
            if (fileChanged != null)
            {
                // One write often raises several Changed events, and each is reported separately.
                // Each blocks this watcher thread, polling every 300 ms, for as long as the file
                // can't be opened exclusively.
                if (e.ChangeType == WatcherChangeTypes.Changed && File.Exists(e.FullPath))
                {
                    // Wait until completely created
                    while (FileIsLocked(e.FullPath))
                    { Thread.Sleep(300); }

                    fileChanged?.Invoke(sender, new FileEventArgs(e.Name));
                }
            }
        }

        /// <summary>
        /// Folder watcher renamed.
        /// </summary>
        private void FolderWatcherRenamed(object sender, RenamedEventArgs e)
        {
            if (fileRenamed != null)
            {
                // FullPath and Name both refer to the new name, so subscribers receive the new
                // name only.
                if (e.ChangeType == WatcherChangeTypes.Renamed && File.Exists(e.FullPath))
                {
                    // Wait until completely created
                    while (FileIsLocked(e.FullPath))
                    { Thread.Sleep(300); }

                    fileRenamed?.Invoke(sender, new FileEventArgs(e.Name));
                }
            }
        }

        /// <summary>
        /// Folder watcher deleted.
        /// </summary>
        private void FolderWatcherDeleted(object sender, FileSystemEventArgs e)
        {
            if (fileDeleted != null)
            {
                // There is no existence or lock check, because the file is already gone.
                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    fileDeleted?.Invoke(sender, new FileEventArgs(e.Name));
                }
            }

        }

        /// <summary>
        /// Folder watcher created.
        /// </summary>
        private void FolderWatcherCreated(object sender, FileSystemEventArgs e)
        {
            if (fileCreated != null)
            {
                // A file removed before this handler runs is dropped without an event. Otherwise
                // the handler waits, polling every 300 ms, until the writer releases or removes the file.
                if (e.ChangeType == WatcherChangeTypes.Created && File.Exists(e.FullPath))
                {
                    // Wait until completely created
                    while (FileIsLocked(e.FullPath))
                    { Thread.Sleep(300); }

                    fileCreated?.Invoke(sender, new FileEventArgs(e.Name));
                }
            }
        }

        /// <summary>
        /// Check file is locked.
        /// </summary>
        public static bool FileIsLocked(string fileName)
        {
            // Any IOException but a missing file counts as locked. A missing or read-only file is
            // not locked, so the watcher's handlers stop waiting for it.
            bool result = false;
            FileStream stream = null;

            try
            {
                // Read/write access with FileShare.None fails if any other handle is open, even a
                // read-only one.
                stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (FileNotFoundException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
                // File is not accessible
                result = true;
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Calculate file hash.
        /// </summary>
        public static string CalculateFileHash(string fileName)
        {
            // A missing file yields an empty string. A file deleted between this check and the
            // open throws instead.
            if (File.Exists(fileName))
            {
                FileStream file = File.OpenRead(fileName);
                MD5 md5 = MD5.Create();

                string hashValue = General.ToHexString(md5.ComputeHash(file));

                md5.Dispose();
                file.Close();

                return hashValue;
            }
            else
                return "";
        }

        /// <summary>
        /// Calculate hash.
        /// </summary>
        public static string CalculateHash(string baseValue)
        {
            // Null or empty input returns an empty string rather than the hash of empty text.
            if (!string.IsNullOrEmpty(baseValue))
            {
                MD5 md5 = MD5.Create();
                // ASCII encoding turns every non-ASCII character into '?'. Texts that differ only
                // in such characters therefore hash the same.
                Byte[] hash =  md5.ComputeHash(Encoding.ASCII.GetBytes(baseValue));

                md5.Dispose();

                return General.ToHexString(hash);
            }
            else
                return "";
        }

    }

    /// <summary>
    /// Plain holder for one archive entry's details. Both sizes are int, so they cover values up to
    /// 2,147,483,647 bytes.
    /// </summary>
    public class CompressedFileInfo
    {
        private string fileName;
        private int uncompressedSize;
        private int compressedSize;
        private double checkSum;
        private bool compressed;

        public string FileName { get { return fileName; } set { fileName = value; } }
        public int UncompressedSize { get { return uncompressedSize; } set { uncompressedSize = value; } }
        public int CompressedSize { get { return compressedSize; } set { compressedSize = value; } }
        public double CheckSum { get { return checkSum; } set { checkSum = value; } }
        public bool Compressed { get { return compressed; } set { compressed = value; } }
    }
}
