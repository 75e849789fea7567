/*
 * Wraps an opened SourceDocument for the UI with its file name, upper-case extension, formatted
 * size and one page view model per page size, numbered from 1.
 */
using System.IO;
using System.Linq;
using ZendaRex.Pdf;

namespace ZendaRex.Desktop.ViewModels;

public sealed class DocumentViewModel : ViewModelBase
{
    public DocumentViewModel(SourceDocument document)
    {
        Id = document.Id;
        FilePath = document.FilePath;
        // A path ending in .Pdf gives PDF, which IsPdf needs, and a file with no extension gives
        // an empty string.
        Extension = Path.GetExtension(FilePath).TrimStart('.').ToUpperInvariant();
        DisplayName = Path.GetFileName(FilePath);
        FileSizeText = FormatFileSize(new FileInfo(FilePath).Length);
        Pages = document.PageSizes
            .Select((size, index) => new PageThumbnailViewModel(this, index + 1, size.Width, size.Height))
            .ToArray();
    }

    public string Id { get; }

    public string FilePath { get; }

    public string Extension { get; }

    public string DisplayName { get; }

    public string FileSizeText { get; }

    public bool IsPdf => Extension == "PDF";

    public PageThumbnailViewModel[] Pages { get; }

    private static string FormatFileSize(long bytes)
    {
        // For example, 1023 gives 1023 B, 1536 gives 1.5 KB and 1048576 gives 1.0 MB.
        return bytes switch
        {
            < 1024 => $"{bytes} B",
            < 1024 * 1024 => $"{bytes / 1024.0:0.0} KB",
            _ => $"{bytes / (1024.0 * 1024.0):0.0} MB",
        };
    }
}
