/// <summary>
/// Which of a world's colours a swapped sprite colour takes.
/// </summary>
public enum ColorTypes
{
    Main,
    Middle,
    Contrast
}
