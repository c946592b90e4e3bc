// Replacement for SevenZipSharp, which no registry here serves: not SevenZipSharp. It holds only
// the members that NorteZoUpdate calls and does the extraction for real by handing on to
// SharpCompress, so no native 7z library is loaded.
using System;
using System.IO;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace SevenZip
{
    /// <summary>
    /// Extracts an archive read from a stream, raising FileExtractionStarted before each file.
    /// </summary>
    public sealed class SevenZipExtractor : IDisposable
    {
        private readonly IArchive archive;

        /// <summary>
        /// Kept for the caller's sake: SharpCompress needs no native library, but the file must be
        /// there, as SevenZipSharp asks.
        /// </summary>
        public static void SetLibraryPath(string path)
        {
            if (!File.Exists(path))
            {
                throw new SevenZipLibraryException("DLL file does not exist.");
            }
        }

        public SevenZipExtractor(Stream archiveStream)
        {
            try
            {
                archive = ArchiveFactory.Open(archiveStream);
            }
            catch (Exception ex)
            {
                throw new ExtractionFailedException("The archive could not be opened.", ex);
            }
        }

        public bool PreserveDirectoryStructure { get; set; }

        public event EventHandler<FileInfoEventArgs> FileExtractionStarted;

        /// <summary>
        /// Writes every file under the directory, keeping the archive's file times; a file whose
        /// event is marked Skip is not written.
        /// </summary>
        public void ExtractArchive(string directory)
        {
            var options = new ExtractionOptions
            {
                ExtractFullPath = PreserveDirectoryStructure,
                Overwrite = true,
                PreserveFileTime = true
            };
            Directory.CreateDirectory(directory);
            var total = Math.Max(archive.TotalUncompressSize, 1);
            long done = 0;
            foreach (var entry in archive.Entries)
            {
                if (entry.IsDirectory)
                {
                    continue;
                }
                var fileInfo = new ArchiveFileInfo
                {
                    FileName = entry.Key,
                    LastWriteTime = entry.LastModifiedTime ?? DateTime.MinValue,
                    Size = (ulong)entry.Size
                };
                var e = new FileInfoEventArgs(fileInfo, (byte)(done * 100 / total));
                FileExtractionStarted?.Invoke(this, e);
                if (!e.Skip)
                {
                    entry.WriteToDirectory(directory, options);
                }
                done += entry.Size;
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }

    public struct ArchiveFileInfo
    {
        public string FileName { get; set; }
        public DateTime LastWriteTime { get; set; }
        public ulong Size { get; set; }
    }

    public sealed class FileInfoEventArgs : EventArgs
    {
        public FileInfoEventArgs(ArchiveFileInfo fileInfo, byte percentDone)
        {
            FileInfo = fileInfo;
            PercentDone = percentDone;
        }

        public ArchiveFileInfo FileInfo { get; }
        public byte PercentDone { get; }
        public bool Skip { get; set; }
    }

    public class ExtractionFailedException : Exception
    {
        public ExtractionFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class SevenZipLibraryException : Exception
    {
        public SevenZipLibraryException(string message) : base(message)
        {
        }
    }
}
