namespace ZendaRex.Shared;

/// <summary>
/// Describes where a selected page belongs so the UI can track order across files.
/// </summary>
/// <param name="DocumentId">The owning document identifier.</param>
/// <param name="PageNumber">The one-based page number within the owning document.</param>
public sealed record PageSelection(string DocumentId, int PageNumber);
