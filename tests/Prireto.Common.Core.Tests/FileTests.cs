/*
 * Exercises the file helper inside a temporary folder: writing text or line lists, reading them
 * back, listing by pattern, deleting, clearing old files by extension, unpacking GZip data, and
 * normalising paths and extensions. Each test makes its own TempFolder and disposes it through
 * using.
 */
using System.IO.Compression;
using System.Text;
using Prireto.Common.Core.Utils;

namespace Prireto.Common.Core.Tests;

public class FileTests
{
    [Fact]
    public void FilesAreCreatedLoadedAndListed()
    {
        using var folder = new TempFolder();
        FileHelper.CreateFile(folder.File("a.txt"), "first\nsecond");
        FileHelper.CreateFile(folder.File("b.txt"), new List<string> { "one", "two" });
        FileHelper.CreateFile(folder.File("c.log"), "log");

        Assert.Equal("first\nsecond", FileHelper.LoadFileIntoString(folder.File("a.txt")));
        Assert.Equal(["one", "two"], FileHelper.LoadFileIntoStringList(folder.File("b.txt")));
        // LoadFileNames returns short names without the folder, while LoadFullFileNames returns
        // full paths. The short names are ordered before comparing, so the enumeration order does
        // not matter.
        Assert.Equal(["a.txt", "b.txt"], FileHelper.LoadFileNames(folder.Path, "*.txt").Order());
        Assert.Equal([folder.File("c.log")], FileHelper.LoadFullFileNames(folder.Path, "*.log"));
        // A missing directory gives an empty list, unlike a missing file, which throws on the next
        // line.
        Assert.Empty(FileHelper.LoadFileNames(folder.File("missing"), "*"));
        Assert.Throws<FileNotFoundException>(() => FileHelper.LoadFileIntoString(folder.File("missing.txt")));

        // Deleting a file that does not exist is expected not to throw.
        FileHelper.DeleteFile(folder.File("missing.txt"));
        FileHelper.DeleteFile(folder.File("a.txt"));
        Assert.False(File.Exists(folder.File("a.txt")));
    }

    [Fact]
    public void OldFilesWithTheExtensionAreCleared()
    {
        using var folder = new TempFolder();
        Directory.CreateDirectory(folder.File("sub"));
        FileHelper.CreateFile(folder.File("keep.txt"), "x");
        FileHelper.CreateFile(folder.File("old.log"), "x");
        FileHelper.CreateFile(Path.Combine(folder.File("sub"), "nested.log"), "x");

        // A one-day age limit keeps every freshly written file, so all three files remain.
        FileHelper.ClearOldDirectoryContent(folder.Path, ".log", TimeSpan.FromDays(1));
        Assert.Equal(3, Directory.GetFiles(folder.Path, "*", SearchOption.AllDirectories).Length);

        // A negative age puts the cut-off sixty seconds in the future, so every .log file counts
        // as old. The nested file in sub is removed too, which shows the clearing is recursive,
        // while keep.txt survives because of its extension.
        FileHelper.ClearOldDirectoryContent(folder.Path, ".log", TimeSpan.FromSeconds(-60));
        Assert.Equal([folder.File("keep.txt")], Directory.GetFiles(folder.Path, "*", SearchOption.AllDirectories));

        // Only top-level files are checked here. Whether the empty sub folder remains is not
        // asserted.
        FileHelper.ClearDirectoryContent(folder.Path);
        Assert.Empty(Directory.GetFiles(folder.Path));
    }

    [Fact]
    public void GZipPayloadIsExtractedIntoANewFolder()
    {
        using var folder = new TempFolder();
        // leaveOpen keeps the MemoryStream usable after the GZipStream is disposed, and disposing
        // writes out the compressed data. ToArray is therefore read only after that block ends.
        var compressed = new MemoryStream();
        using (var gzip = new GZipStream(compressed, CompressionMode.Compress, leaveOpen: true))
        {
            gzip.Write(Encoding.UTF8.GetBytes("unpacked text"));
        }
        // Neither new nor deeper exists yet, so the helper has to create the missing folders.
        var target = Path.Combine(folder.Path, "new", "deeper", "data.txt");

        FileHelper.ExtractAndCreateFile(compressed.ToArray(), target);

        Assert.Equal("unpacked text", File.ReadAllText(target));
        // Bytes that are not GZip surface as InvalidDataException.
        Assert.Throws<InvalidDataException>(() => FileHelper.ExtractAndCreateFile([1, 2, 3], target));
    }

    [Fact]
    public void PathHelpersFollowTheirRules()
    {
        // The trailing space is trimmed before the delimiter is appended.
        Assert.Equal("/data/", FileHelper.EnsureTrailingDelimiter("/data "));
        Assert.Equal("dir/", FileHelper.EnsureTrailingAltDelimiter("dir"));
        // Empty input is rejected with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => FileHelper.EnsureTrailingDelimiter(""));
        Assert.Equal(".csv", FileHelper.EnsureExtensionStartsWithDot("csv"));
        // An empty extension stays empty instead of becoming a lone dot.
        Assert.Equal("", FileHelper.EnsureExtensionStartsWithDot(""));
        Assert.Equal("report", FileHelper.GetShortFileNameWithoutExtension("/tmp/report.pdf"));
        Assert.Equal(".pdf", FileHelper.GetFileExtension("/tmp/report.pdf"));
        Assert.False(FileHelper.DirectoryExists(""));
        Assert.False(FileHelper.IsValidFilename("a\0b"));
        // CleanCurrentDir strips the build-output suffix from the end of the path, leaving /a/.
        Assert.Equal("/a/", Configuration.ConfigurationHelper.CleanCurrentDir(@"/a/bin\Debug\net8.0\", @"bin\Debug\net8.0\"));
    }
}
