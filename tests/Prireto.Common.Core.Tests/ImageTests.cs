/*
 * Checks thumbnail generation. A large image becomes a JPEG no bigger than 300 by 300 pixels whose
 * file fits a byte budget. A file already under the budget is copied byte for byte, and a missing
 * source gives an empty name.
 */
using Prireto.Common.Core.Extensions;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;

namespace Prireto.Common.Core.Tests;

public class ImageTests
{
    [Fact]
    public async Task LargeImageGivesAJpegThumbnailWithinTheTarget()
    {
        using var folder = new TempFolder();
        // A fixed seed gives the same random pixels on every run. Random noise compresses poorly,
        // so the size limit is really exercised.
        var random = new Random(7);
        using (var image = new Image<Rgba32>(1200, 800))
        {
            image.ProcessPixelRows(rows =>
            {
                for (var y = 0; y < rows.Height; y++)
                {
                    foreach (ref var pixel in rows.GetRowSpan(y))
                    {
                        pixel = new Rgba32((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256));
                    }
                }
            });
            await image.SaveAsPngAsync(folder.File("photo.png"));
        }

        // The output name is the source name with a thumbnail_ prefix and a .jpg extension.
        var name = await folder.File("photo.png").GenerateThumbnailAsync(folder.Path, "photo.png", 20_000);

        Assert.Equal("thumbnail_photo.jpg", name);
        var thumbnail = folder.File(name);
        Assert.True(new FileInfo(thumbnail).Length <= 20_000);
        var info = Image.Identify(thumbnail, out var format);
        Assert.Equal(JpegFormat.Instance, format);
        Assert.True(info.Width <= 300 && info.Height <= 300);
    }

    [Fact]
    public async Task SmallFileIsCopiedAsIs()
    {
        using var folder = new TempFolder();
        using (var image = new Image<Rgba32>(10, 10))
        {
            await image.SaveAsPngAsync(folder.File("icon.png"));
        }

        var name = await folder.File("icon.png").GenerateThumbnailAsync(folder.Path, "icon.png", 100_000);

        Assert.Equal(File.ReadAllBytes(folder.File("icon.png")), File.ReadAllBytes(folder.File(name)));
        // A missing source returns string.Empty instead of throwing.
        Assert.Equal(string.Empty, await folder.File("missing.png").GenerateThumbnailAsync(folder.Path, "missing.png", 1));
        Assert.True(Extensions.ImageExtensions.IsImageFile("image/png"));
        // The MIME check is case-sensitive, so Image/png is rejected.
        Assert.False(Extensions.ImageExtensions.IsImageFile("Image/png"));
    }
}
