/*
 * Holds one entry of the output strip, copied from a source page when added. It keeps its own
 * rotation and target frame, plus the texts and thumbnail state the strip shows for it.
 */
using System;
using Avalonia.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using ZendaRex.Desktop.Localization;
using ZendaRex.Shared;

namespace ZendaRex.Desktop.ViewModels;

/// <summary>
/// One page of the output strip, made from a source page, with its own rotation and frame.
/// </summary>
public sealed partial class OutputPageViewModel : ViewModelBase
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ShowPreviewImage), nameof(StatusText))]
    private Bitmap? _thumbnail;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DisplayRotation), nameof(ThumbnailSubtitle))]
    private PageRotation _rotation;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ThumbnailSubtitle))]
    private TargetOrientation _targetOrientation;

    public OutputPageViewModel(PageThumbnailViewModel page)
    {
        // Values are copied once, so later rotation changes on the source page are not followed. A
        // thumbnail still loading is pushed in afterwards by MainWindowViewModel.
        SourcePageId = page.Id;
        Source = page.Selection;
        Name = page.Name;
        DisplayText = page.Document.DisplayName;
        Placeholder = page.Placeholder;
        Thumbnail = page.Thumbnail;
        Rotation = page.Rotation;
    }

    /// <summary>
    /// New for each entry, so two strip entries made from the same source page stay distinct when
    /// moved.
    /// </summary>
    public Guid StripId { get; } = Guid.NewGuid();

    public string SourcePageId { get; }

    public PageSelection Source { get; }

    public string Name { get; }

    public string DisplayText { get; }

    public string Placeholder { get; }

    public double ThumbnailSize => 58;

    public bool ShowPreviewImage => Thumbnail is not null;

    public double DisplayRotation => (int)Rotation;

    /// <summary>
    /// For example, 90 and Landscape show as "90° · Landscape".
    /// </summary>
    public string ThumbnailSubtitle => $"{(int)Rotation}° · {TargetOrientation}";

    public string StatusText => ShowPreviewImage
        ? AppText.Get("Ready", "Hazır")
        : AppText.Get("Rendering preview", "Önizleme hazırlanıyor");
}
