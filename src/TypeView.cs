// Как показывать товар: картинкой или моделью
public enum TypeView
{
    /// <summary>
    /// ART is 0, so an unset TypeView shows a picture.
    /// </summary>
    ART,
    MODEL
}
