using Serilog;
using System.ComponentModel;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Prireto.Common.Core.Utils;

public static class FileHelper
{
    /// <summary>
    /// Captured when the class is first initialized. Replacing Log.Logger after that is not seen by
    /// methods that use this field.
    /// </summary>
    private static readonly Serilog.ILogger Logger = Serilog.Log.Logger;

    /// <summary>
    /// Writes text into a file. Creates a new file or overwrites an existing file with same name.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="content"></param>
    public static void CreateFile(string fileName, string content)
    {
        try
        {
            File.WriteAllText(fileName, content);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Failed to create file " + fileName);
        }
    }

    /// <summary>
    /// Only checks the invalid path characters; invalid file-name characters such as ':' or '*' are
    /// not checked on platforms where they are valid in paths. A null testName throws.
    /// </summary>
    public static bool IsValidFilename(string testName)
    {
        Regex containsABadCharacter = new Regex("[" + Regex.Escape(new string(Path.GetInvalidPathChars())) + "]");
        if (containsABadCharacter.IsMatch(testName))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Writes lines into a file. Creates a new file or overwrites an existing file with same name.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="lines"></param>
    public static void CreateFile(string fileName, IList<string> lines)
    {
        try
        {
            // The finally block closes the writer even if a write fails; that failure is then
            // logged and swallowed.
            TextWriter tw = new StreamWriter(fileName);
            try
            {
                foreach (var s in lines)
                {
                    tw.WriteLine(s);
                }
            }
            finally
            {
                tw.Close();
            }
        }
        catch (Exception ex)
        {
            Logger.Error(ex, "Failed to create file " + fileName);
        }
    }

    /// <summary>
    /// Checks for the existence of a directory. Null safe.
    /// </summary>
    /// <param name="dir">Directory to check for existence.</param>
    /// <returns>True if and only if directory exists.</returns>
    public static bool DirectoryExists(string dir)
    {
        if (string.IsNullOrEmpty(dir))
        {
            return false;
        }
        var dirInfo = new DirectoryInfo(dir);
        return dirInfo.Exists;
    }


    /// <summary>
    /// An existing file maps to its containing folder. Any other path, existing or not, is treated
    /// as a directory.
    /// </summary>
    public static DirectoryInfo GetDirectoryInfo(string location)
    {
        DirectoryInfo destinationDir;
        if (File.Exists(location))
        {
            var fileInfo = new FileInfo(location);
            destinationDir = fileInfo.Directory;
        }
        else
        {
            destinationDir = new DirectoryInfo(location);
        }

        return destinationDir;
    }

    /// <summary>
    /// Recurses up to the root first, so directories are created top-down. Creation fails on a
    /// parent path that exists as a file.
    /// </summary>
    private static void EnsureDirectory(DirectoryInfo dirInfo)
    {
        //first ensure my parent directory
        if (dirInfo.Parent != null)
        {
            EnsureDirectory(dirInfo.Parent);
        }

        //now ensure myself
        if (!dirInfo.Exists)
        {
            dirInfo.Create();
        }
    }

    /// <summary>
    /// Ensures that the given directory exists.
    /// </summary>
    /// <param name="dir">Directory to ensure.</param>
    public static void EnsureDirectoryExists(string dir)
    {
        EnsureDirectory(new DirectoryInfo(dir));
    }

    /// <summary>
    /// Ensures that the given path exists. If it doesn't the path will be created as
    /// an empty file.
    /// </summary>
    /// <param name="path">Path to ensure.</param>
    public static void EnsureFileExists(string path)
    {
        if (!File.Exists(path))
        {
            File.Create(path).Dispose();
        }
    }
    /// <summary>
    /// Ensures the path has a trailing delimiter.
    /// If a delimiter isn't found, the one used in the
    /// path will be applied.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns></returns>
    public static string EnsureTrailingDelimiter(string path)
    {
        // Trailing whitespace is trimmed before checking. For example, "C:/data " becomes
        // "C:/data/", since the path already uses '/'. Where both separators are the same
        // character, the default separator is used.
        if (path == null || string.IsNullOrEmpty(path))
            throw new ArgumentNullException(nameof(path));

        path = path.TrimEnd();

        if (PathEndsWithDirectorySeparator())
            return path;

        return path + GetDirectorySeparatorUsedInPath();

        bool PathEndsWithDirectorySeparator()
        {
            if (path.Length == 0)
                return false;
            char lastChar = path[path.Length - 1];
            return lastChar == Path.DirectorySeparatorChar || lastChar == Path.AltDirectorySeparatorChar;
        }

        char GetDirectorySeparatorUsedInPath()
        {
            if (path.Contains(Path.AltDirectorySeparatorChar))
            {
                return Path.AltDirectorySeparatorChar;
            }
            return Path.DirectorySeparatorChar;
        }
    }

    /// <summary>
    /// Only checks for '/'. A path ending in '\' still gets '/' appended, and a null argument
    /// throws.
    /// </summary>
    public static string EnsureTrailingAltDelimiter(string destinationRootFolder)
    {
        if (!destinationRootFolder.EndsWith("/"))
        {
            destinationRootFolder += "/";
        }
        return destinationRootFolder;
    }

    /// <summary>
    /// Loads full file names (with paths) from a meaning folder, optionally filtered by pattern. Retrieves
    /// only top level folder content by default.
    /// </summary>
    /// <returns>List with full path file names.</returns>
    public static IList<string> LoadFullFileNames(string dir, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        // Undefined enum values are rejected before any I/O. A missing directory returns an empty
        // list, and enumeration errors are logged and give the files found so far.
        if (!Enum.IsDefined(typeof(SearchOption), searchOption))
            throw new InvalidEnumArgumentException(nameof(searchOption), (int)searchOption, typeof(SearchOption));

        IList<string> files = new List<string>();
        if (DirectoryExists(dir))
        {
            try
            {
                var dirInfo = new DirectoryInfo(dir);
                foreach (var file in dirInfo.GetFiles(pattern, searchOption))
                {
                    files.Add(file.FullName);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception, nameof(LoadFullFileNames));
            }
        }

        return files;
    }

    /// <summary>
    /// Loads file names (with out paths) from a meaning folder, optionally filtered by pattern. Retrieves
    /// only top level folder content by default.
    /// </summary>
    /// <returns>List with path file names.</returns>
    public static IList<string> LoadFileNames(string dir, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
    {
        if (!Enum.IsDefined(typeof(SearchOption), searchOption))
            throw new InvalidEnumArgumentException(nameof(searchOption), (int)searchOption, typeof(SearchOption));

        IList<string> files = new List<string>();
        if (DirectoryExists(dir))
        {
            try
            {
                var dirInfo = new DirectoryInfo(dir);
                foreach (var file in dirInfo.GetFiles(pattern, searchOption))
                {
                    files.Add(file.Name);
                }
            }
            catch (Exception exception)
            {
                Serilog.Log.Logger.Error(exception,"LoadFileNames directory = [{directory}] ", dir);
            }
        }

        return files;
    }

    /// <summary>
    /// Loads a file into a list. Every element in the list equals a line in the file.
    /// </summary>
    /// <param name="fileName">Path and file name of the file.</param>
    /// <returns>Content of the file, where every list item equals a line in the file.</returns>
    /// <exception cref="FileNotFoundException">The file does not exist.</exception>
    public static IList<string> LoadFileIntoStringList(string fileName)
    {
        IList<string> fileContent = new List<string>();
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("Could not find the file specified", fileName);
        }

        StreamReader? sr = null;
        try
        {
            sr = File.OpenText(fileName);
            string? line;
            if (sr != null)
            {
                while ((line = sr.ReadLine()) != null)
                {
                    fileContent.Add(line);
                }
            }
        }
        finally
        {
            sr?.Close();
        }

        return fileContent;
    }

    /// <summary>
    /// Loads a file.
    /// </summary>
    /// <param name="fileName">Path and file name of the file.</param>
    /// <returns>Content of the file,</returns>
    public static string LoadFileIntoString(string fileName)
    {
        if (!File.Exists(fileName))
        {
            throw new FileNotFoundException("Could not find the file specified", fileName);
        }

        return File.ReadAllText(fileName);
    }

    /// <summary>
    /// Clears contents of a given directory. Removes all files in the directory.
    /// </summary>
    /// <param name="dir">Directory to clear.</param>
    /// <remarks>Does not ensure that the directory exists.</remarks>
    public static void ClearDirectoryContent(string dir)
    {
        var dirInfo = new DirectoryInfo(dir);
        var fileInfos = dirInfo.GetFiles("*.*");
        foreach (var fileInfo in fileInfos)
        {
            fileInfo.Delete();
        }
    }

    /// <summary>
    /// Clears contents of a given directory, only for selected by extension files.
    /// </summary>
    /// <param name="dir">Directory to clear.</param>
    /// <param name="extension"></param>
    /// <param name="retain"></param>
    /// <remarks>Does not ensure that the directory exists.</remarks>
    public static void ClearOldDirectoryContent(string dir, string extension, TimeSpan retain)
    {
        var dirInfo = new DirectoryInfo(dir);
        if (dirInfo == null) return;
        var files = from file in dirInfo.GetFiles("*.*", SearchOption.AllDirectories)
                    where file.Extension == extension
                    select new { file, age = (DateTime.Now - file.CreationTime) }
                    into c
                    where c.age.CompareTo(retain) > 0
                    select c.file;
        foreach (var file in files)
        {
            try
            {
                file.Delete();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "ClearOldDirectoryContent -> directory = {directory} -> extension = {extension} -> fileName = {fileName}", dir, extension, file.FullName);
                throw;
            }

        }
    }

