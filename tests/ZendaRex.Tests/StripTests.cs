/*
 * Tests building the output strip: adding pages in source order, inserting at a drop index,
 * removing the selected page, and moving a page to the gap that an insertion marker names.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using Xunit;
using ZendaRex.Desktop.ViewModels;

namespace ZendaRex.Tests;

public sealed class StripTests : TestSupport
{
    /// <summary>
    /// Each test PDF page is labelled with its number, so the names show the strip's order.
    /// </summary>
    private static string[] Names(MainWindowViewModel viewModel) => viewModel.OutputPages.Select(page => page.Name).ToArray();

    [AvaloniaFact]
    public async Task Strip_AddsInSourceOrder_InsertsAtTheDrop_AndRemovesTheSelectedPage()
    {
        var viewModel = NewViewModel();
        await viewModel.OpenFilesAsync([Pdf("three.pdf", 3)]);
        var pages = viewModel.SourcePages;
        Assert.False(viewModel.AddToStripCommand.CanExecute(null));

        // The selection is given in reverse, yet the strip receives the pages in source order.
        viewModel.SetSelectedSourcePages([pages[2], pages[0]]);
        viewModel.AddToStripCommand.Execute(null);
        Assert.Equal(["Page 1", "Page 3"], Names(viewModel));

        viewModel.SelectSingleSourcePage(pages[1]);
        // Index 1 puts the page between Page 1 and Page 3.
        viewModel.AddToStripAt(1);
        Assert.Equal(["Page 1", "Page 2", "Page 3"], Names(viewModel));
        var added = viewModel.OutputPages[1];
        Assert.Equal(pages[1].Id, added.SourcePageId);
        Assert.True(added.ShowPreviewImage);
        Assert.Equal("0° · KeepSource", added.ThumbnailSubtitle);

        viewModel.SelectedOutputPage = added;
        viewModel.RemoveFromStripCommand.Execute(null);
        Assert.Equal(["Page 1", "Page 3"], Names(viewModel));
        // Nothing is selected after the removal, so Remove is disabled.
        Assert.False(viewModel.RemoveFromStripCommand.CanExecute(null));
    }

    [AvaloniaFact]
    public async Task Move_LandsInTheGapTheMarkerShowed_OnBothSidesOfThePagesOwnPlace()
    {
        var viewModel = NewViewModel();
        await viewModel.OpenFilesAsync([Pdf("four.pdf", 4)]);
        viewModel.SetSelectedSourcePages(viewModel.SourcePages);
        viewModel.AddToStripCommand.Execute(null);
        var second = viewModel.OutputPages[1].StripId;

        // Insertion indexes count gaps in the list before the move: gap 4 is after the last page,
        // so Page 2 moves from index 1 to the end.
        viewModel.MoveOutputPageToInsertionIndex(second, 4);
        Assert.Equal(["Page 1", "Page 3", "Page 4", "Page 2"], Names(viewModel));

        viewModel.MoveOutputPageToInsertionIndex(second, 0);
        Assert.Equal(["Page 2", "Page 1", "Page 3", "Page 4"], Names(viewModel));

        // Gap 1 lies just after Page 2's own place at index 0, so the order stays the same.
        viewModel.MoveOutputPageToInsertionIndex(second, 1);
        Assert.Equal(["Page 2", "Page 1", "Page 3", "Page 4"], Names(viewModel));
    }
}
