/*
 * Holds what one page card binds to: the owning document, the page number, a size label and a
 * rendered bitmap that arrives later. The two generated properties also raise change notices for
 * ShowPreviewImage and DisplayRotation, so bindings on those refresh when a thumbnail is set or
 * the page is turned.
 */
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using ZendaRex.Desktop.Localization;
using ZendaRex.Shared;

namespace ZendaRex.Desktop.ViewModels;

/// <summary>
/// One page of a source document, as the source page card shows it.
/// </summary>
public sealed partial class PageThumbnailViewModel : ViewModelBase
{
    /// <summary>
    /// Null until a bitmap is assigned; while null, ShowPreviewImage is false and the card shows
    /// Placeholder instead.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowPreviewImage))]
    private Bitmap? _thumbnail;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayRotation))]
    private PageRotation _rotation;

    public PageThumbnailViewModel(DocumentViewModel document, int pageNumber, double width, double height)
    {
        Document = document;
        PageNumber = pageNumber;
        // Width and height are only formatted, not kept; the "0" format rounds to whole points, so
        // 595.28 by 841.89 reads "595 × 842 pt".
        DisplayText = $"{width:0} × {height:0} pt";
    }

    public DocumentViewModel Document { get; }

    public int PageNumber { get; }

    /// <summary>
    /// Unique across documents, because the document identifier is.
    /// </summary>
    public string Id => $"{Document.Id}:{PageNumber}";

    public PageSelection Selection => new(Document.Id, PageNumber);

    public string Name => AppText.Get($"Page {PageNumber}", $"Sayfa {PageNumber}");

    public string DisplayText { get; }

    public string Placeholder => PageNumber.ToString();

    public bool ShowPreviewImage => Thumbnail is not null;

    /// <summary>
    /// The degrees are the enum's underlying integer values, passed straight to the view.
    /// </summary>
    public double DisplayRotation => (int)Rotation;
}
