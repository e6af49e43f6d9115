using UnityEngine;

public static class TextureScale
{
    /// <summary>
    /// Resizes the texture in place to p_width by p_height, each new pixel taking the colour of the
    /// nearest old one, so pixel art stays sharp: three times the size turns each pixel into a
    /// 3 by 3 block.
    /// </summary>
    public static void Point(Texture2D p_texture, int p_width, int p_height)
    {
        Color[] source = p_texture.GetPixels();
        int sourceWidth = p_texture.width;
        int sourceHeight = p_texture.height;

        Color[] result = new Color[p_width * p_height];
        float ratioX = (float)sourceWidth / p_width;
        float ratioY = (float)sourceHeight / p_height;
        for (int y = 0; y < p_height; y++)
        {
            int sourceY = Mathf.Min((int)(y * ratioY), sourceHeight - 1);
            for (int x = 0; x < p_width; x++)
            {
                int sourceX = Mathf.Min((int)(x * ratioX), sourceWidth - 1);
                result[y * p_width + x] = source[sourceY * sourceWidth + sourceX];
            }
        }

        p_texture.Resize(p_width, p_height);
        p_texture.SetPixels(result);
        p_texture.Apply();
    }
}
