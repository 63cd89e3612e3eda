/*
 * Text file helpers that all funnel into WriteToFile, which creates a missing folder and file,
 * then truncates or appends and writes the text with or without a line break. Reads and writes
 * open the file with ReadWrite sharing and fall back to Encoding.Default, so text written without
 * an explicit encoding reads back the same way.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace FileIO
{
    public class FileHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AppendText(string path, string content)
        {
            WriteToFile(path, content, append: true, null, newLine: false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteLine(string path, string content, bool append = false, Encoding encoding = null)
        {
            WriteToFile(path, content, append, encoding, newLine: true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteToFile(string path, string content, bool append = false, Encoding encoding = null, bool newLine = false)
        {
            FileInfo fileInfo = new FileInfo(path);
            if (!Directory.Exists(fileInfo.DirectoryName))
            {
                Directory.CreateDirectory(fileInfo.DirectoryName);
            }
            if (!fileInfo.Exists)
            {
                // Creates an empty file and closes the returned writer at once, so its handle does
                // not block the FileStream opened below.
                File.CreateText(path).Close();
            }
            // Create truncates an existing file to zero length before writing, while Append
            // positions at its end.
            FileMode fileMode = FileMode.Create;
            if (append)
            {
                fileMode = FileMode.Append;
            }
            using (FileStream stream = new FileStream(path, fileMode, FileAccess.Write, FileShare.ReadWrite))
            {
                using (StreamWriter streamWriter = new StreamWriter(stream, encoding ?? Encoding.Default))
                {
                    if (newLine)
                    {
                        streamWriter.WriteLine(content);
                        return;
                    }
                    streamWriter.Write(content);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadAllText(string path)
        {
            if (!File.Exists(path))
            {
                // A missing file reads as an empty string rather than throwing.
                return string.Empty;
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader streamReader = new StreamReader(stream, Encoding.Default))
                {
                    return streamReader.ReadToEnd();
                }
            }

        }
    }
}
