/// <summary>
/// One shared volume, starting at full 1, readable and writable anywhere.
/// </summary>
public static class VolumeController
{
    public static float volume = 1f;
}
