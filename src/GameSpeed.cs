public static class GameSpeed
{
    /// <summary>
    /// Added to every movement jump; 0.06 is the neutral value for the spawners.
    /// </summary>
    public static float speed = 0.06f;
}
