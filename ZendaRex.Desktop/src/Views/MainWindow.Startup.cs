/*
 * Builds the main window: it loads the XAML, applies macOS title-bar chrome and the window icon,
 * and sets item templates on the document, page and theme lists. On macOS, chrome is posted at
 * idle priority during construction. It is applied again on Opened, both at once and at idle.
 * Failures while setting the icon or the chrome are swallowed so the window still opens.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Platform;
using Avalonia.Threading;
using ZendaRex.Desktop.Features.Documents;
using ZendaRex.Desktop.ViewModels;
using ZendaRex.Desktop.Services;

namespace ZendaRex.Desktop.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        ApplyPlatformChrome();
        ApplyWindowIcon();
        // One context instance is shared by the source page and theme option template factories,
        // so each card they build is tied to this window.
        var templateContext = new XamlIlContext.Context<MainWindow>(this);
        DocumentsListBox.ItemTemplate = new FuncDataTemplate<DocumentViewModel>((_, _) => new DocumentThumbnailView());
        SourcePagesListBox.ItemTemplate = new FuncDataTemplate<PageThumbnailViewModel>(
            (_, _) => ItemTemplates.BuildSourcePageCard(templateContext));
        OutputPagesListBox.ItemTemplate = new FuncDataTemplate<OutputPageViewModel>((_, _) => BuildOutputPageCard());
        ThemePicker.ItemTemplate = new FuncDataTemplate<ThemeOption>(
            (_, _) => ItemTemplates.BuildThemeOptionText(templateContext));
        // Tunnelled, so Up and Down reach the handler before the list moves its own selection.
        SourcePagesListBox.AddHandler(KeyDownEvent, SourcePages_KeyDown, RoutingStrategies.Tunnel);

        // Chrome is applied again once the window has opened, because the native handle may only
        // exist then.
        Opened += OnOpened;
    }

    private void ApplyWindowIcon()
    {
        try
        {
            Icon = AppIcons.WindowIcon();
        }
        catch
        {
            // Do not prevent app startup if icon assets are missing.
        }
    }

    private void ApplyPlatformChrome()
    {
        if (OperatingSystem.IsMacOS())
        {
            TryApplyMacOsChromeLater();
        }
    }

    private void OnOpened(object? sender, EventArgs e)
    {
        if (OperatingSystem.IsMacOS())
        {
            TryApplyMacOsChrome();
            // The immediate call and the idle-priority repost both run, so after opening the
            // chrome hints are set at least twice.
            TryApplyMacOsChromeLater();
        }
    }


    private void TryApplyMacOsChromeLater()
    {
        Dispatcher.UIThread.Post(
            TryApplyMacOsChrome,
            DispatcherPriority.ApplicationIdle);
    }

    private void TryApplyMacOsChrome()
    {
        try
        {
            ExtendClientAreaTitleBarHeightHint = 30;
            ExtendClientAreaChromeHints =
                Avalonia.Platform.ExtendClientAreaChromeHints.SystemChrome |
                Avalonia.Platform.ExtendClientAreaChromeHints.PreferSystemChrome;

            var platformHandle = TryGetPlatformHandle();

            // The flat Sonoma style is tried first, and Apply runs only when it returns false; an
            // exception skips both.
            if (!MacWindowChrome.ApplyFlatSonoma(platformHandle))
            {
                MacWindowChrome.Apply(platformHandle);
            }
        }
        catch
        {
            // Do not prevent app startup if native chrome tweaks fail.
        }
    }

    private IPlatformHandle? TryGetPlatformHandle()
    {
        // Reflection includes non-public properties; a missing property or a value that is not an
        // IPlatformHandle yields null, which is passed straight to the chrome calls.
        var getter = typeof(MainWindow).GetProperty(
            "PlatformHandle",
            System.Reflection.BindingFlags.Instance |
            System.Reflection.BindingFlags.Public |
            System.Reflection.BindingFlags.NonPublic);

        return getter?.GetValue(this) as IPlatformHandle;
    }

}
