namespace ZendaRex.Desktop.ViewModels;

/// <summary>
/// A colour theme in the picker; Id is the one MainWindow.ApplyTheme knows.
/// </summary>
public sealed record ThemeOption(string Id, string DisplayName);
