namespace ZendaRex.Shared;

/// <summary>
/// Defines the quality/size tradeoff applied when rebuilding PDF output.
/// </summary>
public enum PdfOutputQuality
{
    /// <summary>Preserves the source page stream without rebuilding it through rendered images.</summary>
    Original = 0,

    /// <summary>Uses balanced document optimization to reduce common rasterized PDF size.</summary>
    Balanced = 1,

    /// <summary>Uses lower image quality for the smallest output size.</summary>
    Small = 2
}
