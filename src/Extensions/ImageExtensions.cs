using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Processing;

namespace Prireto.Common.Core.Extensions;

public static class ImageExtensions
{
    /// <summary>
    /// Null gives false. The prefix check is case-sensitive, so "Image/png" is rejected.
    /// </summary>
    public static bool IsImageFile(string? contentType)
    {
        return contentType?.StartsWith("image/") ?? false;
    }

    /// <summary>
    /// Returns the thumbnail file name, not its path, or an empty string on any exception. An
    /// existing file of that name is overwritten.
    /// </summary>
    public static async Task<string> GenerateThumbnailAsync(this string originalFilePath, string outputFolder, string fileName, long targetFileSizeBytes)
    {
        try
        {
            // Check original file size first
            var originalFileInfo = new FileInfo(originalFilePath);

            // Initialize thumbnail path
            string thumbnailFileName = string.Empty;
            string thumbnailPath = string.Empty;

            // If original file meets our size requirement, just copy it with thumbnail_ prefix
            if (originalFileInfo.Length <= targetFileSizeBytes)
            {
                // Small enough files are copied byte for byte, so the .jpg name may hold another
                // format.
                thumbnailFileName = "thumbnail_" + Path.GetFileNameWithoutExtension(fileName) + ".jpg";
                thumbnailPath = Path.Combine(outputFolder, thumbnailFileName);

                File.Copy(originalFilePath, thumbnailPath, overwrite: true);
                return thumbnailFileName;
            }

            // Original file is too large, generate a thumbnail
            using (var image = await Image.LoadAsync(originalFilePath))
            {
                // Define reasonable thumbnail dimensions
                int maxDimension = 300; // Base dimension for thumbnails
                // attempts drives quality: 75, 65, 55, 45, 35, then clamped to 30 at attempts 5.
                int attempts = 0;

                do
                {
                    // Calculate dimensions maintaining aspect ratio
                    int newWidth, newHeight;

                    // The longer side gets maxDimension, e.g. 1200×800 at 300 becomes 300×200.
                    if (image.Width > image.Height)
                    {
                        newWidth = maxDimension;
                        newHeight = (int)((double)image.Height / image.Width * maxDimension);
                    }
                    else
                    {
                        newHeight = maxDimension;
                        newWidth = (int)((double)image.Width / image.Height * maxDimension);
                    }

                    using (var resizedImage = image.Clone(x => x.Resize(new ResizeOptions
                    {
                        Size = new Size(newWidth, newHeight),
                        Mode = ResizeMode.Max
                    })))
                    {
                        thumbnailFileName = "thumbnail_" + Path.GetFileNameWithoutExtension(fileName) + ".jpg";
                        thumbnailPath = Path.Combine(outputFolder, thumbnailFileName);

                        // Adjust quality 
                        int quality = 75 - (attempts * 10);
                        if (quality < 30) quality = 30;

                        // Save to memory stream to check size before writing to disk
                        using (var memoryStream = new MemoryStream())
                        {
                            await resizedImage.SaveAsJpegAsync(memoryStream, new JpegEncoder { Quality = quality });

                            var memoryLength = memoryStream.Length;

                            // If thumbnail is smaller than target size, save it
                            if (memoryLength <= targetFileSizeBytes)
                            {
                                // Saving left the position at the end, and CopyToAsync reads from
                                // the current position.
                                memoryStream.Position = 0;
                                await using (var fileStream = File.Create(thumbnailPath))
                                {
                                    await memoryStream.CopyToAsync(fileStream);
                                    // Success - return just the filename
                                    return thumbnailFileName;
                                }
                            }

                            // Still too large, try again with smaller dimensions
                            if (quality <= 30)
                            {
                                // Sizes run 300, 240, 192, 153, 122, then 97. Each size is tried
                                // from quality 75 down to 30 first.
                                maxDimension = (int)(maxDimension * 0.8); // Reduce by 20%

                                // If we've reduced too much, just save what we have
                                if (maxDimension < 100)
                                {
                                    // The last encode, the 122-pixel image at quality 30, is saved
                                    // even if it is over the target.
                                    memoryStream.Position = 0;
                                    await using (var fileStream = File.Create(thumbnailPath))
                                    {
                                        await memoryStream.CopyToAsync(fileStream);
                                        return thumbnailFileName;
                                    }
                                }

                                // Reset quality for next iteration
                                attempts = 0;
                            }
                            else
                            {
                                // Try again with next quality level
                                attempts++;
                            }
                        }
                    }
                } while (attempts < 10); // Limit attempts to prevent infinite loop

                return thumbnailFileName;
            }
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}
