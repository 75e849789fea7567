/*
 * Builds the desktop app at startup. It clears leftover files under a per-app temp folder, then
 * creates the main window and its view model. The view model gets two file-picker delegates tied
 * to the window's storage provider, a PDF processor, a thumbnail renderer and a thumbnail folder
 * under that temp root. When the window opens, a trial dialog is shown modally; after it closes,
 * any supported files passed on the command line are opened. On macOS a native app menu with Quit
 * is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Avalonia.Input;
using Avalonia.Platform.Storage;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Desktop.Views;
using ZendaRex.Pdf;
using ZendaRex.Security;

namespace ZendaRex.Desktop;

public partial class App : Application
{
    private const string AppDisplayName = "ZendaRex Desktop";

    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // The temp root is a "ZendaRex" folder inside the system temp directory, and the thumbnail
        // folder below is placed under it.
        var temporaryFileCleaner = new TemporaryFileCleaner(
            Path.Combine(Path.GetTempPath(), "ZendaRex"));
        // Cleanup runs before EnsureRoot, so the root is ensured after any cleanup and before its
        // path is handed to the view model.
        temporaryFileCleaner.CleanOrphanedFiles();
        temporaryFileCleaner.EnsureRoot();

        // Only the classic desktop lifetime gets a window; under any other lifetime no window or
        // view model is created.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var mainWindow = new MainWindow();
            // The picker delegates capture mainWindow, so dialogs are parented to it while the
            // view model never holds a window reference.
            var viewModel = new MainWindowViewModel(
                cancellationToken => PickSourceFilesAsync(mainWindow, cancellationToken),
                (title, suggestedFileName, cancellationToken) => PickOutputPdfFileAsync(
                    mainWindow,
                    title,
                    suggestedFileName,
                    cancellationToken),
                new PdfPigDocumentProcessor(),
                new DocnetPdfThumbnailRenderer(1024, 1448),
                Path.Combine(temporaryFileCleaner.RootDirectory, "Thumbnails"));
            mainWindow.DataContext = viewModel;
            // The trial dialog is awaited first, so startup files are opened only after it closes;
            // ConfigureAwait(true) keeps both continuations on the UI thread.
            mainWindow.Opened += async (_, _) =>
            {
                var trialWindow = new TrialWindow(showCountdown: true);
                await trialWindow.ShowDialog(mainWindow).ConfigureAwait(true);
                // Args can be null here, so an empty array stands in and no startup files are
                // opened.
                var startupFiles = GetStartupSourceFiles(desktop.Args ?? Array.Empty<string>());
                if (startupFiles.Count > 0)
                {
                    await viewModel.OpenFilesAsync(startupFiles).ConfigureAwait(true);
                }
            };
            desktop.MainWindow = mainWindow;
        }

        base.OnFrameworkInitializationCompleted();

        // The native menu is set after base initialization and only on macOS.
        if (OperatingSystem.IsMacOS())
        {
            ConfigureMacOSAppMenu();
        }
    }

    private void ConfigureMacOSAppMenu()
    {
        // macOS expects the menu title/application name to be owned by the native main menu.
        var quitMenu = new NativeMenu
        {
            Items =
            {
                new NativeMenuItem($"Quit {AppDisplayName}")
                {
                    // Meta maps to the Command key, giving the usual Cmd+Q.
                    Gesture = new KeyGesture(Key.Q, KeyModifiers.Meta),
                    Command = new CommunityToolkit.Mvvm.Input.RelayCommand(() =>
                        (ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Shutdown()),
                },
            },
        };
        NativeMenu.SetMenu(this, new NativeMenu
        {
            Items =
            {
                new NativeMenuItem(AppDisplayName) { Menu = quitMenu },
            },
        });
    }

    private static async Task<IReadOnlyList<string>> PickSourceFilesAsync(
        MainWindow mainWindow,
        CancellationToken cancellationToken)
    {
        var storageProvider = mainWindow.StorageProvider;
        var options = new FilePickerOpenOptions
        {
            Title = "Open PDF or image files",
            AllowMultiple = true,
            FileTypeFilter =
            [
                new FilePickerFileType("PDF and images")
                {
                    // The first filter combines both kinds, so PDFs and images are listed together
                    // by default.
                    Patterns = new[] { "*.pdf", "*.jpg", "*.jpeg", "*.png" },
                    MimeTypes = ["application/pdf", "image/jpeg", "image/png"],
                },
                new FilePickerFileType("PDF documents")
                {
                    Patterns = new[] { "*.pdf" },
                    MimeTypes = ["application/pdf"],
                },
                new FilePickerFileType("Images")
                {
                    Patterns = new[] { "*.jpg", "*.jpeg", "*.png" },
                    MimeTypes = ["image/jpeg", "image/png"],
                },
            ],
        };

        var files = await storageProvider.OpenFilePickerAsync(options).ConfigureAwait(true);
        // Cancellation is checked only after the picker returns, so a cancelled token throws
        // OperationCanceledException even when files were chosen.
        cancellationToken.ThrowIfCancellationRequested();

        // Items with no local path (TryGetLocalPath returns null or blank) are dropped rather than
        // failing the whole pick.
        return files
            .Select(file => file.TryGetLocalPath())
            .Where(path => !string.IsNullOrWhiteSpace(path))
            .Select(path => path!)
            .ToArray();
    }

    private static IReadOnlyList<string> GetStartupSourceFiles(IEnumerable<string> args)
    {
        // For args ["\"C:\\a.pdf\"", " ", "C:\\a.pdf"], the blank entry is dropped, the quotes are
        // stripped and the duplicate is removed, giving one path. The comparison is ordinal, so
        // paths differing only in case both stay. The supported-type check comes before
        // File.Exists, so unsupported names never reach the disk.
        return args
            .Where(path => !string.IsNullOrWhiteSpace(path))
            .Select(path => path.Trim('"'))
            .Where(PdfPigDocumentProcessor.IsSupportedSourceFile)
            .Where(File.Exists)
            .Distinct(StringComparer.Ordinal)
            .ToArray();
    }

    private static async Task<string?> PickOutputPdfFileAsync(
        MainWindow mainWindow,
        string title,
        string suggestedFileName,
        CancellationToken cancellationToken)
    {
        var storageProvider = mainWindow.StorageProvider;
        var options = new FilePickerSaveOptions
        {
            Title = title,
            SuggestedFileName = suggestedFileName,
            DefaultExtension = "pdf",
            FileTypeChoices =
            [
                new FilePickerFileType("PDF documents")
                {
                    Patterns = new[] { "*.pdf" },
                    MimeTypes = ["application/pdf"],
                },
            ],
        };

        var file = await storageProvider.SaveFilePickerAsync(options).ConfigureAwait(true);
        cancellationToken.ThrowIfCancellationRequested();

        // Returns null when the dialog is dismissed or the chosen file has no local path.
        return file?.TryGetLocalPath();
    }

}
