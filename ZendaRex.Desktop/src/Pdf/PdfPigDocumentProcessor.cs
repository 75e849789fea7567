using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Graphics.Operations.SpecialGraphicsState;
using UglyToad.PdfPig.Writer;
using ZendaRex.Shared;

namespace ZendaRex.Pdf;

/// <summary>
/// An opened source file: its identifier and the size of each page in points.
/// </summary>
public sealed record SourceDocument(string Id, string FilePath, IReadOnlyList<(double Width, double Height)> PageSizes);

/// <summary>
/// One page of the output, in strip order.
/// </summary>
public sealed record OutputPageRequest(PageSelection Page, PageRotation Rotation, TargetOrientation TargetOrientation);

/// <summary>
/// Reads source PDFs and images and writes the output PDF with PdfPig.
/// </summary>
public sealed class PdfPigDocumentProcessor
{
    // Images are placed at 96 pixels per inch.
    private const double PointsPerPixel = 72.0 / 96.0;
    private static readonly string[] SupportedExtensions = [".pdf", ".jpg", ".jpeg", ".png"];

    private readonly ConcurrentDictionary<string, string> _documentPaths = new();

    public static bool IsSupportedSourceFile(string path)
    {
        return SupportedExtensions.Contains(Path.GetExtension(path), StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Reads the pages of a PDF, or an image as one page, and registers the file under a new
    /// document identifier. Throws when the file can't be read.
    /// </summary>
    public SourceDocument Open(string path)
    {
        IReadOnlyList<(double Width, double Height)> pageSizes;
        if (IsPdf(path))
        {
            using var document = PdfDocument.Open(path);
            pageSizes = document.GetPages().Select(page => (page.Width, page.Height)).ToArray();
        }
        else
        {
            pageSizes = [GetImageSize(path)];
        }

        var source = new SourceDocument(Guid.NewGuid().ToString("N"), path, pageSizes);
        _documentPaths[source.Id] = path;
        return source;
    }

    /// <summary>
    /// Writes the pages in order to a new PDF. Original copies PDF pages with their content as it
    /// is and embeds images as they are; Balanced and Small render PDF pages with the renderer and
    /// re-encode every page as JPEG, Small at the lower resolution and quality.
    /// </summary>
    public void Write(
        string outputPath,
        IReadOnlyList<OutputPageRequest> pages,
        PdfOutputQuality quality,
        DocnetPdfThumbnailRenderer renderer)
    {
        var (scale, jpegQuality) = quality == PdfOutputQuality.Balanced ? (150 / 72.0, 70) : (96 / 72.0, 45);
        var openDocuments = new Dictionary<string, PdfDocument>();
        try
        {
            using var builder = new PdfDocumentBuilder();
            foreach (var request in pages)
            {
                var path = _documentPaths[request.Page.DocumentId];
                var rotation = (int)request.Rotation;
                if (!IsPdf(path))
                {
                    var (width, height) = GetImageSize(path);
                    var isOriginal = quality == PdfOutputQuality.Original;
                    using var bitmap = isOriginal ? null : SKBitmap.Decode(path);
                    AddImagePage(
                        builder,
                        isOriginal ? File.ReadAllBytes(path) : EncodeJpeg(bitmap!, jpegQuality),
                        isOriginal && Path.GetExtension(path).Equals(".png", StringComparison.OrdinalIgnoreCase),
                        width,
                        height,
                        rotation,
                        request.TargetOrientation);
                }
                else if (quality == PdfOutputQuality.Original)
                {
                    if (!openDocuments.TryGetValue(path, out var document))
                    {
                        document = PdfDocument.Open(path);
                        openDocuments[path] = document;
                    }

                    var page = document.GetPage(request.Page.PageNumber);
                    rotation = (page.Rotation.Value + rotation) % 360;
                    var placement = Place(page.CropBox.Bounds, rotation, request.TargetOrientation);
                    if (placement.Scale == 1)
                    {
                        // The frame keeps the turned page's shape: the page is copied whole and
                        // only its rotation changes.
                        builder.AddPage(document, request.Page.PageNumber).SetRotation(new PageRotationDegrees(rotation));
                    }
                    else
                    {
                        var pageBuilder = builder.AddPage(placement.Width, placement.Height);
                        pageBuilder.CurrentStream.Operations.Add(new ModifyCurrentTransformationMatrix(placement.Matrix));
                        pageBuilder.CopyFrom(page);
                    }
                }
                else
                {
                    // The rendered page already shows the source page's own rotation.
                    using var bitmap = renderer.Render(path, request.Page.PageNumber, scale);
                    AddImagePage(
                        builder,
                        EncodeJpeg(bitmap, jpegQuality),
                        false,
                        bitmap.Width / scale,
                        bitmap.Height / scale,
                        rotation,
                        request.TargetOrientation);
                }
            }

            File.WriteAllBytes(outputPath, builder.Build());
        }
        finally
        {
            foreach (var document in openDocuments.Values)
            {
                document.Dispose();
            }
        }
    }

    private static bool IsPdf(string path)
    {
        return Path.GetExtension(path).Equals(".pdf", StringComparison.OrdinalIgnoreCase);
    }

    private static (double Width, double Height) GetImageSize(string path)
    {
        var info = SKBitmap.DecodeBounds(path);
        if (info.IsEmpty)
        {
            throw new InvalidDataException($"{Path.GetFileName(path)} is not a readable image.");
        }

        return (info.Width * PointsPerPixel, info.Height * PointsPerPixel);
    }

    private static byte[] EncodeJpeg(SKBitmap bitmap, int jpegQuality)
    {
        using var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, jpegQuality);
        return data.ToArray();
    }

    private static void AddImagePage(
        PdfDocumentBuilder builder,
        byte[] image,
        bool isPng,
        double width,
        double height,
        int rotation,
        TargetOrientation targetOrientation)
    {
        var bounds = new PdfRectangle(0, 0, width, height);
        var placement = Place(bounds, rotation, targetOrientation);
        var pageBuilder = builder.AddPage(placement.Width, placement.Height);
        pageBuilder.CurrentStream.Operations.Add(new ModifyCurrentTransformationMatrix(placement.Matrix));
        if (isPng)
        {
            pageBuilder.AddPng(image, bounds);
        }
        else
        {
            pageBuilder.AddJpeg(image, bounds);
        }
    }

    /// <summary>
    /// Turns the content box clockwise by rotation degrees and gives the page the shape that the
    /// target frame asks for: KeepSource keeps the turned shape, Portrait and Landscape make it
    /// taller or wider, with the content scaled to fit and centred. Returns the page size, that
    /// scale, and the matrix that draws the box's content onto the page.
    /// </summary>
    internal static (double Width, double Height, double Scale, double[] Matrix) Place(
        PdfRectangle box,
        int rotation,
        TargetOrientation targetOrientation)
    {
        var (width, height) = (box.Width, box.Height);
        var (turnedWidth, turnedHeight) = rotation % 180 == 0 ? (width, height) : (height, width);
        var (pageWidth, pageHeight) = targetOrientation switch
        {
            TargetOrientation.Portrait => (Math.Min(turnedWidth, turnedHeight), Math.Max(turnedWidth, turnedHeight)),
            TargetOrientation.Landscape => (Math.Max(turnedWidth, turnedHeight), Math.Min(turnedWidth, turnedHeight)),
            _ => (turnedWidth, turnedHeight),
        };
        var scale = Math.Min(pageWidth / turnedWidth, pageHeight / turnedHeight);
        // [a b c d e f] maps (x, y) to (a x + c y + e, b x + d y + f) within the box.
        double[] turn = rotation switch
        {
            90 => [0, -1, 1, 0, 0, width],
            180 => [-1, 0, 0, -1, width, height],
            270 => [0, 1, -1, 0, height, 0],
            _ => [1, 0, 0, 1, 0, 0],
        };
        var offsetX = (pageWidth - scale * turnedWidth) / 2;
        var offsetY = (pageHeight - scale * turnedHeight) / 2;
        var left = box.BottomLeft.X;
        var bottom = box.BottomLeft.Y;
        return (pageWidth, pageHeight, scale,
        [
            scale * turn[0],
            scale * turn[1],
            scale * turn[2],
            scale * turn[3],
            scale * (turn[4] - turn[0] * left - turn[2] * bottom) + offsetX,
            scale * (turn[5] - turn[1] * left - turn[3] * bottom) + offsetY,
        ]);
    }
}
