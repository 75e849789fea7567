using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Headless;
using SkiaSharp;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using ZendaRex.Desktop;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Pdf;

[assembly: AvaloniaTestApplication(typeof(ZendaRex.Tests.TestSupport))]

namespace ZendaRex.Tests;

/// <summary>
/// Runs the real App headless with Skia, and makes the files and view models the tests use.
/// </summary>
public class TestSupport : IDisposable
{
    public TestSupport()
    {
        Directory.CreateDirectory(Folder);
    }

    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ZendaRexTests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Where the view model's save picker answers, or null for a dismissed picker.
    /// </summary>
    public string? SavePath { get; set; }

    public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>()
        .UseSkia()
        .UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });

    public MainWindowViewModel NewViewModel(params string[] pickedFiles)
    {
        return new MainWindowViewModel(
            _ => Task.FromResult<IReadOnlyList<string>>(pickedFiles),
            (_, _, _) => Task.FromResult(SavePath),
            new PdfPigDocumentProcessor(),
            new DocnetPdfThumbnailRenderer(1024, 1448),
            Path.Combine(Folder, "Thumbnails"));
    }

    /// <summary>
    /// A PDF whose pages are labelled with their numbers, at the given size in points.
    /// </summary>
    public string Pdf(string name, int pageCount, double width = 612, double height = 792)
    {
        var builder = new PdfDocumentBuilder();
        var font = builder.AddStandard14Font(Standard14Font.Helvetica);
        for (var pageNumber = 1; pageNumber <= pageCount; pageNumber++)
        {
            var page = builder.AddPage(width, height);
            page.DrawRectangle(new UglyToad.PdfPig.Core.PdfPoint(40, height - 200), 150, 120, 4, fill: true);
            page.AddText($"Page {pageNumber}", 48, new UglyToad.PdfPig.Core.PdfPoint(60, height / 2), font);
        }

        return Write(name, builder.Build());
    }

    /// <summary>
    /// A PNG of random colours, which compresses as badly as a photo.
    /// </summary>
    public string PhotoPng(string name, int width = 400, int height = 300)
    {
        var random = new Random(7);
        using var bitmap = new SKBitmap(width, height);
        for (var y = 0; y < height; y++)
        {
            for (var x = 0; x < width; x++)
            {
                bitmap.SetPixel(x, y, new SKColor((byte)random.Next(256), (byte)(x % 256), (byte)random.Next(256)));
            }
        }

        using var data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
        return Write(name, data.ToArray());
    }

    public string Write(string name, byte[] content)
    {
        var path = Path.Combine(Folder, name);
        File.WriteAllBytes(path, content);
        return path;
    }

    public void Dispose()
    {
        Directory.Delete(Folder, recursive: true);
    }
}
