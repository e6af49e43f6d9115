// Stand-in for Camera Filter Pack: the three camera filter components the game drives, holding their settings (they draw nothing).
using UnityEngine;

/// <summary>Pixelates the screen.</summary>
public class CameraFilterPack_Pixel_Pixelisation : MonoBehaviour
{
    public float _Pixelisation;
    public float _SizeX;
    public float _SizeY;
}

/// <summary>Waves the screen sideways, as heat haze.</summary>
public class CameraFilterPack_Distortion_Wave_Horizontal : MonoBehaviour
{
    public float WaveIntensity;
}

/// <summary>Blurs the screen around a point in focus.</summary>
public class CameraFilterPack_Blur_Focus : MonoBehaviour
{
    public float CenterX;
    public float CenterY;
    public float _Size;
    public float _Eyes;
}
