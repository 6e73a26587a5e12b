/*
 * Static file helpers that pack a large backup file behind a fixed header resource and unpack it
 * again, plus helpers for naming and file permissions. EncryptBackup and DecryptBackup both cut
 * their source into 10 MB temporary chunks under AppLocalTempPath through memory-mapped views.
 * They keep the chunk file names in a list, in file order, and then append the chunks one by one
 * onto a single target with MergeTwoFiles. Progress and labels on the passed MainWindow are set
 * through synchronous Dispatcher.Invoke calls. Files of 10 MB or less are left untouched by both
 * methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using welvario.logger;
using TCSAppBase;

namespace SelreRen
{
    public static class Helper
    {
        /// <summary>
        /// Method to write a array of bytes to a file.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="fileName"></param>
        public static void WriteBytesToFile(byte[] bytes, string fileName)
        {
            // FileMode.Create truncates an existing file or creates a new one, so the target ends
            // up holding exactly the given bytes.
            using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                file.Write(bytes, 0, bytes.Length);
                file.Flush();
                file.Close();
                file.Dispose();
            }
        }
        /// <summary>
        /// Method to merge the content of the second file to the end of the first file.
        /// </summary>
        /// <param name="file1"></param>
        /// <param name="file2"></param>
        public static void MergeTwoFiles(string file1, string file2)
        {
            byte[] _backup;
            long _file1Lenght, _file2Lenght;

            //This code access to the file information to get the complete length
            using (FileStream file = new FileStream(file1, FileMode.Open, FileAccess.Read))
            {
                // Both lengths are read before mapping: file1's length becomes the write offset
                // and file2's length becomes the byte count.
                _file1Lenght = file.Length;
            }

            using (FileStream cole = new FileStream(file2, FileMode.Open, FileAccess.Read))
            {
                _file2Lenght = cole.Length;
            }

            try
            {
                // The whole of file2 is copied into memory before file1 is mapped. The casts to
                // Int32 limit file2 to under 2 GB; the callers in this class pass chunks of at
                // most 10 MB.
                using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file2, FileMode.Open, null, _file2Lenght))
                {
                    using (MemoryMappedViewStream mmap1 = mmap.CreateViewStream(0, _file2Lenght, MemoryMappedFileAccess.Read))
                    {
                        _backup = new byte[_file2Lenght];
                        mmap1.Read(_backup, 0, (Int32)_file2Lenght);
                        mmap1.Close();
                        mmap1.Dispose();
                    }
                    mmap.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The wrapped message names file2, its length and the offset, so a failed merge
                // can be located in the log.
                throw new Exception(String.Format("MergeTwoFiles. Exception while reading. F2: {0}, length: {1}, offset: {2}", file2, _file2Lenght, _file1Lenght), ex);
            }

            try
            {
                // Mapping file1 with a capacity of both lengths grows the file on disk to its
                // final size, and the view then starts at its old end. Example: a 100-byte file1
                // and a 40-byte file2 give a capacity of 140 and a 40-byte view at offset 100.
                using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file1, FileMode.Open, null, _file1Lenght + _file2Lenght))
                {
                    using (MemoryMappedViewAccessor mmapa = mmap.CreateViewAccessor(_file1Lenght, _file2Lenght, MemoryMappedFileAccess.Write))
                    {
                        mmapa.WriteArray(0, _backup, 0, (Int32)_file2Lenght);
                        mmapa.Flush();
                        mmapa.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format("MergeTwoFiles. Exception while writing. F2: {0}, length: {1}, offset: {2}", file2, _file2Lenght, _file1Lenght), ex);
            }
        }
        /// <summary>
        /// Method to Add Permission to File.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="account"></param>
        /// <param name="rights"></param>
        /// <param name="controlType"></param>
        public static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // Reads the file's current access control list, adds the new rule next to the existing
            // ones, and writes the whole list back, so the caller needs the right to change
            // permissions on that file.
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, fSecurity);
        }
        /// <summary>
        /// Method to rewrite a backup file with the header in front of its content.
        /// </summary>
        /// <param name="backupDirectory"></param>
        /// <param name="file"></param>
        /// <param name="mainwin"></param>
        public static void EncryptBackup(string backupDirectory, string file, MainWindow mainwin)
        {
            byte[] _backup = null;
            FileInfo _file = new FileInfo(file);
            long _fileLength = _file.Length;

            long _maxBufferSize = 10 * 1024 * 1024; //10MB
            long _offset = 0;

            // A file of 10 MB or less returns at once: no header is added, no .tfb file is made,
            // and the source stays where it is.
            if (_fileLength <= _maxBufferSize)
            {
                return;
            }

            // Counts the full 10 MB chunks. Example: a 25 MB file gives 2 full chunks, and the 5
            // MB remainder is counted as _rest below.
            int _tempFileCounters = (int)(_fileLength / _maxBufferSize);

            mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mainwin.progressBar.IsIndeterminate = false;
                mainwin.progressBar.Maximum = _tempFileCounters;
                mainwin.progressBar.Value = 0;
                mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_ReadingDatabaseFile;
            }));

            int _rest = (int)(_fileLength % _maxBufferSize);

            List<string> _tCounterList = new List<string>();
            // Index 0 of the list is the header file, which grows into the final output; the
            // following indices name the data chunks in the order they appear in the source.
            _tCounterList.Add(Guid.NewGuid().ToString().Replace("{", "").Replace("}", ""));
            WriteBytesToFile(SelreRen.Properties.Resources.Header, Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[0]));

            //Here we split the original file into " _tempFileCounters" number of files
            try
            {
                for (int i = 0; i < _tempFileCounters; i++)
                {
                    // The source is mapped again for each chunk, and every view reads 10 MB
                    // starting at _offset.
                    using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file, FileMode.Open, null, _fileLength))
                    {
                        using (MemoryMappedViewStream mmap1 = mmap.CreateViewStream(_offset, _maxBufferSize, MemoryMappedFileAccess.Read))
                        {
                            _backup = new byte[_maxBufferSize];
                            mmap1.Read(_backup, 0, (Int32)_maxBufferSize);
                            mmap1.Close();
                            mmap1.Dispose();
                        }
                        _tCounterList.Add(Guid.NewGuid().ToString().Replace("{", "").Replace("}", ""));
                        // Chunk i is stored under index 1 + i, so the order of the list matches
                        // the byte order of the source.
                        WriteBytesToFile(_backup, Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[1 + i]));
                        mmap.Dispose();
                    }
                    _offset = _offset + _maxBufferSize;
                    mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // The bar shows i after chunk i, so it runs from 0 to N-1 during the loop
                        // and is set to N once the remainder is handled.
                        mainwin.progressBar.Value = i;
                    }));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("EncryptBackup reported an exception in the loop 1.", ex);
            }

            try
            {
                //And this process generate an extra file for the rest of bytes that are not inside the 10MB complete files.
                if (_rest > 0)
                using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file, FileMode.Open, null, _fileLength))
                {
                    // When the length is an exact multiple of 10MB, _rest is 0 and no extra
                    // chunk is read or written.
                    using (MemoryMappedViewStream mmap1 = mmap.CreateViewStream(_offset, _rest, MemoryMappedFileAccess.Read))
                    {
                        _backup = new byte[_rest];
                        mmap1.Read(_backup, 0, _rest);
                        mmap1.Close();
                        mmap1.Dispose();
                    }
                    _tCounterList.Add(Guid.NewGuid().ToString().Replace("{", "").Replace("}", ""));
                    // The remainder chunk takes index 1 + _tempFileCounters, which is the last
                    // entry of the list.
                    WriteBytesToFile(_backup, Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[1 + _tempFileCounters]));
                    mmap.Dispose();
                }

                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    mainwin.progressBar.Value = _tempFileCounters;
                    mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_CompleteReadingDatabaseFile;
                }));
            }
            catch (Exception ex)
            {
                throw new Exception("EncryptBackup reported an exception in the loop 2.", ex);
            }

            mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mainwin.progressBar.IsIndeterminate = false;
                mainwin.progressBar.Maximum = 100;
                mainwin.progressBar.Value = 0;
                mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_GenerateTSBFile;
            }));

            //Now we merge all those files in one final file.
            try
            {
                // Appends each chunk onto the header file in list order. For 25 MB this takes
                // three merges: header, then 10 MB, 10 MB and 5 MB.
                for (int i = 1; i < _tCounterList.Count; i++)
                {
                    MergeTwoFiles(Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[0]), Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[i]));
                    mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // Percent is i / (Count - 1) * 100, truncated to an int. With three chunks
                        // the label shows 33, 66 and then 100.
                        double percentage = (1.0 / Convert.ToDouble(_tCounterList.Count - 1) * Convert.ToDouble(i)) * 100.0;
                        mainwin.progressBar.Value = (int)percentage;
                        mainwin.lblProgress.Text = String.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_GenerateTSBFile_Percentage, (int)percentage);
                    }));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("EncryptBackup reported an exception in the merge process.", ex);
            }
            mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mainwin.progressBar.Value = 100;
                mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_GenerateTSBFile_PercentageComplete;
            }));
            //And finally we rename the new file and created into the appropriated directory, and erase all the temp files.
            _file = new FileInfo(file);
            // The output name is the source file name with its extension text replaced by ".tfb",
            // so "db.FDB" becomes "db.tfb".
            String _fileName = _file.Name.Replace(_file.Extension, ".tfb");
            // The source is deleted before the move, so from here on only the temporary output
            // holds the data.
            _file.Delete();
            _file = new FileInfo(Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[0]));
            // FileInfo.MoveTo throws if a file with that name already exists in backupDirectory.
            _file.MoveTo(Path.Combine(backupDirectory, _fileName));

            // Starting at 1 skips the output file, which has already been moved. Delete failures
            // are only logged as warnings.
            for (int i = 1; i < _tCounterList.Count; i++)
            {
                try
                {
                    _file = new FileInfo(Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[i]));
                    _file.Delete();
                }
                catch (Exception ex)
                {
                    LoggerAsync.Current.LogWarn("EncryptBackup: Error while removing temp files" + ex.Message);
                }
            }
        }
        /// <summary>
        /// Reverses the layout that EncryptBackup writes. It drops the leading Header.Length bytes,
        /// rebuilds the rest as a .bak file in AppLocalCommonPath, grants Everyone full control of
        /// it and returns its path. For files of 10 MB or less it returns an empty string and
        /// writes nothing.
        /// </summary>
        public static string DecryptBackup(string file, MainWindow mainwin)
        {
            byte[] _backup = null;
            FileInfo _file = new FileInfo(file);
            long _fileLength = _file.Length;

            long _maxBufferSize = 10 * 1024 * 1024; //10MB
            long _offset = 0;

            if (_fileLength <= _maxBufferSize)
            {
                return "";
            }

            List<string> _tCounterList = new List<string>();

            using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file, FileMode.Open, null, _fileLength))
            {
                // The first Header.Length bytes are copied to temp index 0. That file is never
                // compared with the resource and is only deleted at the end.
                using (MemoryMappedViewStream mmap1 = mmap.CreateViewStream(0, SelreRen.Properties.Resources.Header.Length, MemoryMappedFileAccess.Read))
                {
                    _backup = new byte[SelreRen.Properties.Resources.Header.Length];
                    mmap1.Read(_backup, 0, SelreRen.Properties.Resources.Header.Length);
                    mmap1.Close();
                    mmap1.Dispose();
                }
                _tCounterList.Add(Guid.NewGuid().ToString().Replace("{", "").Replace("}", ""));
                WriteBytesToFile(_backup, Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[0]));
                mmap.Dispose();

            }

            // Chunks are counted over the length that follows the header. Example: the header plus
            // 25 MB gives 2 full chunks and a 5 MB rest.
            int _tempFileCounters = (int)((_fileLength - SelreRen.Properties.Resources.Header.Length) / _maxBufferSize);


            mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mainwin.progressBar.IsIndeterminate = false;
                mainwin.progressBar.Maximum = _tempFileCounters;
                mainwin.progressBar.Value = 0;
                mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_ReadingTSBFile;
            }));



            var _rest = (int)((_fileLength - SelreRen.Properties.Resources.Header.Length) % _maxBufferSize);

            // Reading starts right after the header bytes.
            _offset = SelreRen.Properties.Resources.Header.Length;
            for (int i = 0; i < _tempFileCounters; i++)
            {
                using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file, FileMode.Open, null, _fileLength))
                {
                    using (MemoryMappedViewStream mmap1 = mmap.CreateViewStream(_offset, _maxBufferSize, MemoryMappedFileAccess.Read))
                    {
                        _backup = new byte[_maxBufferSize];
                        mmap1.Read(_backup, 0, (Int32)_maxBufferSize);
                        mmap1.Close();
                        mmap1.Dispose();
                    }
                    _tCounterList.Add(Guid.NewGuid().ToString().Replace("{", "").Replace("}", ""));
                    WriteBytesToFile(_backup, Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[1 + i]));
                    mmap.Dispose();
                }
                _offset = _offset + _maxBufferSize;
                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    mainwin.progressBar.Value = i;
                }));
            }

            // When the data after the header is an exact multiple of 10 MB, _rest is 0 and no
            // extra chunk is written.
            if (_rest > 0)
            using (MemoryMappedFile mmap = MemoryMappedFile.CreateFromFile(file, FileMode.Open, null, _fileLength))
            {
                using (MemoryMappedViewStream mmap1 = mmap.CreateViewStream(_offset, _rest, MemoryMappedFileAccess.Read))
                {
                    _backup = new byte[_rest];
                    mmap1.Read(_backup, 0, _rest);
                    mmap1.Close();
                    mmap1.Dispose();
                }
                _tCounterList.Add(Guid.NewGuid().ToString().Replace("{", "").Replace("}", ""));
                WriteBytesToFile(_backup, Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[1 + _tempFileCounters]));
                mmap.Dispose();
            }

            mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mainwin.progressBar.Value = _tempFileCounters;
            }));

            mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                mainwin.progressBar.IsIndeterminate = false;
                mainwin.progressBar.Maximum = 100;
                mainwin.progressBar.Value = 0;
                mainwin.lblProgress.Text = TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_GenerateBAKFile;
            }));

            //Now we merge all those files in one final file.
            for (int i = 2; i < _tCounterList.Count; i++)
            {
                // Data chunks from index 2 on are appended to index 1, the first data chunk, which
                // becomes the output; the header file at index 0 is never merged.
                MergeTwoFiles(Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[1]), Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[i]));
                mainwin.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    double percentage = (1.0 / Convert.ToDouble(_tCounterList.Count - 2) * Convert.ToDouble(i)) * 100.0;
                    mainwin.progressBar.Value = (int)percentage;
                    mainwin.lblProgress.Text = String.Format(TeltaTec.Resources.Strings.SelreRen_MainWindow_Message_GenerateBAKFile_Percentage, (int)percentage);
                }));
            }

            //And finally we rename the new file and created into the appropriated directory, and erase all the temp files.
            _file = new FileInfo(Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[1]));
            // The output is named after the first data chunk's GUID with a .bak extension and is
            // placed in AppLocalCommonPath.
            string _fileName = Path.Combine(AppSettings.AppLocalCommonPath, _tCounterList[1] + ".bak");
            _file.MoveTo(_fileName);

            AddFileSecurity(_fileName, "Everyone", FileSystemRights.FullControl, AccessControlType.Allow);

            // Deletes every temp file except index 1, which has been moved. Failures are logged as
            // errors and do not stop the loop.
            for (int i = 0; i < _tCounterList.Count; i++)
            {
                if (i != 1)
                {
                    try
                    {
                        _file = new FileInfo(Path.Combine(AppBaseSettings.AppLocalTempPath, _tCounterList[i]));
                        _file.Delete();
                    }
                    catch (Exception ex)
                    {
                        LoggerAsync.Current.LogError(ex);
                    }
                }
            }

            // Polls every 500 ms and returns the path only once the moved file exists and can be
            // opened for reading.
            while (!checkFileFullyCopy(_fileName))
            {
                Thread.Sleep(500);
            }
            return _fileName;
        }
        /// <summary>
        /// Returns true only if the file exists and opening it for reading succeeds; any exception,
        /// such as a sharing violation, gives false.
        /// </summary>
        private static bool checkFileFullyCopy(string filePath)
        {
            try
            {
                if (System.IO.File.Exists(filePath))
                {
                    using (System.IO.FileStream fs = System.IO.File.OpenRead(filePath)) { }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        public static String GetDateTimeStamp()
        {
            // Yields 14 digits, from the year down to the second, on a 24-hour clock in local
            // time.
            return String.Format("{0:yyyyMMddHHmmss}", DateTime.Now);
        }
        public static string BuildBackupFileName()
        {
            // Produces "<DatabaseName>_<stamp>_v12.FDB", using CURRENT_VERSION, combined with
            // AppLocalCommonPath.
            String _backupFileName = String.Format("{0}_{1}_v{2}.FDB", AppBaseSettings.DatabaseName, GetDateTimeStamp(), AppSettings.CURRENT_VERSION);
            return Path.Combine(AppSettings.AppLocalCommonPath, _backupFileName);
        }
        /// <summary>
        /// Method to remove all characters other than a-z, A-Z, 0-9 from a string
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string RemoveSpecialCharacters(string input)
        {
            // Example: "a-b c_1" becomes "abc1". Regex.Replace throws ArgumentNullException when
            // input is null.
            return System.Text.RegularExpressions.Regex.Replace(input, "[^0-9a-zA-Z]+", "");
        }   
    }
}
