using System;
using System.Runtime.InteropServices;
using Avalonia.Platform;

namespace ZendaRex.Desktop.Services;

/// <summary>
/// macOS only: styles the native NSWindow behind a window through the Objective-C runtime, so the
/// title bar is transparent and the content runs beneath it. Elsewhere, or without a native
/// window, nothing is changed.
/// </summary>
public static class MacWindowChrome
{
    private const string ObjectiveCLibrary = "/usr/lib/libobjc.A.dylib";
    private const long TitleHidden = 1;
    private const ulong FullSizeContentViewMask = 1UL << 15;
    private const long UnifiedCompactToolbarStyle = 4;

    /// <summary>
    /// Returns false before macOS 14 (Sonoma) or without a native window, so the caller can fall
    /// back to <see cref="Apply"/>.
    /// </summary>
    public static bool ApplyFlatSonoma(IPlatformHandle? handle)
    {
        if (!OperatingSystem.IsMacOSVersionAtLeast(14) || GetNSWindow(handle) is not { } window)
        {
            return false;
        }

        Apply(handle);
        SendInteger(window, sel_registerName("setToolbarStyle:"), UnifiedCompactToolbarStyle);
        return true;
    }

    public static void Apply(IPlatformHandle? handle)
    {
        if (!OperatingSystem.IsMacOS() || GetNSWindow(handle) is not { } window)
        {
            return;
        }

        SendBoolean(window, sel_registerName("setTitlebarAppearsTransparent:"), true);
        SendInteger(window, sel_registerName("setTitleVisibility:"), TitleHidden);
        var styleMask = GetUnsigned(window, sel_registerName("styleMask"));
        SendInteger(window, sel_registerName("setStyleMask:"), (long)(styleMask | FullSizeContentViewMask));
    }

    private static IntPtr? GetNSWindow(IPlatformHandle? handle)
    {
        return handle is IMacOSTopLevelPlatformHandle { NSWindow: var window } && window != IntPtr.Zero
            ? window
            : null;
    }

    [DllImport(ObjectiveCLibrary)]
    private static extern IntPtr sel_registerName(string name);

    [DllImport(ObjectiveCLibrary, EntryPoint = "objc_msgSend")]
    private static extern void SendBoolean(IntPtr receiver, IntPtr selector, [MarshalAs(UnmanagedType.I1)] bool value);

    [DllImport(ObjectiveCLibrary, EntryPoint = "objc_msgSend")]
    private static extern void SendInteger(IntPtr receiver, IntPtr selector, long value);

    [DllImport(ObjectiveCLibrary, EntryPoint = "objc_msgSend")]
    private static extern ulong GetUnsigned(IntPtr receiver, IntPtr selector);
}
