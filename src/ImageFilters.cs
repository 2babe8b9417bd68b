using UnityEngine;

public static class ImageFilters {

	/// <summary>
	/// The source texture must be readable for GetPixel. blurSize must be at least 1, or no pixel
	/// is written.
	/// </summary>
	public static Texture2D Blur ( Texture2D image, int blurSize, TextureFormat textureFormat, bool generateMipMaps ) {
		Texture2D blurred =new Texture2D ( image.width, image.height, textureFormat, generateMipMaps );
		for ( int xx = 0; xx < image.width; xx++ ) {
			for ( int yy = 0; yy < image.height; yy++ ) {
				float avgR = 0;
				float avgG = 0;
				float avgB = 0;
				float avgA = 0;
				int blurPixelCount = 0;

				// Average the pixel colors to create a blur affect...
				for ( int x = xx; x < ( xx + blurSize ) && x < image.width; x++ ) {
					for ( int y = yy; y < ( yy + blurSize ) && y < image.height; y++ ) {
						Color pixel = image.GetPixel ( x, y );

						avgR = avgR + pixel.r;
						avgG = avgG + pixel.g;
						avgB = avgB + pixel.b;
						avgA = avgA + pixel.a;

						blurPixelCount++;
					}
				}

				avgR = avgR / blurPixelCount;
				avgG = avgG / blurPixelCount;
				avgB = avgB / blurPixelCount;
				avgA = avgA / blurPixelCount;

				// Now that we know the average for the range we loop around the pixels again and set the pixels to be equal to the average.
				for ( int x = xx; x < ( xx + blurSize ) && x < image.width; x++ ) {
					for ( int y = yy; y < ( yy + blurSize ) && y < image.height; y++ ) {
						blurred.SetPixel ( x, y, new Color ( avgR, avgG, avgB, avgA ) );
					}
				}
			}
		}
		// Uploads all SetPixel changes.
		blurred.Apply ();

		return blurred;
	}

}
