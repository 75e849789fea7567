namespace ZendaRex.Shared;

/// <summary>
/// Supported page rotation values for PDF output.
/// </summary>
public enum PageRotation
{
    /// <summary>Keeps the page rotation unchanged.</summary>
    None = 0,

    /// <summary>Rotates the page clockwise by ninety degrees.</summary>
    Clockwise90 = 90,

    /// <summary>Rotates the page by one hundred eighty degrees.</summary>
    HalfTurn = 180,

    /// <summary>Rotates the page clockwise by two hundred seventy degrees.</summary>
    Clockwise270 = 270
}

/// <summary>
/// Supported output orientation choices after page rotation.
/// </summary>
public enum TargetOrientation
{
    /// <summary>Keeps the source page orientation after rotation.</summary>
    KeepSource = 0,

    /// <summary>Forces the output page to portrait orientation.</summary>
    Portrait = 1,

    /// <summary>Forces the output page to landscape orientation.</summary>
    Landscape = 2
}
