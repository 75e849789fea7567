using System;
using Avalonia.Platform;

namespace ZendaRex.Desktop.Services;

public static class AppIcons
{
    // The icon is a blank placeholder until the real art is added to Assets.
    private static readonly Uri FaviconUri = new("avares://ZendaRex.Desktop/Assets/ZendaRex_Favicon.ico");

    public static Avalonia.Controls.WindowIcon WindowIcon()
    {
        return new Avalonia.Controls.WindowIcon(AssetLoader.Open(FaviconUri));
    }
}
