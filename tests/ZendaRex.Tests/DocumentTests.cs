/*
 * Tests opening source files in four ways: through the picker with a mix of readable and
 * unreadable files, by dropping files on the documents list, through the extension filter, and
 * with an image whose content cannot be decoded. Every file is written into the per-test folder.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using Xunit;
using ZendaRex.Desktop.Views;
using ZendaRex.Pdf;

namespace ZendaRex.Tests;

public sealed class DocumentTests : TestSupport
{
    [AvaloniaFact]
    public async Task Open_AddsEachReadableFileWithRenderedPages_AndNamesTheDamagedOne()
    {
        var threePages = Pdf("three.pdf", 3);
        var photo = PhotoPng("photo.png");
        // 512 bytes with no PDF structure behind a .pdf name; opening is expected to skip it and
        // name it in Status.
        var damaged = Write("damaged.pdf", new byte[512]);
        // Picker order is three.pdf, damaged.pdf, photo.png; the asserts expect the damaged one
        // left out and the other two kept in that order.
        var viewModel = NewViewModel(threePages, damaged, photo);

        await viewModel.OpenCommand.ExecuteAsync(null);

        Assert.Equal(["PDF", "PNG"], viewModel.Documents.Select(document => document.Extension));
        Assert.Equal(["three.pdf", "photo.png"], viewModel.Documents.Select(document => document.DisplayName));
        Assert.EndsWith("KB", viewModel.Documents[1].FileSizeText);
        Assert.Same(viewModel.Documents[0], viewModel.SelectedDocument);
        // Source pages follow the selected document, which is the first one opened, so there are
        // three.
        Assert.Equal(3, viewModel.SourcePages.Length);
        Assert.All(viewModel.Documents.SelectMany(document => document.Pages), page => Assert.True(page.ShowPreviewImage));
        // Three PDF pages plus the photo's one make four distinct ids: both documents have a page
        // 1, but Id includes the document id.
        Assert.Equal(4, viewModel.Documents.SelectMany(document => document.Pages).Select(page => page.Id).Distinct().Count());
        Assert.Contains("damaged.pdf", viewModel.Status);
        Assert.Equal("three.pdf", viewModel.WindowTitle);

        viewModel.SelectedDocument = viewModel.Documents[1];
        Assert.Single(viewModel.SourcePages);
    }

    [AvaloniaFact]
    public async Task DropOnTheDocumentsList_OpensSupportedFilesOnly()
    {
        var viewModel = NewViewModel();
        var window = new MainWindow { DataContext = viewModel };
        window.Show();
        // DragDrop takes window coordinates, so a point 40 by 40 inside the list is translated to
        // the window.
        var point = window.FindControl<ListBox>("DocumentsListBox")!.TranslatePoint(new Point(40, 40), window)!.Value;

        foreach (var file in new[] { Write("notes.txt", "notes"u8.ToArray()), Pdf("dropped.pdf", 1) })
        {
            var transfer = new DataTransfer();
            transfer.Add(DataTransferItem.CreateFile((await window.StorageProvider.TryGetFileFromPathAsync(file))!));
            // DragEnter comes before Drop so the list sees a full drag; RunJobs lets queued
            // dispatcher work run before the next file.
            window.DragDrop(point, RawDragEventType.DragEnter, transfer, DragDropEffects.Copy);
            window.DragDrop(point, RawDragEventType.Drop, transfer, DragDropEffects.Copy);
            Dispatcher.UIThread.RunJobs();
        }

        // Polls every 20 ms until every page has a thumbnail; there is no timeout, so a page that
        // never renders hangs the test.
        while (!viewModel.Documents.All(document => document.Pages.All(page => page.ShowPreviewImage)))
        {
            await Task.Delay(20);
        }

        // notes.txt is refused by its extension, so only the PDF is opened.
        Assert.Equal(["dropped.pdf"], viewModel.Documents.Select(document => document.DisplayName));
        window.Close();
    }

    [Theory]
    [InlineData("a.pdf", true)]
    [InlineData("B.PDF", true)]
    [InlineData("c.jpg", true)]
    [InlineData("d.JPEG", true)]
    [InlineData("e.png", true)]
    [InlineData("f.txt", false)]
    [InlineData("g.gif", false)]
    [InlineData("pdf", false)]
    public void SupportedSourceFiles_ArePdfJpgJpegAndPngInAnyCase(string path, bool supported)
    {
        Assert.Equal(supported, PdfPigDocumentProcessor.IsSupportedSourceFile(path));
    }

    [Fact]
    public void Open_ThrowsForAnImageThatCannotBeRead()
    {
        var notAnImage = Write("text.png", "hello"u8.ToArray());

        // The .png name passes the filter, so the exception has to come from decoding the content.
        Assert.Throws<InvalidDataException>(() => new PdfPigDocumentProcessor().Open(notAnImage));
    }
}
