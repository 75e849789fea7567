/*
 * Drives the main window: it opens source files through PdfPigDocumentProcessor into
 * DocumentViewModel entries, loads their thumbnails, tracks selected source and output pages,
 * builds the output strip and saves it with PdfPigDocumentProcessor.Write. File dialogs arrive as
 * delegates and are awaited on the UI context, while rendering and writing run on the thread pool.
 * Source selection lives in a private list that only SetSelectedSourcePages changes. Every change
 * to that list or to the selected output page recomputes SelectedPage, which feeds the preview,
 * its rotation and the page-stepping commands. Commands that depend on collections are re-notified
 * by hand when those collections change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ZendaRex.Desktop.Localization;
using ZendaRex.Pdf;
using ZendaRex.Shared;

namespace ZendaRex.Desktop.ViewModels;

public sealed partial class MainWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Zoom bounds used by ZoomIn and ZoomOut. From 1, seven steps up reach the cap of 4 (3.81 ×
    /// 1.25 = 4.77, clamped), and seven steps down reach 0.25 (0.262 / 1.25 = 0.21, clamped).
    /// </summary>
    private const double MinimumZoom = 0.25;
    private const double MaximumZoom = 4;
    private const double ZoomStep = 1.25;

    /// <summary>
    /// OpenAsync passes whatever this returns straight to OpenFilesAsync, so an empty list opens
    /// nothing and reports zero files.
    /// </summary>
    private readonly Func<CancellationToken, Task<IReadOnlyList<string>>> _pickSourceFilesAsync;
    /// <summary>
    /// Takes a dialog title and a suggested file name and returns the chosen path; SaveAsAsync
    /// treats null or blank as a cancelled save.
    /// </summary>
    private readonly Func<string, string, CancellationToken, Task<string?>> _pickOutputPdfFileAsync;
    private readonly PdfPigDocumentProcessor _documentProcessor;
    /// <summary>
    /// Shared by thumbnail loading and by Write, which renders PDF pages through it for Balanced
    /// and Small output.
    /// </summary>
    private readonly DocnetPdfThumbnailRenderer _thumbnailRenderer;
    /// <summary>
    /// RenderThumbnail writes a new PNG into this folder for each PDF page thumbnail.
    /// </summary>
    private readonly string _thumbnailDirectory;
    /// <summary>
    /// Holds only pages of SelectedDocument, because SetSelectedSourcePages filters what it adds.
    /// </summary>
    private readonly List<PageThumbnailViewModel> _selectedSourcePages = [];

    [ObservableProperty]
    private string _status = AppText.Get(
        "Open PDF, JPG, JPEG or PNG files to begin.",
        "Başlamak için PDF, JPG, JPEG veya PNG dosyalarını açın.");

    /// <summary>
    /// Null shows the documents or settings screen, and any other view model shows that screen;
    /// ShowScreen sets it together with IsSettingsVisible.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDocumentsVisible))]
    private ViewModelBase? _currentView;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsDocumentsVisible))]
    private bool _isSettingsVisible;

    [ObservableProperty]
    private ThemeOption _selectedTheme;

    /// <summary>
    /// Changing it empties the source selection through OnSelectedDocumentChanged.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SourcePages), nameof(WindowTitle))]
    private DocumentViewModel? _selectedDocument;

    /// <summary>
    /// Set by UpdateSelectedPage; it is the page the preview shows and the anchor for stepping to
    /// the previous or next source page.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PreviewRotation))]
    [NotifyCanExecuteChangedFor(nameof(SelectPreviousSourcePageCommand), nameof(SelectNextSourcePageCommand))]
    private PageThumbnailViewModel? _selectedPage;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PreviewRotation))]
    [NotifyCanExecuteChangedFor(nameof(RemoveFromStripCommand))]
    private OutputPageViewModel? _selectedOutputPage;

    /// <summary>
    /// Null fits the whole page into the preview.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(PreviewScale), nameof(PreviewScrollBarVisibility), nameof(ZoomText))]
    [NotifyCanExecuteChangedFor(nameof(ZoomInCommand), nameof(ZoomOutCommand))]
    private double? _previewZoom;

    /// <summary>
    /// Read once when a save starts, so changing it during a write affects only the next save.
    /// </summary>
    [ObservableProperty]
    private PdfOutputQuality _selectedQuality;

    public MainWindowViewModel(
        Func<CancellationToken, Task<IReadOnlyList<string>>> pickSourceFilesAsync,
        Func<string, string, CancellationToken, Task<string?>> pickOutputPdfFileAsync,
        PdfPigDocumentProcessor documentProcessor,
        DocnetPdfThumbnailRenderer thumbnailRenderer,
        string thumbnailDirectory)
    {
        _pickSourceFilesAsync = pickSourceFilesAsync;
        _pickOutputPdfFileAsync = pickOutputPdfFileAsync;
        _documentProcessor = documentProcessor;
        _thumbnailRenderer = thumbnailRenderer;
        _thumbnailDirectory = thumbnailDirectory;
        // Assigned to the backing field, so no change notification fires during construction.
        _selectedTheme = Themes[0];
        // SaveAs depends on the strip's page count, which no property reports, so every insert,
        // move or removal re-queries the command.
        OutputPages.CollectionChanged += (_, _) => SaveAsCommand.NotifyCanExecuteChanged();
    }

    public IReadOnlyList<WindowTransparencyLevel> WindowTransparencyLevel { get; } =
        [Avalonia.Controls.WindowTransparencyLevel.None];

    public string WindowTitle => SelectedDocument?.DisplayName ?? "ZendaRex Desktop";

    public string Vendor => "ZendaRex";

    public string Platform => RuntimeInformation.RuntimeIdentifier;

    /// <summary>
    /// True only when no other screen is set and settings are hidden.
    /// </summary>
    public bool IsDocumentsVisible => CurrentView is null && !IsSettingsVisible;

    public IReadOnlyList<ThemeOption> Themes { get; } =
    [
        new("dark-amber", "Dark Amber"),
        new("sage", "Sage"),
        new("graphite", "Graphite"),
    ];

    public ObservableCollection<DocumentViewModel> Documents { get; } = [];

    /// <summary>
    /// Empty when no document is selected, so the stepping commands see a length of 0.
    /// </summary>
    public PageThumbnailViewModel[] SourcePages => SelectedDocument?.Pages ?? [];

    public IReadOnlyList<PageThumbnailViewModel> SelectedSourcePages => _selectedSourcePages;

    public ObservableCollection<OutputPageViewModel> OutputPages { get; } = [];

    /// <summary>
    /// An output page's rotation wins over the source page's, because the preview then shows that
    /// output page's source.
    /// </summary>
    public double PreviewRotation => SelectedOutputPage?.DisplayRotation ?? SelectedPage?.DisplayRotation ?? 0;

    public double PreviewScale => PreviewZoom ?? 1;

    /// <summary>
    /// At Fit the preview cannot scroll; any set zoom allows scrolling.
    /// </summary>
    public ScrollBarVisibility PreviewScrollBarVisibility =>
        PreviewZoom is null ? ScrollBarVisibility.Disabled : ScrollBarVisibility.Auto;

    /// <summary>
    /// A set zoom of 1.25 shows as 125 percent, and null shows the localized word for Fit.
    /// </summary>
    public string ZoomText => PreviewZoom is { } zoom ? $"{zoom:P0}" : AppText.Get("Fit", "Sığdır");

    public IReadOnlyList<TargetOrientation> TargetOrientations { get; } = Enum.GetValues<TargetOrientation>();

    public IReadOnlyList<PdfOutputQuality> Qualities { get; } = Enum.GetValues<PdfOutputQuality>();

    [RelayCommand]
    private void ShowDocuments() => ShowScreen(null);

    [RelayCommand]
    private void ShowSettings() => ShowScreen(null, isSettingsVisible: true);

    [RelayCommand]
    private void ShowSecurity() => ShowScreen(new SecurityViewModel());

    [RelayCommand]
    private void ShowSecurityApi() => ShowScreen(new SecurityApiViewModel());

    [RelayCommand]
    private void ShowDpePkcs11Utility() => ShowScreen(new DpePkcs11UtilityViewModel());

    [RelayCommand]
    private void ShowKeyStorage() => ShowScreen(new KeyStorageViewModel());

    /// <summary>
    /// Screen switches go through here so that both parts of IsDocumentsVisible change together.
    /// </summary>
    private void ShowScreen(ViewModelBase? view, bool isSettingsVisible = false)
    {
        CurrentView = view;
        IsSettingsVisible = isSettingsVisible;
    }

    [RelayCommand]
    private async Task OpenAsync(CancellationToken cancellationToken)
    {
        // ConfigureAwait(true) resumes on the UI context, so the collections and properties
        // changed afterwards are changed on the UI thread.
        var paths = await _pickSourceFilesAsync(cancellationToken).ConfigureAwait(true);
        await OpenFilesAsync(paths).ConfigureAwait(true);
    }

    /// <summary>
    /// Adds a document per readable file and selects the first of them; a file that can't be read
    /// is named in Status and the others still open. Thumbnails load afterwards, page by page.
    /// </summary>
    public async Task OpenFilesAsync(IReadOnlyList<string> paths)
    {
        var opened = new List<DocumentViewModel>();
        var failed = new List<string>();
        // Each file is tried on its own, so one failure does not stop the rest. The
        // DocumentViewModel constructor, which reads the file size, runs inside the same try and
        // is reported the same way.
        foreach (var path in paths)
        {
            try
            {
                opened.Add(new DocumentViewModel(_documentProcessor.Open(path)));
            }
            catch (Exception exception)
            {
                failed.Add($"{Path.GetFileName(path)} ({exception.Message})");
            }
        }

        // Documents are added after all paths are tried. The first successful one is selected, and
        // if none opened, the previous selection stays.
        foreach (var document in opened)
        {
            Documents.Add(document);
        }

        if (opened.Count > 0)
        {
            SelectedDocument = opened[0];
        }

        // For example, three paths with one failure give "Opened 2 file(s). Could not read: name
        // (message)".
        Status = failed.Count == 0
            ? AppText.Get($"Opened {opened.Count} file(s).", $"{opened.Count} dosya açıldı.")
            : AppText.Get(
                $"Opened {opened.Count} file(s). Could not read: {string.Join(", ", failed)}",
                $"{opened.Count} dosya açıldı. Okunamayan: {string.Join(", ", failed)}");

        // Thumbnails load one page at a time, in document then page order, after the documents are
        // already listed. A failed page changes Status, replacing this summary.
        foreach (var page in opened.SelectMany(document => document.Pages))
        {
            await LoadThumbnailAsync(page).ConfigureAwait(true);
        }
    }

    private async Task LoadThumbnailAsync(PageThumbnailViewModel page)
    {
        var document = page.Document;
        try
        {
            // Image files show from their own file; PDF pages are rendered to the thumbnail folder.
            var imagePath = document.IsPdf
                ? await Task.Run(() => _thumbnailRenderer.RenderThumbnail(document.FilePath, page.PageNumber, _thumbnailDirectory))
                    .ConfigureAwait(true)
                : document.FilePath;
            page.Thumbnail = new Bitmap(imagePath);
            // Output pages added before this thumbnail finished copied a null Thumbnail, so they
            // are updated here by matching source page id.
            foreach (var outputPage in OutputPages.Where(outputPage => outputPage.SourcePageId == page.Id))
            {
                outputPage.Thumbnail = page.Thumbnail;
            }
        }
        catch (Exception exception)
        {
            // Any failure, in rendering or in decoding the bitmap, leaves the page without a
            // thumbnail and overwrites Status.
            Status = AppText.Get(
                $"No preview for {document.DisplayName}, {page.Name}: {exception.Message}",
                $"{document.DisplayName}, {page.Name} için önizleme yok: {exception.Message}");
        }
    }

    /// <summary>
    /// Pages of the previous document cannot stay selected, and clearing also recomputes
    /// SelectedPage.
    /// </summary>
    partial void OnSelectedDocumentChanged(DocumentViewModel? value) => SetSelectedSourcePages([]);

    /// <summary>
    /// Another output page may point at another source page, and the preview must follow it.
    /// </summary>
    partial void OnSelectedOutputPageChanged(OutputPageViewModel? value) => UpdateSelectedPage();

    /// <summary>
    /// Keeps only pages of the selected document: the source list may still report the previous
    /// document's pages while its items change.
    /// </summary>
    public void SetSelectedSourcePages(IEnumerable<PageThumbnailViewModel> pages)
    {
        _selectedSourcePages.Clear();
        _selectedSourcePages.AddRange(pages.Where(page => page.Document == SelectedDocument));
        // AddToStrip's availability depends on this list, which no property reports.
        AddToStripCommand.NotifyCanExecuteChanged();
        UpdateSelectedPage();
    }

    public void SelectSingleSourcePage(PageThumbnailViewModel page) => SetSelectedSourcePages([page]);

    /// <summary>
    /// The preview shows the selected output page's source page, which may be in another
    /// document, else the last selected source page.
    /// </summary>
    private void UpdateSelectedPage()
    {
        // The output page's source is searched in every document, so the preview still works after
        // the selected document changes. With no match it falls back to the last selected source
        // page, or null when none is selected.
        SelectedPage = Documents
            .SelectMany(document => document.Pages)
            .FirstOrDefault(page => page.Id == SelectedOutputPage?.SourcePageId) ?? _selectedSourcePages.LastOrDefault();
    }

    /// <summary>
    /// -1 when nothing is selected or the selected page belongs to a document other than the one
    /// listed.
    /// </summary>
    private int SelectedSourcePageIndex => SelectedPage is null ? -1 : Array.IndexOf(SourcePages, SelectedPage);

    [RelayCommand(CanExecute = nameof(CanSelectPreviousSourcePage))]
    private void SelectPreviousSourcePage() => StepSourcePage(-1);

    private bool CanSelectPreviousSourcePage() => SelectedSourcePageIndex > 0;

    [RelayCommand(CanExecute = nameof(CanSelectNextSourcePage))]
    private void SelectNextSourcePage() => StepSourcePage(1);

    /// <summary>
    /// With index -1 and a non-empty list this is true, so Next selects the first page; with an
    /// empty list, -1 &lt; -1 is false.
    /// </summary>
    private bool CanSelectNextSourcePage() => SelectedSourcePageIndex < SourcePages.Length - 1;

    private void StepSourcePage(int step)
    {
        // The target is read before the output page is cleared, because clearing can change
        // SelectedPage and so the index. Clearing first lets the preview follow this source page
        // instead of the output page's source.
        var page = SourcePages[SelectedSourcePageIndex + step];
        SelectedOutputPage = null;
        SelectSingleSourcePage(page);
    }

    [RelayCommand(CanExecute = nameof(CanZoomIn))]
    private void ZoomIn() => PreviewZoom = Math.Min(MaximumZoom, PreviewScale * ZoomStep);

    private bool CanZoomIn() => PreviewScale < MaximumZoom;

    [RelayCommand(CanExecute = nameof(CanZoomOut))]
    private void ZoomOut() => PreviewZoom = Math.Max(MinimumZoom, PreviewScale / ZoomStep);

    private bool CanZoomOut() => PreviewScale > MinimumZoom;

    [RelayCommand]
    private void FitPreview() => PreviewZoom = null;

    /// <summary>
    /// Turns the selected output page 90° clockwise, else the selected source pages, whose
    /// rotation pages added to the strip later take.
    /// </summary>
    [RelayCommand]
    private void Rotate()
    {
        if (SelectedOutputPage is { } outputPage)
        {
            // Only this strip entry turns; its source page and other entries made from it keep
            // their rotation.
            outputPage.Rotation = NextRotation(outputPage.Rotation);
        }
        else
        {
            foreach (var page in _selectedSourcePages)
            {
                // Each OutputPageViewModel copies this rotation when added, so turning it later
                // does not change pages already in the strip.
                page.Rotation = NextRotation(page.Rotation);
            }
        }

        // PreviewRotation reads properties of child view models whose changes do not reach this
        // object, so it is raised by hand.
        OnPropertyChanged(nameof(PreviewRotation));
    }

    /// <summary>
    /// Steps 0, 90, 180 and 270, then wraps back to 0, using the enum value as its degree count.
    /// </summary>
    private static PageRotation NextRotation(PageRotation rotation) => (PageRotation)(((int)rotation + 90) % 360);

    [RelayCommand(CanExecute = nameof(HasSelectedSourcePages))]
    private void AddToStrip() => AddToStripAt(OutputPages.Count);

    private bool HasSelectedSourcePages() => _selectedSourcePages.Count > 0;

    /// <summary>
    /// Inserts the selected source pages, in source order, at the index.
    /// </summary>
    public void AddToStripAt(int index)
    {
        // Pages go in by page number, not selection order: selecting page 5 then page 2 and
        // inserting at 0 puts 2 at index 0 and 5 at index 1. Each insert makes a new strip entry,
        // so one source page can appear more than once.
        foreach (var page in _selectedSourcePages.OrderBy(page => page.PageNumber))
        {
            OutputPages.Insert(index++, new OutputPageViewModel(page));
        }
    }

    /// <summary>
    /// Moves the page into the gap before insertionIndex, counted with the page still in place.
    /// </summary>
    public void MoveOutputPageToInsertionIndex(Guid stripId, int insertionIndex)
    {
        // First throws when no entry has that id.
        var page = OutputPages.First(outputPage => outputPage.StripId == stripId);
        var currentIndex = OutputPages.IndexOf(page);
        // With A B C D, moving A to insertion index 3 (the gap before D) moves it to 2, giving B C
        // A D. Moving D to 0 gives D A B C. An index equal to the current one, or one past it,
        // leaves the order unchanged.
        OutputPages.Move(currentIndex, insertionIndex > currentIndex ? insertionIndex - 1 : insertionIndex);
    }

    [RelayCommand(CanExecute = nameof(HasSelectedOutputPage))]
    private void RemoveFromStrip()
    {
        OutputPages.Remove(SelectedOutputPage!);
        // Clearing the selection lets the preview fall back to the selected source pages.
        SelectedOutputPage = null;
    }

    private bool HasSelectedOutputPage() => SelectedOutputPage is not null;

    [RelayCommand(CanExecute = nameof(HasOutputPages))]
    private async Task SaveAsAsync(CancellationToken cancellationToken)
    {
        var outputPath = await _pickOutputPdfFileAsync(
            AppText.Get("Save output PDF", "Çıktı PDF'ini kaydet"),
            "ZendaRex-output.pdf",
            cancellationToken).ConfigureAwait(true);
        // A cancelled dialog returns without changing Status.
        if (string.IsNullOrWhiteSpace(outputPath))
        {
            return;
        }

        // The strip and the quality are copied before the background write, so edits made while it
        // runs do not reach this save.
        var pages = OutputPages
            .Select(page => new OutputPageRequest(page.Source, page.Rotation, page.TargetOrientation))
            .ToArray();
        var quality = SelectedQuality;
        try
        {
            // The token can only stop the task from starting, since Write takes none. Any failure,
            // including an unreadable source, goes to Status and is not thrown.
            await Task.Run(() => _documentProcessor.Write(outputPath, pages, quality, _thumbnailRenderer), cancellationToken)
                .ConfigureAwait(true);
            Status = AppText.Get(
                $"Saved {pages.Length} page(s) to {outputPath}.",
                $"{pages.Length} sayfa {outputPath} dosyasına kaydedildi.");
        }
        catch (Exception exception)
        {
            Status = AppText.Get(
                $"Could not save {outputPath}: {exception.Message}",
                $"{outputPath} kaydedilemedi: {exception.Message}");
        }
    }

    private bool HasOutputPages() => OutputPages.Count > 0;
}