    /// <summary>
    /// Gets the extension of a given file name (content after last dot including dot).
    /// </summary>
    /// <param name="fileName">File name to retrieve the extension from.</param>
    /// <returns>File extension or empty string if provided file name had no extension.</returns>
    public static string GetFileExtension(string fileName)
    {
        var fi = new FileInfo(fileName);
        return fi.Extension;
    }

    /// <summary>
    /// Gets the file name without path (without leading folders).
    /// </summary>
    /// <param name="fileName">File name to retrieve the short file name without path from.</param>
    /// <returns>File short name (no path).</returns>
    public static string GetShortFileName(string fileName)
    {
        var fi = new FileInfo(fileName);
        return fi.Name;
    }

    /// <summary>
    /// Empty or null input gives an empty string, never a lone ".".
    /// </summary>
    public static string EnsureExtensionStartsWithDot(string extension)
    {
        string result = string.Empty;
        if (!string.IsNullOrEmpty(extension))
        {
            if (!extension.StartsWith("."))
            {
                result = "." + extension;
            }
            else
            {
                result = extension;
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the file name without path (without leading folders) and without extension.
    /// </summary>
    /// <param name="fileName">File name to retrieve the short file name without path from.</param>
    /// <returns>File short name (no path and without extension).</returns>
    public static string GetShortFileNameWithoutExtension(string fileName)
    {
        var fi = new FileInfo(fileName);
        var result = fi.Name;
        var extension = fi.Extension;
        // Only the trailing extension is removed, so "a.txt.txt" becomes "a.txt".
        result = result.Substring(0, result.Length - extension.Length);
        return result;
    }

    /// <summary>
    /// Deletes a file (no exception, if it does not exist).
    /// </summary>
    /// <param name="fileName">Full name of the file to delete.</param>
    public static void DeleteFile(string fileName)
    {
        // File.Delete does not throw for a missing file. Other failures, such as a missing
        // directory or access denied, are logged and swallowed.
        try
        {
            File.Delete(fileName);
        }
        catch (Exception exception)
        {
            Serilog.Log.Logger.Error(exception,"DeleteFile fileName = [{fileName}] ", fileName);
        }
    }

    /// <summary>
    /// Ensures that directory for a given file exists.
    /// </summary>
    /// <param name="fileName">Name of file with directory.</param>
    public static void EnsureDirectoryExistsForFile(string fileName)
    {
        var fileInfo = new FileInfo(fileName);
        var dirInfo = fileInfo.Directory;
        if (dirInfo != null)
        {
            EnsureDirectory(dirInfo);
        }
    }

    /// <summary>
    /// Extract a GZip file and creates a file to given path.
    /// If directory doesn't exists, it will be created automatically.
    /// </summary>
    /// <param name="content">The ziped content to extract.</param>
    /// <param name="fileName">The absolute file name to extracted file.</param>
    public static void ExtractAndCreateFile(byte[] content, string fileName)
    {
        EnsureDirectoryExistsForFile(fileName);

        using (MemoryStream ms = new MemoryStream(content))
        {
            using (GZipStream gzip = new GZipStream(ms, CompressionMode.Decompress))
            {
                // FileMode.Create overwrites an existing file. Invalid GZip data throws partway
                // through and can leave a truncated file.
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    gzip.CopyTo(fs);
                }
            }
        }
    }
}
