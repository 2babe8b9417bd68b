/*
 * Checks that ImageFilters.Blur returns a new texture of the requested format and size, where each
 * pixel is the average of the block of the given size starting at it.
 */
using UnityEngine;
using Xunit;

public class J29_Blur : GameTest
{
    [Fact]
    public void EachPixelBecomesTheAverageOfTheBlockStartingAtItClippedAtTheEdges()
    {
        var image = new Texture2D(3, 2, TextureFormat.RGBA32, false);
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 2; y++)
                image.SetPixel(x, y, new Color((x + 3 * y) / 10f, 1f, 0f, y));

        var blurred = ImageFilters.Blur(image, 2, TextureFormat.ARGB32, false);

        Assert.Equal(TextureFormat.ARGB32, blurred.format);
        Assert.Equal(3, blurred.width);
        Assert.Equal(2, blurred.height);
        // At (0,0) the 2x2 block has red values 0, 0.1, 0.3 and 0.4, averaging 0.2, and alpha
        // values 0, 0, 1 and 1, averaging 0.5. At (2,1) only the pixel itself remains.
        AssertColor(0.2f, 0.5f, blurred.GetPixel(0, 0));
        AssertColor(0.35f, 0.5f, blurred.GetPixel(2, 0));
        AssertColor(0.35f, 1f, blurred.GetPixel(0, 1));
        AssertColor(0.5f, 1f, blurred.GetPixel(2, 1));
        // The source texture keeps its original pixels.
        Assert.Equal(0f, image.GetPixel(0, 0).r);
    }

    static void AssertColor(float r, float a, Color c)
    {
        Assert.Equal(r, c.r, 4);
        Assert.Equal(1f, c.g, 4);
        Assert.Equal(a, c.a, 4);
    }
}
