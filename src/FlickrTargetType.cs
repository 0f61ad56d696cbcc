/// <summary>
/// Target kind, a UI Image or a SpriteRenderer; UI_Image is the zero default.
/// </summary>
public enum FlickrTargetType
{
    UI_Image,
    SpriteRenderer
}
