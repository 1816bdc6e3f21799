using UnityEngine;

public static class GameUtils
{
    /// <summary>
    /// The colour of each colour number of cells and stars.
    /// </summary>
    public static Color[] Colors = { Color.red, Color.green, Color.blue, Color.yellow, Color.magenta };

    /// <summary>
    /// The heart's colour, none of Colors nor the white a star starts with, so every star damages it.
    /// </summary>
    public static Color CoreColor = new Color(1f, 0.5f, 0f);

    /// <summary>
    /// The screen as a rectangle centred on the origin.
    /// </summary>
    public static Rect ScreenRect
    {
        get { return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); }
    }
}
