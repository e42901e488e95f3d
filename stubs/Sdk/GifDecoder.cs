// Stand-in for the GIF decoder plugin (GifDecoder): reads the logical screen size, returns one blank frame of it.
using UnityEngine;

public static class GifDecoder
{
    public static Texture2D Decode(byte[] bytes)
    {
        // Header "GIF87a"/"GIF89a", then the logical screen width and height (16-bit little-endian).
        if (bytes == null || bytes.Length < 10 || bytes[0] != 'G' || bytes[1] != 'I' || bytes[2] != 'F')
        {
            Debug.LogError("[GifDecoder] not a GIF");
            return null;
        }
        int width = bytes[6] | (bytes[7] << 8);
        int height = bytes[8] | (bytes[9] << 8);
        return new Texture2D(width, height);
    }
}
