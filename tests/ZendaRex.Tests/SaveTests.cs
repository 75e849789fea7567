/*
 * Tests saving the output strip: file size at each quality, page frames with the content fitted
 * inside, and the status after a dismissed picker or a failed write. Each test builds the same
 * three-page strip, with the first page turned once.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Headless.XUnit;
using UglyToad.PdfPig;
using Xunit;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Shared;

namespace ZendaRex.Tests;

public sealed class SaveTests : TestSupport
{
    /// <summary>
    /// Builds the strip from both pages of two.pdf, then the photo's single page, and turns the
    /// first strip page once; SaveAs is checked to be disabled before anything is opened.
    /// </summary>
    private async Task<MainWindowViewModel> StripOfTwoPdfPagesAndAPhoto()
    {
        var viewModel = NewViewModel();
        Assert.False(viewModel.SaveAsCommand.CanExecute(null));
        await viewModel.OpenFilesAsync([Pdf("two.pdf", 2), PhotoPng("photo.png")]);
        // Selecting every source page of the current document and then adding appends them in page
        // order.
        viewModel.SetSelectedSourcePages(viewModel.SourcePages);
        viewModel.AddToStripCommand.Execute(null);
        viewModel.SelectedDocument = viewModel.Documents[1];
        viewModel.SetSelectedSourcePages(viewModel.SourcePages);
        viewModel.AddToStripCommand.Execute(null);
        viewModel.SelectedOutputPage = viewModel.OutputPages[0];
        // One turn on strip page 0; the quality test later expects that page to be saved wider
        // than tall.
        viewModel.RotateCommand.Execute(null);
        return viewModel;
    }

    [AvaloniaFact]
    public async Task SaveAs_WritesTheStripAtEachQuality_SmallerAsTheQualityDrops()
    {
        var viewModel = await StripOfTwoPdfPagesAndAPhoto();
        var sizes = new long[3];
        // sizes is indexed by (int)quality, so Original, Balanced and Small must be 0, 1 and 2 for
        // the final comparison.
        foreach (var quality in new[] { PdfOutputQuality.Original, PdfOutputQuality.Balanced, PdfOutputQuality.Small })
        {
            // The save picker stub answers with SavePath, so each pass writes its own file.
            SavePath = Path.Combine(Folder, $"{quality}.pdf");
            viewModel.SelectedQuality = quality;
            await viewModel.SaveAsCommand.ExecuteAsync(null);

            using var document = PdfDocument.Open(SavePath);
            Assert.Equal(3, document.NumberOfPages);
            var turned = document.GetPage(1);
            Assert.True(turned.Width > turned.Height, $"{quality}: the turned page is wider than tall");
            Assert.StartsWith("Saved 3 page", viewModel.Status);
            sizes[(int)quality] = new FileInfo(SavePath).Length;
        }

        // Size must fall strictly, Original > Balanced > Small; the random-colour photo compresses
        // badly, so image quality shows in the size.
        Assert.True(sizes[0] > sizes[1] && sizes[1] > sizes[2], string.Join(" > ", sizes));
    }

    [AvaloniaFact]
    public async Task SaveAs_GivesTheFrameItsShape_WithTheContentFitted()
    {
        var viewModel = await StripOfTwoPdfPagesAndAPhoto();
        // Page 1 was turned to 792 by 612 but its portrait frame makes it 612 by 792; page 2 goes
        // the other way; the photo's page is framed upright at 225 by 300.
        viewModel.OutputPages[0].TargetOrientation = TargetOrientation.Portrait;
        viewModel.OutputPages[1].TargetOrientation = TargetOrientation.Landscape;
        viewModel.OutputPages[2].TargetOrientation = TargetOrientation.Portrait;
        SavePath = Path.Combine(Folder, "framed.pdf");

        await viewModel.SaveAsCommand.ExecuteAsync(null);

        using var document = PdfDocument.Open(SavePath);
        var (first, second, third) = (document.GetPage(1), document.GetPage(2), document.GetPage(3));
        Assert.Equal((612, 792), (first.Width, first.Height));
        Assert.Equal((792, 612), (second.Width, second.Height));
        Assert.Equal((225, 300), (third.Width, third.Height));
        // The label can still be read as text on page 2, so its content survives being fitted into
        // the frame.
        Assert.Contains("Page 2", second.Text);
    }

    [AvaloniaFact]
    public async Task SaveAs_ChangesNothingWhenThePickerIsDismissed_AndReportsAFailedWrite()
    {
        var viewModel = await StripOfTwoPdfPagesAndAPhoto();
        var status = viewModel.Status;

        // SavePath is still null, so the stub acts as a dismissed picker: Status is unchanged and
        // two.pdf is the only .pdf in the folder.
        await viewModel.SaveAsCommand.ExecuteAsync(null);
        Assert.Equal(status, viewModel.Status);
        Assert.Equal([Path.Combine(Folder, "two.pdf")], Directory.GetFiles(Folder, "*.pdf"));

        // A folder that does not exist makes the write fail; the failure is expected in Status and
        // not as an exception.
        SavePath = Path.Combine(Folder, "missing", "out.pdf");
        await viewModel.SaveAsCommand.ExecuteAsync(null);
        Assert.StartsWith("Could not save", viewModel.Status);
    }
}
