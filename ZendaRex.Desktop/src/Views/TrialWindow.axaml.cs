/*
 * Shows a localized trial notice that, in countdown mode, cannot be dismissed for ten seconds. A
 * one-second dispatcher timer lowers the remaining seconds and rewrites the button label until the
 * count reaches zero, then sets the close flag and enables the button. Both the continue button
 * and every close request check that flag. Without the countdown the window acts as an about box
 * that can close at once.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;
using ZendaRex.Desktop.Localization;

namespace ZendaRex.Desktop.Views;

public partial class TrialWindow : Window
{
    /// <summary>
    /// Set once at construction; when false, the close checks in Continue_Click and OnClosing are
    /// skipped.
    /// </summary>
    private readonly bool _requiresCountdown;
    /// <summary>
    /// Stays null in about mode, hence the null-conditional Stop calls.
    /// </summary>
    private readonly DispatcherTimer? _timer;

    private bool _canClose;
    /// <summary>
    /// The first tick shows 9, and the tenth tick reaches 0 and unlocks closing.
    /// </summary>
    private int _secondsRemaining = 10;

    public TrialWindow() : this(showCountdown: true)
    {
    }

    public TrialWindow(bool showCountdown)
    {
        InitializeComponent();
        _requiresCountdown = showCountdown;

        ApplyLanguage();

        // About mode relabels the window and returns before any timer is created.
        if (!showCountdown)
        {
            Title = AppText.Get("About ZendaRex Desktop", "ZendaRex Desktop Hakkında");
            ContinueText.Text = AppText.Get("Close", "Kapat");
            _canClose = true;
            ContinueButton.IsEnabled = true;
            return;
        }

        // Shows "(10)" right away, since the first tick fires a second later.
        UpdateCountdownText();

        _timer = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(1)
        };

        _timer.Tick += OnTimerTick;
        _timer.Start();
    }

    private void OnTimerTick(object? sender, EventArgs e)
    {
        _secondsRemaining--;

        // Stopping the timer here keeps the count from going negative.
        if (_secondsRemaining <= 0)
        {
            _canClose = true;
            ContinueButton.IsEnabled = true;
            _timer?.Stop();

            ContinueText.Text = AppText.Get("Continue", "Devam Et");
            return;
        }

        UpdateCountdownText();
    }
    
    /// <summary>
    /// Opens the registration page with the platform's default URI handler.
    /// </summary>
    private async void Register_Click(object? sender, RoutedEventArgs e)
    {
        await Launcher.LaunchUriAsync(new Uri("https://vendor.example"));
    }

    private void Continue_Click(object? sender, RoutedEventArgs e)
    {
        if (_requiresCountdown && !_canClose)
        {
            return;
        }

        CloseWindow();
    }

    private void CloseWindow()
    {
        _timer?.Stop();
        Close();
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // Also covers the title-bar close button, which would otherwise skip the countdown.
        if (_requiresCountdown && !_canClose)
        {
            e.Cancel = true;
            return;
        }

        base.OnClosing(e);
    }
    
    private void UpdateCountdownText()
    {
        ContinueText.Text = AppText.Get($"Continue ({_secondsRemaining})", $"Devam Et ({_secondsRemaining})");
    }

    private void ApplyLanguage()
    {
        Title = AppText.Get("ZendaRex Desktop Trial", "ZendaRex Desktop Deneme");

        BuildKindText.Text = AppText.Get("Trialware preview build", "Deneme sürümü önizleme yapısı");
        UtilityText.Text = AppText.Get("Local PDF assembly utility", "Yerel PDF düzenleme aracı");

        TrialTitleText.Text = AppText.Get(
            "This is a trialware build.",
            "Bu bir deneme sürümüdür.");

        TrialBodyText.Text = AppText.Get(
            "The application is usable in preview mode. When ZendaRex Desktop is ready, additional features will be unlockable with a license key from vendor.example.",
            "Uygulama önizleme modunda kullanılabilir. ZendaRex Desktop hazır olduğunda, ek özellikler vendor.example üzerinden alınabilecek bir lisans anahtarıyla açılabilecek.");

        PrivacyText.Text = AppText.Get(
            "Documents stay on this computer. No cloud upload is performed by default.",
            "Belgeler bu bilgisayarda kalır. Varsayılan olarak buluta yükleme yapılmaz.");

        RegisterText.Text = AppText.Get("Register", "Kayıt Ol");
    }
}
