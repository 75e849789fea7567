/*
 * Tests the window shell: switching screens, cards rendered by the item templates, the theme
 * changing brush resources, the trial window refusing to close during its countdown, the language
 * choice from the UI culture, and the temporary-file cleaner.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.VisualTree;
using Xunit;
using ZendaRex.Desktop.Localization;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Desktop.Views;
using ZendaRex.Security;

namespace ZendaRex.Tests;

public sealed class ShellTests : TestSupport
{
    [AvaloniaFact]
    public void Screens_SwitchAndTheDocumentWorkspaceComesBack()
    {
        var viewModel = NewViewModel();
        Assert.True(viewModel.IsDocumentsVisible);

        // A screen that has its own view model becomes CurrentView and hides the documents
        // workspace.
        viewModel.ShowSecurityApiCommand.Execute(null);
        Assert.IsType<SecurityApiViewModel>(viewModel.CurrentView);
        Assert.False(viewModel.IsDocumentsVisible);

        // Settings is shown through a flag while CurrentView is null.
        viewModel.ShowSettingsCommand.Execute(null);
        Assert.Null(viewModel.CurrentView);
        Assert.True(viewModel.IsSettingsVisible);
        Assert.False(viewModel.IsDocumentsVisible);

        viewModel.ShowDocumentsCommand.Execute(null);
        Assert.True(viewModel.IsDocumentsVisible);
    }

    [AvaloniaFact]
    public async Task MainWindow_ShowsTheCards_AndRecoloursWithTheTheme()
    {
        var viewModel = NewViewModel();
        var window = new MainWindow { DataContext = viewModel };
        window.Show();
        await viewModel.OpenFilesAsync([Pdf("two.pdf", 2)]);
        // Selecting through the ListBox rather than the view model also checks that the selection
        // reaches SelectedSourcePages.
        window.FindControl<ListBox>("SourcePagesListBox")!.SelectedItem = viewModel.SourcePages[1];
        viewModel.AddToStripCommand.Execute(null);
        // After a second open, both the source selection and the preview are expected to be empty.
        await viewModel.OpenFilesAsync([Pdf("one.pdf", 1)]);
        Assert.Empty(viewModel.SelectedSourcePages);
        Assert.Null(viewModel.SelectedPage);
        // UpdateLayout forces the item templates to build, so their TextBlocks exist for the
        // search below.
        window.UpdateLayout();

        var texts = window.GetVisualDescendants().OfType<TextBlock>().Select(text => text.Text).ToArray();
        Assert.Contains(viewModel.Documents[0].FileSizeText, texts);
        Assert.Contains("Page 1", texts);
        // The strip card's subtitle: rotation in degrees, then the target orientation.
        Assert.Contains("0° · KeepSource", texts);
        var workspace = ((SolidColorBrush)window.Resources["WorkspaceBrush"]!).Color;

        // Choosing the sage theme must change the colour of WorkspaceBrush in the window's
        // resources.
        viewModel.SelectedTheme = viewModel.Themes.Single(theme => theme.Id == "sage");
        Assert.NotEqual(workspace, ((SolidColorBrush)window.Resources["WorkspaceBrush"]!).Color);
        window.Close();
    }

    [AvaloniaFact]
    public void TrialWindow_StaysOpenUntilTheCountdownEnds_WhileAboutClosesAtOnce()
    {
        var trial = new TrialWindow(showCountdown: true);
        trial.Show();
        // During the countdown Close is refused: the window stays visible and Continue stays
        // disabled.
        trial.Close();
        Assert.True(trial.IsVisible);
        Assert.False(trial.FindControl<Button>("ContinueButton")!.IsEnabled);

        var about = new TrialWindow(showCountdown: false);
        about.Show();
        about.Close();
        Assert.False(about.IsVisible);
    }

    [Fact]
    public void AppText_IsTurkishUnderATurkishUiCulture()
    {
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            // AppText picks the language from CurrentUICulture; the finally block restores it so
            // later tests see the original culture.
            CultureInfo.CurrentUICulture = new CultureInfo("tr-TR");
            Assert.Equal("Kapat", AppText.Get("Close", "Kapat"));
            CultureInfo.CurrentUICulture = new CultureInfo("en-GB");
            Assert.Equal("Close", AppText.Get("Close", "Kapat"));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void TemporaryFileCleaner_EmptiesTheRootButKeepsIt()
    {
        // The root sits under the test folder, so cleaning touches only files the test made.
        var cleaner = new TemporaryFileCleaner(Path.Combine(Folder, "Temp"));
        // Before EnsureRoot the folder does not exist; cleaning then returns 0 and does not throw.
        Assert.Equal(0, cleaner.CleanOrphanedFiles());
        cleaner.EnsureRoot();
        Directory.CreateDirectory(Path.Combine(cleaner.RootDirectory, "Thumbnails", "Old"));
        File.WriteAllText(Path.Combine(cleaner.RootDirectory, "Thumbnails", "a.png"), "a");
        File.WriteAllText(Path.Combine(cleaner.RootDirectory, "b.tmp"), "b");

        // The count is 2, one for each file; the empty Old folder is removed without being
        // counted, and the root itself is kept.
        Assert.Equal(2, cleaner.CleanOrphanedFiles());
        Assert.Empty(Directory.EnumerateFileSystemEntries(cleaner.RootDirectory));
    }
}
