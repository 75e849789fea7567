using Avalonia;
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZendaRex.Desktop;

/// <summary>
/// The args given to Main reach App through desktop.Args and are used to open files at startup.
/// </summary>
sealed class Program
{
    // Initialization code. Don't use any Avalonia, third-party APIs or features
    // and keep the code isolated by making the entry points synchronous.

    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp()
        .StartWithClassicDesktopLifetime(args);

    // Avalonia configuration, don't remove; also used by visual designer.
    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace();
}
