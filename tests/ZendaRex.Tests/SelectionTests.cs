/*
 * Tests how the preview follows the source selection, the selected strip page and the ends of
 * navigation; how turning affects source pages versus strip copies; and the zoom limits and Fit.
 */
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using Xunit;
using ZendaRex.Shared;

namespace ZendaRex.Tests;

public sealed class SelectionTests : TestSupport
{
    [AvaloniaFact]
    public async Task Preview_FollowsTheSelection_TheOutputPageAndTheNavigationEnds()
    {
        var viewModel = NewViewModel();
        await viewModel.OpenFilesAsync([Pdf("three.pdf", 3), Pdf("one.pdf", 1)]);
        var pages = viewModel.SourcePages;

        // Nothing is selected at first, so Previous is disabled, while Next selects the first
        // page.
        Assert.False(viewModel.SelectPreviousSourcePageCommand.CanExecute(null));
        viewModel.SelectNextSourcePageCommand.Execute(null);
        Assert.Same(pages[0], viewModel.SelectedPage);

        // With several pages selected the preview shows the last page given; page 3 is the last
        // page, so Next is disabled.
        viewModel.SetSelectedSourcePages([pages[0], pages[2]]);
        Assert.Same(pages[2], viewModel.SelectedPage);
        Assert.False(viewModel.SelectNextSourcePageCommand.CanExecute(null));
        // Previous steps from page 3 to page 2 and reduces the selection to that single page.
        viewModel.SelectPreviousSourcePageCommand.Execute(null);
        Assert.Equal([pages[1]], viewModel.SelectedSourcePages);

        viewModel.SelectedDocument = viewModel.Documents[1];
        viewModel.SelectSingleSourcePage(viewModel.SourcePages[0]);
        viewModel.AddToStripCommand.Execute(null);
        viewModel.SelectedDocument = viewModel.Documents[0];
        viewModel.SelectSingleSourcePage(pages[0]);

        // A selected strip page moves the preview to its source page in the other document;
        // clearing it brings back the selected source page.
        viewModel.SelectedOutputPage = viewModel.OutputPages[0];
        Assert.Same(viewModel.Documents[1].Pages[0], viewModel.SelectedPage);
        viewModel.SelectedOutputPage = null;
        Assert.Same(pages[0], viewModel.SelectedPage);
    }

    [AvaloniaFact]
    public async Task Rotate_CyclesTheOutputPage_ElseTheSourcePagesThatTheStripThenTakes()
    {
        var viewModel = NewViewModel();
        await viewModel.OpenFilesAsync([Pdf("two.pdf", 2)]);
        viewModel.SelectSingleSourcePage(viewModel.SourcePages[1]);

        // With no strip page selected, Rotate turns the selected source page; the strip copy made
        // afterwards starts at 90.
        viewModel.RotateCommand.Execute(null);
        Assert.Equal(PageRotation.Clockwise90, viewModel.SourcePages[1].Rotation);
        Assert.Equal(90, viewModel.PreviewRotation);
        viewModel.AddToStripCommand.Execute(null);
        var outputPage = viewModel.OutputPages[0];
        Assert.Equal(PageRotation.Clockwise90, outputPage.Rotation);

        viewModel.SelectedOutputPage = outputPage;
        // Once a strip page is selected only the copy turns, cycling 90 → 180 → 270 → 0, while the
        // source page stays at 90.
        viewModel.RotateCommand.Execute(null);
        Assert.Equal(PageRotation.HalfTurn, outputPage.Rotation);
        viewModel.RotateCommand.Execute(null);
        Assert.Equal(PageRotation.Clockwise270, outputPage.Rotation);
        viewModel.RotateCommand.Execute(null);
        Assert.Equal(PageRotation.None, outputPage.Rotation);
        Assert.Equal(0, viewModel.PreviewRotation);
        Assert.Equal(PageRotation.Clockwise90, viewModel.SourcePages[1].Rotation);
    }

    [AvaloniaFact]
    public void Zoom_StepsWithinItsBounds_AndFitReturnsToTheWholePage()
    {
        var viewModel = NewViewModel();

        // Steps until the command disables itself; the upper limit is a scale of 4 and the lower
        // one 0.25.
        while (viewModel.ZoomInCommand.CanExecute(null))
        {
            viewModel.ZoomInCommand.Execute(null);
        }

        Assert.Equal(4, viewModel.PreviewScale);
        // Fit clears the explicit zoom to null and turns the scroll bars off.
        viewModel.FitPreviewCommand.Execute(null);
        Assert.Null(viewModel.PreviewZoom);
        Assert.Equal(Avalonia.Controls.Primitives.ScrollBarVisibility.Disabled, viewModel.PreviewScrollBarVisibility);

        while (viewModel.ZoomOutCommand.CanExecute(null))
        {
            viewModel.ZoomOutCommand.Execute(null);
        }

        Assert.Equal(0.25, viewModel.PreviewScale);
    }
}
