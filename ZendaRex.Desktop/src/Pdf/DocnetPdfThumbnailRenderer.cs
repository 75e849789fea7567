using System;
using System.IO;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Converters;
using Docnet.Core.Models;
using SkiaSharp;

namespace ZendaRex.Pdf;

/// <summary>
/// Renders PDF pages with Docnet (PDFium) on a white background: thumbnails as PNG files, and the
/// pages that the Balanced and Small output rebuild as images.
/// </summary>
public sealed class DocnetPdfThumbnailRenderer
{
    private readonly int _maxWidth;
    private readonly int _maxHeight;

    public DocnetPdfThumbnailRenderer(int maxWidth, int maxHeight)
    {
        _maxWidth = maxWidth;
        _maxHeight = maxHeight;
    }

    /// <summary>
    /// Writes the page, fitted within the largest width and height, as a new PNG file in the
    /// folder, which is made on first use, and returns the file's path.
    /// </summary>
    public string RenderThumbnail(string pdfPath, int pageNumber, string outputDirectory)
    {
        Directory.CreateDirectory(outputDirectory);
        var thumbnailPath = Path.Combine(outputDirectory, $"{Guid.NewGuid():N}.png");
        using var bitmap = Render(pdfPath, pageNumber, new PageDimensions(_maxWidth, _maxHeight));
        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        File.WriteAllBytes(thumbnailPath, data.ToArray());
        return thumbnailPath;
    }

    /// <summary>
    /// Renders the one-based page at scale pixels per point.
    /// </summary>
    public SKBitmap Render(string pdfPath, int pageNumber, double scale)
    {
        return Render(pdfPath, pageNumber, new PageDimensions(scale));
    }

    private static SKBitmap Render(string pdfPath, int pageNumber, PageDimensions dimensions)
    {
        using var document = DocLib.Instance.GetDocReader(pdfPath, dimensions);
        using var page = document.GetPageReader(pageNumber - 1);
        var pixels = page.GetImage(new NaiveTransparencyRemover(255, 255, 255));
        var bitmap = new SKBitmap(page.GetPageWidth(), page.GetPageHeight(), SKColorType.Bgra8888, SKAlphaType.Premul);
        Marshal.Copy(pixels, 0, bitmap.GetPixels(), pixels.Length);
        return bitmap;
    }
}
