/// <summary>
/// Glyph state: Empty, the zero default, then Correct or Wrong.
/// </summary>
public enum GlyphState
{
    Empty,
    Correct,
    Wrong
}
