/*
 * Handles the main window's page work: dragging source pages into an output strip, reordering
 * strip pages, opening dropped files, keeping the source list's selection in step with the view
 * model, and applying colour themes. A left press records a pending drag. Pointer moves turn it
 * into a real drag once it passes a threshold, then move a count badge and an insertion marker. A
 * release inside the strip's drop zone adds or moves pages at the marked index, and
 * ResetManualDrag clears all drag state. Two flags stop the list's selection handler from writing
 * back to the view model while this code changes the selection itself or a multi-page drag is
 * pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ZendaRex.Desktop.Localization;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Pdf;

namespace ZendaRex.Desktop.Views;

public partial class MainWindow : Window
{
    /// <summary>
    /// Distance in pixels, on either axis, that the pointer must travel with the left button held
    /// before a press becomes a drag.
    /// </summary>
    private const double DragStartThreshold = 6;
    /// <summary>
    /// Set on a left press over a source page, marked as dragging once the threshold is passed, and
    /// cleared by ResetManualDrag.
    /// </summary>
    private PendingSourceDrag? _pendingSourceDrag;
    /// <summary>
    /// Same life cycle as the source drag, but for reordering a page already in the output strip.
    /// </summary>
    private PendingOutputDrag? _pendingOutputDrag;
    /// <summary>
    /// Strip index a drop would insert at, from 0 to OutputPages.Count. It is null while the
    /// pointer is outside the drop zone, and a release then appends.
    /// </summary>
    private int? _dropInsertionIndex;
    /// <summary>
    /// True only while this code rewrites the ListBox selection, so SourcePages_SelectionChanged
    /// ignores the events that rewrite raises.
    /// </summary>
    private bool _syncingSourceSelection;
    /// <summary>
    /// True after a plain press on one page of a multi-page selection. It keeps the ListBox from
    /// collapsing the selection to that page before the drag, and ResetManualDrag restores the list
    /// from the view model.
    /// </summary>
    private bool _preserveSourceSelectionForDrag;
    /// <summary>
    /// Held so the property-changed handler can be detached from the previous view model when the
    /// data context is replaced.
    /// </summary>
    private MainWindowViewModel? _subscribedViewModel;

    protected override void OnDataContextChanged(EventArgs e)
    {
        // Detaching first keeps a replaced view model from still driving this window.
        if (_subscribedViewModel is not null)
        {
            _subscribedViewModel.PropertyChanged -= OnViewModelPropertyChanged;
        }

        _subscribedViewModel = DataContext as MainWindowViewModel;
        if (_subscribedViewModel is not null)
        {
            _subscribedViewModel.PropertyChanged += OnViewModelPropertyChanged;
            // Applied at once so the palette matches the new view model without waiting for a
            // theme change.
            ApplyTheme(_subscribedViewModel.SelectedTheme.Id);
        }

        base.OnDataContextChanged(e);
    }

    private async void About_Click(object? sender, RoutedEventArgs e)
    {
        await new TrialWindow(showCountdown: false).ShowDialog(this);
    }

    private async void Help_Click(object? sender, RoutedEventArgs e)
    {
        await new HelpWindow().ShowDialog(this);
    }

    private void ThemePicker_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (DataContext is MainWindowViewModel viewModel)
        {
            ApplyTheme(viewModel.SelectedTheme.Id);
        }
    }

    private void OnViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not MainWindowViewModel viewModel)
        {
            return;
        }

        if (e.PropertyName == nameof(MainWindowViewModel.SelectedTheme))
        {
            ApplyTheme(viewModel.SelectedTheme.Id);
            return;
        }

        if (e.PropertyName == nameof(MainWindowViewModel.SelectedOutputPage))
        {
            // Posted rather than run inline, so the list sync happens after the current property
            // change has finished.
            Dispatcher.UIThread.Post(SyncSelectedPageToSourceList);
        }
    }

    private void SourcePage_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        // Only a plain left press records a pending drag. Ctrl and Shift presses go on to the
        // ListBox for its multi-select handling.
        if (sender is not Control { DataContext: PageThumbnailViewModel page } ||
            DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        var properties = e.GetCurrentPoint(this).Properties;
        if (!properties.IsLeftButtonPressed ||
            e.KeyModifiers.HasFlag(KeyModifiers.Control) ||
            e.KeyModifiers.HasFlag(KeyModifiers.Shift))
        {
            return;
        }

        // Marking the press handled stops the ListBox from reselecting just this page. For
        // example, with three pages selected, pressing one of them drags all three.
        if (viewModel.SelectedSourcePages.Count > 1 &&
            viewModel.SelectedSourcePages.Contains(page))
        {
            _preserveSourceSelectionForDrag = true;
            e.Handled = true;
        }

        _pendingSourceDrag = new PendingSourceDrag(page, e.GetPosition(this));
    }

    private void SourcePage_DoubleTapped(object? sender, TappedEventArgs e)
    {
        if (sender is not Control { DataContext: PageThumbnailViewModel page } ||
            DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        // The second press of a double-click must not leave a drag pending.
        _pendingSourceDrag = null;
        // A page outside the current selection becomes the only selection, so the add command acts
        // on the page that was double-clicked.
        if (!viewModel.SelectedSourcePages.Contains(page))
        {
            viewModel.SelectSingleSourcePage(page);
            SyncSelectedPageToSourceList();
        }

        if (viewModel.AddToStripCommand.CanExecute(null))
        {
            viewModel.AddToStripCommand.Execute(null);
            // The page has been added, so there is no drag left whose selection needs restoring.
            _preserveSourceSelectionForDrag = false;
            e.Handled = true;
        }
    }

    private void SourcePages_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Skips events raised by this code's own selection writes and by a press that is
        // preserving a multi-selection.
        if (_syncingSourceSelection || _preserveSourceSelectionForDrag)
        {
            return;
        }

        if (sender is not ListBox listBox ||
            DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        var sourcePages = listBox.SelectedItems?
            .OfType<PageThumbnailViewModel>()
            .ToArray() ?? [];

        // The selected output page is kept only when its source page is among the newly selected
        // ones; otherwise it is cleared so the two panels agree.
        var selectedOutputPage = viewModel.SelectedOutputPage;
        if (selectedOutputPage is not null &&
            sourcePages.Any(page => page.Id == selectedOutputPage.SourcePageId))
        {
            viewModel.SetSelectedSourcePages(sourcePages);
            return;
        }

        viewModel.SelectedOutputPage = null;
        viewModel.SetSelectedSourcePages(sourcePages);
    }

    private void SourcePages_KeyDown(object? sender, KeyEventArgs e)
    {
        if (DataContext is not MainWindowViewModel viewModel ||
            e.KeyModifiers.HasFlag(KeyModifiers.Control) ||
            e.KeyModifiers.HasFlag(KeyModifiers.Shift))
        {
            return;
        }

        // Up and Down move the selection through view-model commands. The list is then synced, and
        // the key is marked handled so the ListBox's own arrow navigation does not run as well.
        if (e.Key == Key.Up && viewModel.SelectPreviousSourcePageCommand.CanExecute(null))
        {
            viewModel.SelectPreviousSourcePageCommand.Execute(null);
            SyncSelectedPageToSourceList();
            e.Handled = true;
        }
        else if (e.Key == Key.Down && viewModel.SelectNextSourcePageCommand.CanExecute(null))
        {
            viewModel.SelectNextSourcePageCommand.Execute(null);
            SyncSelectedPageToSourceList();
            e.Handled = true;
        }
    }

    private void PreviewNavigation_Click(object? sender, RoutedEventArgs e)
    {
        // Deferred so the list is synced only after the click's current processing, including any
        // selection change it makes, has finished.
        Dispatcher.UIThread.Post(SyncSelectedPageToSourceList);
    }

    private void SyncSelectedPageToSourceList()
    {
        // Does nothing when no page is selected, which leaves the list's selection unchanged.
        if (DataContext is not MainWindowViewModel viewModel ||
            viewModel.SelectedPage is not { } selectedPage)
        {
            return;
        }

        _syncingSourceSelection = true;
        try
        {
            // Replaces the whole list selection with the single selected page. The page is added
            // only if the list holds it, but the list scrolls to it either way.
            SourcePagesListBox.SelectedItems?.Clear();
            if (SourcePagesListBox.Items.Contains(selectedPage))
            {
                SourcePagesListBox.SelectedItems?.Add(selectedPage);
            }

            SourcePagesListBox.ScrollIntoView(selectedPage);
        }
        finally
        {
            _syncingSourceSelection = false;
        }
    }

    /// <summary>
    /// Copies the view model's full multi-selection back into the ListBox. It runs when a preserved
    /// drag ends, so the list matches what was dragged.
    /// </summary>
    private void SyncSelectedSourcePagesToSourceList()
    {
        if (DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        _syncingSourceSelection = true;
        try
        {
            SourcePagesListBox.SelectedItems?.Clear();
            foreach (var page in viewModel.SelectedSourcePages)
            {
                SourcePagesListBox.SelectedItems?.Add(page);
            }
        }
        finally
        {
            _syncingSourceSelection = false;
        }
    }

    private void OutputPage_DoubleTapped(object? sender, TappedEventArgs e)
    {
        if (sender is not Control { DataContext: OutputPageViewModel page } ||
            DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        // The remove command takes no argument, so the double-clicked page is made the selected
        // output page before the command runs.
        viewModel.SelectedOutputPage = page;
        if (viewModel.RemoveFromStripCommand.CanExecute(null))
        {
            viewModel.RemoveFromStripCommand.Execute(null);
        }
    }

    private void OutputPage_RemoveButtonClick(object? sender, RoutedEventArgs e)
    {
        // Marked handled before any check, so the click never reaches the page card beneath the
        // button, even on an early return.
        e.Handled = true;

        if (sender is not Control { DataContext: OutputPageViewModel page } ||
            DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        viewModel.SelectedOutputPage = page;
        if (viewModel.RemoveFromStripCommand.CanExecute(null))
        {
            viewModel.RemoveFromStripCommand.Execute(null);
        }
    }

    private void OutputPage_PointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (sender is not Control { DataContext: OutputPageViewModel page } ||
            DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        var properties = e.GetCurrentPoint(this).Properties;
        if (!properties.IsLeftButtonPressed)
        {
            return;
        }

        // Any left press selects the strip page and records it as a possible reorder drag.
        viewModel.SelectedOutputPage = page;
        _pendingOutputDrag = new PendingOutputDrag(page, e.GetPosition(this));
    }

    private void Files_DragOver(object? sender, DragEventArgs e)
    {
        // Offers Copy only when the drag carries at least one supported file that exists on disk;
        // otherwise the drop is refused.
        e.DragEffects = HasSupportedDroppedFiles(e.DataTransfer.TryGetFiles())
            ? DragDropEffects.Copy
            : DragDropEffects.None;
        e.Handled = true;
    }

    private async void Files_Drop(object? sender, DragEventArgs e)
    {
        if (this.DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        var paths = GetSupportedDroppedFiles(e.DataTransfer.TryGetFiles());

        // A drop with nothing usable is still marked handled, and no open is attempted.
        if (paths.Count == 0)
        {
            e.Handled = true;
            return;
        }

        e.Handled = true;
        await viewModel.OpenFilesAsync(paths);
    }

    private void PageDrag_PointerMoved(object? sender, PointerEventArgs e)
    {
        if (DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        // Once a drag is under way, each move keeps IsDragging true, moves the badge and
        // recomputes the insertion index. A source drag shows the selection's size, and a strip
        // drag always shows one page.
        if (_pendingSourceDrag is { } sourceDrag && ShouldStartDrag(e, sourceDrag.StartPoint, sourceDrag.IsDragging))
        {
            _pendingSourceDrag = sourceDrag with { IsDragging = true };
            ShowDragBadge(e, GetSourceDragPageCount(sourceDrag));
            UpdateDropInsertionMarker(e, viewModel);
            return;
        }

        if (_pendingOutputDrag is { } outputDrag && ShouldStartDrag(e, outputDrag.StartPoint, outputDrag.IsDragging))
        {
            _pendingOutputDrag = outputDrag with { IsDragging = true };
            ShowDragBadge(e, 1);
            UpdateDropInsertionMarker(e, viewModel);
        }
    }

    private void PageDrag_PointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        if (DataContext is not MainWindowViewModel viewModel)
        {
            ResetManualDrag(e);
            return;
        }

        // A release outside the drop zone, or without a started drag, falls through to a plain
        // reset.
        if (_pendingSourceDrag is { IsDragging: true } sourceDrag &&
            IsPointerInside(OutputStripDropZone, e))
        {
            // A dragged page outside the selection becomes the only selection, so the page under
            // the pointer is the one added.
            if (!viewModel.SelectedSourcePages.Contains(sourceDrag.Page))
            {
                viewModel.SelectSingleSourcePage(sourceDrag.Page);
                SyncSelectedPageToSourceList();
            }

            if (viewModel.AddToStripCommand.CanExecute(null))
            {
                // With no marker index the pages are appended. For example, with 4 strip pages
                // they are inserted at index 4.
                viewModel.AddToStripAt(_dropInsertionIndex ?? viewModel.OutputPages.Count);
            }

            ResetManualDrag(e);
            e.Handled = true;
        }
        else if (_pendingOutputDrag is { IsDragging: true } outputDrag &&
                 IsPointerInside(OutputStripDropZone, e))
        {
            // Strip pages are moved by StripId rather than by index, and are placed at the marker
            // index or at the end.
            viewModel.MoveOutputPageToInsertionIndex(
                outputDrag.Page.StripId,
                _dropInsertionIndex ?? viewModel.OutputPages.Count);
            ResetManualDrag(e);
            e.Handled = true;
        }
        else
        {
            ResetManualDrag(e);
        }
    }

    private bool ShouldStartDrag(PointerEventArgs e, Point startPoint, bool isDragging)
    {
        // Losing the left button mid-move, such as a release outside the window, cancels both
        // pending drags and hides the badge and insertion marker.
        var point = e.GetCurrentPoint(this);
        // Losing the left button mid-move, such as a release outside the window, cancels both
        // pending drags and hides the badge and insertion marker.
        if (!point.Properties.IsLeftButtonPressed)
        {
            ResetManualDrag(e);
            return false;
        }

        var currentPoint = e.GetPosition(this);
        // Either axis reaching the threshold starts a drag; for example a move of 6 px right and 0
        // px down starts one, 5 px each way does not. A drag once started goes on at any distance.
        return isDragging ||
            Math.Abs(currentPoint.X - startPoint.X) >= DragStartThreshold ||
            Math.Abs(currentPoint.Y - startPoint.Y) >= DragStartThreshold;
    }

    private static bool IsPointerInside(Control target, PointerEventArgs e)
    {
        // The position is taken relative to the target, so inside means between 0 and its width
        // and height, edges included.
        var point = e.GetPosition(target);
        return point.X >= 0 &&
            point.Y >= 0 &&
            point.X <= target.Bounds.Width &&
            point.Y <= target.Bounds.Height;
    }

    private static bool HasSupportedDroppedFiles(IEnumerable<IStorageItem>? storageItems)
    {
        return GetSupportedDroppedFiles(storageItems).Count > 0;
    }

    private static IReadOnlyList<string> GetSupportedDroppedFiles(IEnumerable<IStorageItem>? storageItems)
    {
        // A null input gives an empty list. Each item must have a local path that is not blank, be
        // a supported source type and exist on disk, and duplicate paths are removed using
        // case-sensitive comparison.
        return storageItems?
            .Select(GetLocalPath)
            .Where(path => !string.IsNullOrWhiteSpace(path))
            .Select(path => path!)
            .Where(PdfPigDocumentProcessor.IsSupportedSourceFile)
            .Where(File.Exists)
            .Distinct(StringComparer.Ordinal)
            .ToArray() ?? [];
    }

    private static string? GetLocalPath(IStorageItem storageItem)
    {
        return storageItem.TryGetLocalPath();
    }

    private Control? FindOutputPageControlAtPointer(PointerEventArgs e)
    {
        // Hit-tests the window's visual tree at the pointer; a point with no visual under it
        // yields null.
        var point = e.GetPosition(this);
        var hit = this.InputHitTest(point) as Visual;
        if (hit is null)
        {
            return null;
        }

        // The hit is usually a child of the page card, and every child shares the card's data
        // context, so the outermost control bound to an output page, the page's list item, is taken.
        return hit.GetSelfAndVisualAncestors()
            .OfType<Control>()
            .LastOrDefault(control => control.DataContext is OutputPageViewModel);
    }

    private void UpdateDropInsertionMarker(PointerEventArgs e, MainWindowViewModel viewModel)
    {
        // Outside the drop zone the insertion index is cleared, so a release there inserts
        // nothing.
        if (!IsPointerInside(OutputStripDropZone, e))
        {
            HideDropInsertionMarker();
            return;
        }

        var markerY = e.GetPosition(OutputStripDropZone).Y;
        // Defaults to the end of the strip when the pointer is in the zone but not over a page
        // card, and the marker then follows the pointer's height.
        var insertionIndex = viewModel.OutputPages.Count;
        var pageControl = FindOutputPageControlAtPointer(e);
        if (pageControl?.DataContext is OutputPageViewModel targetPage)
        {
            var pageIndex = viewModel.OutputPages.IndexOf(targetPage);
            var point = e.GetPosition(pageControl);
            // The upper half of a card inserts before it and the lower half after. For example, a
            // pointer at y=150 on a 200-high card at index 2 gives index 3, with the marker at
            // that card's bottom edge.
            var insertAfter = point.Y > pageControl.Bounds.Height / 2;
            insertionIndex = pageIndex + (insertAfter ? 1 : 0);
            if (pageControl.TranslatePoint(
                new Point(0, insertAfter ? pageControl.Bounds.Height : 0),
                OutputStripDropZone) is { } markerPoint)
            {
                markerY = markerPoint.Y;
            }
        }

        // Clamping keeps the index in range: a page missing from OutputPages gives IndexOf -1 and
        // an index of -1, which becomes 0.
        _dropInsertionIndex = Math.Clamp(insertionIndex, 0, viewModel.OutputPages.Count);

        if (DropInsertionMarker.RenderTransform is TranslateTransform transform)
        {
            // The marker is drawn 2 px above the computed edge but never above the top of the drop
            // zone.
            transform.Y = Math.Max(0, markerY - 2);
        }

        DropInsertionMarker.IsVisible = true;
    }

    private void HideDropInsertionMarker()
    {
        _dropInsertionIndex = null;
        DropInsertionMarker.IsVisible = false;
    }

    private void ResetManualDrag(PointerEventArgs e)
    {
        // Restores the preserved multi-selection before the flag is cleared, since the ListBox may
        // still show a different selection.
        if (_preserveSourceSelectionForDrag)
        {
            SyncSelectedSourcePagesToSourceList();
        }

        _pendingSourceDrag = null;
        _pendingOutputDrag = null;
        _dropInsertionIndex = null;
        _preserveSourceSelectionForDrag = false;
        DragBadge.IsVisible = false;
        DropInsertionMarker.IsVisible = false;
    }

    private int GetSourceDragPageCount(PendingSourceDrag sourceDrag)
    {
        // Dragging a page that is part of the selection drags the whole selection; any other page
        // is dragged alone. The result is never less than 1.
        if (DataContext is not MainWindowViewModel viewModel ||
            !viewModel.SelectedSourcePages.Contains(sourceDrag.Page))
        {
            return 1;
        }

        return Math.Max(1, viewModel.SelectedSourcePages.Count);
    }

    private void ShowDragBadge(PointerEventArgs e, int pageCount)
    {
        var point = e.GetPosition(RootShell);
        // AppText.Get picks between the two wordings given. The singular form is used only for a
        // count of 1.
        DragBadgeText.Text = AppText.Get(
            pageCount == 1 ? "1 page" : $"{pageCount} pages",
            pageCount == 1 ? "1 sayfa" : $"{pageCount} sayfa");

        if (DragBadge.RenderTransform is TranslateTransform transform)
        {
            // The badge sits 16 px right of and below the pointer, in RootShell coordinates.
            transform.X = point.X + 16;
            transform.Y = point.Y + 16;
        }

        DragBadge.IsVisible = true;
    }

    private void ApplyTheme(string themeId)
    {
        // Any unrecognised theme id falls back to the DarkAmber palette.
        var palette = themeId switch
        {
            "sage" => ThemePalette.Sage(),
            "graphite" => ThemePalette.Graphite(),
            _ => ThemePalette.DarkAmber()
        };

        // The theme variant is set for the whole application, while the brushes below replace
        // keyed entries in this window's resources only.
        Application.Current!.RequestedThemeVariant = palette.ThemeVariant;
        SetBrush("ShellBrush", palette.Shell);
        SetBrush("WorkspaceBrush", palette.Workspace);
        SetBrush("PanelBrush", palette.Panel);
        SetBrush("PanelElevatedBrush", palette.PanelElevated);
        SetBrush("HeaderBrush", palette.Header);
        SetBrush("ToolbarBrush", palette.Toolbar);
        SetBrush("StatusBrush", palette.Status);
        SetBrush("BorderBrushToken", palette.Border);
        SetBrush("DividerBrush", palette.Divider);
        SetBrush("TextBrush", palette.Text);
        SetBrush("HeadingBrush", palette.Heading);
        SetBrush("MutedBrush", palette.Muted);
        SetBrush("TopTextBrush", palette.TopText);
        SetBrush("CardBrush", palette.Card);
        SetBrush("CardSelectedBrush", palette.CardSelected);
        SetBrush("CardHoverBrush", palette.CardHover);
        SetBrush("PreviewFrameBrush", palette.PreviewFrame);
        SetBrush("PreviewBorderBrush", palette.PreviewBorder);
        SetBrush("PreviewPageBrush", palette.PreviewPage);
        SetBrush("ButtonBrush", palette.Button);
        SetBrush("ButtonHoverBrush", palette.ButtonHover);
        SetBrush("ButtonPressedBrush", palette.ButtonPressed);
        SetBrush("ButtonBorderBrush", palette.ButtonBorder);
        SetBrush("ButtonTextBrush", palette.ButtonText);
        SetBrush("PrimaryButtonBrush", palette.PrimaryButton);
        SetBrush("PrimaryButtonHoverBrush", palette.PrimaryButtonHover);
        SetBrush("PrimaryButtonPressedBrush", palette.PrimaryButtonPressed);
        SetBrush("PrimaryButtonTextBrush", palette.PrimaryButtonText);
        SetBrush("AccentBrush", palette.Accent);
        SetBrush("AccentSoftBrush", palette.AccentSoft);
        SetBrush("DangerBrush", palette.Danger);
        SetBrush("DangerSoftBrush", palette.DangerSoft);
        SetBrush("DangerBorderBrush", palette.DangerBorder);
        SetBrush("LocalStatusBrush", palette.LocalStatus);
        SetBrush("LocalStatusBorderBrush", palette.LocalStatusBorder);
        SetBrush("LocalStatusTextBrush", palette.LocalStatusText);
        SetBrush("BadgeBrush", palette.Badge);
        SetBrush("BadgeTextBrush", palette.BadgeText);
        SetBrush("ThumbnailShellBrush", palette.ThumbnailShell);
        SetBrush("ThumbnailBorderBrush", palette.ThumbnailBorder);
        SetBrush("ThumbnailTextBrush", palette.ThumbnailText);
    }

    private void SetBrush(string key, Color color)
    {
        // A new brush is created on each call, replacing whatever was stored under the key.
        Resources[key] = new SolidColorBrush(color);
    }

    /// <summary>
    /// Records let the move handler copy the state with IsDragging set while keeping the page and
    /// start point.
    /// </summary>
    private sealed record PendingSourceDrag(PageThumbnailViewModel Page, Point StartPoint)
    {
        public bool IsDragging { get; init; }
    }

    private sealed record PendingOutputDrag(OutputPageViewModel Page, Point StartPoint)
    {
        public bool IsDragging { get; init; }
    }
}
