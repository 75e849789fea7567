using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using Xunit;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Desktop.Views;

namespace ZendaRex.Tests;

public sealed class StripTests : TestSupport
{
    private static string[] Names(MainWindowViewModel viewModel) => viewModel.OutputPages.Select(page => page.Name).ToArray();

    [AvaloniaFact]
    public async Task Strip_AddsInSourceOrder_InsertsAtTheDrop_AndRemovesTheSelectedPage()
    {
        var viewModel = NewViewModel();
        await viewModel.OpenFilesAsync([Pdf("three.pdf", 3)]);
        var pages = viewModel.SourcePages;
        Assert.False(viewModel.AddToStripCommand.CanExecute(null));

        viewModel.SetSelectedSourcePages([pages[2], pages[0]]);
        viewModel.AddToStripCommand.Execute(null);
        Assert.Equal(["Page 1", "Page 3"], Names(viewModel));

        viewModel.SelectSingleSourcePage(pages[1]);
        viewModel.AddToStripAt(1);
        Assert.Equal(["Page 1", "Page 2", "Page 3"], Names(viewModel));
        var added = viewModel.OutputPages[1];
        Assert.Equal(pages[1].Id, added.SourcePageId);
        Assert.True(added.ShowPreviewImage);
        Assert.Equal("0° · KeepSource", added.ThumbnailSubtitle);

        viewModel.SelectedOutputPage = added;
        viewModel.RemoveFromStripCommand.Execute(null);
        Assert.Equal(["Page 1", "Page 3"], Names(viewModel));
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

        viewModel.MoveOutputPageToInsertionIndex(second, 4);
        Assert.Equal(["Page 1", "Page 3", "Page 4", "Page 2"], Names(viewModel));

        viewModel.MoveOutputPageToInsertionIndex(second, 0);
        Assert.Equal(["Page 2", "Page 1", "Page 3", "Page 4"], Names(viewModel));

        viewModel.MoveOutputPageToInsertionIndex(second, 1);
        Assert.Equal(["Page 2", "Page 1", "Page 3", "Page 4"], Names(viewModel));
    }

    [AvaloniaFact]
    public async Task DragInTheWindow_FollowsThePointerBackToItsStart_AndEndsWhenTheButtonIsLost()
    {
        var viewModel = NewViewModel();
        var window = new MainWindow { DataContext = viewModel };
        window.Show();
        await viewModel.OpenFilesAsync([Pdf("three.pdf", 3)]);
        viewModel.SetSelectedSourcePages(viewModel.SourcePages);
        viewModel.AddToStripCommand.Execute(null);
        window.UpdateLayout();
        var cards = window.GetVisualDescendants().OfType<ListBoxItem>().Where(item => item.DataContext is OutputPageViewModel).ToArray();
        Point Below(int index, double offset) => cards[index].TranslatePoint(new Point(20, cards[index].Bounds.Height / 2 + offset), window)!.Value;
        var held = RawInputModifiers.LeftMouseButton;

        // Dragged to the end of the strip and back to its own place, the page stays there.
        window.MouseDown(Below(0, 0), MouseButton.Left);
        window.MouseMove(Below(2, 10), held);
        window.MouseMove(Below(0, 2), held);
        window.MouseUp(Below(0, 2), MouseButton.Left);
        Assert.Equal(["Page 1", "Page 2", "Page 3"], Names(viewModel));

        // A move without the left button, as after a release outside the window, ends the drag.
        window.MouseDown(Below(1, 0), MouseButton.Left);
        window.MouseMove(Below(2, 10), held);
        Assert.True(window.FindControl<Border>("DragBadge")!.IsVisible);
        window.MouseMove(Below(2, 10), RawInputModifiers.None);
        Assert.False(window.FindControl<Border>("DragBadge")!.IsVisible);
        Assert.False(window.FindControl<Border>("DropInsertionMarker")!.IsVisible);
        window.Close();
    }
}
