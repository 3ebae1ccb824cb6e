// Stand-in for the CielaSpike Unity Barcode encoder, written from the game's call: Barcode.GetEncoder(type).Encode(text, w, h)
// hands on to the ZXing.Net package (ZXing.MultiFormatWriter) and gives the drawn code as a Texture2D (black on white).
using System;
using UnityEngine;

namespace CielaSpike.Unity.Barcode
{
	// The numbers are ZXing's BarcodeFormat values, so the game's (BarcodeType)16 is Code 128.
	public enum BarcodeType
	{
		Code128 = 16,
	}

	public interface IBarcodeEncoder
	{
		EncodeResult Encode(string content, int width, int height);
	}

	public static class Barcode
	{
		public static IBarcodeEncoder GetEncoder(BarcodeType type) { return new ZXingEncoder(type); }

		sealed class ZXingEncoder : IBarcodeEncoder
		{
			readonly BarcodeType type;
			public ZXingEncoder(BarcodeType type) { this.type = type; }

			public EncodeResult Encode(string content, int width, int height)
			{
				try
				{
					var matrix = new ZXing.MultiFormatWriter().encode(content, (ZXing.BarcodeFormat)(int)type, width, height);
					return new EncodeResult(matrix);
				}
				catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is ZXing.WriterException)
				{
					Debug.LogWarning("Barcode: cannot encode \"" + content + "\" as " + type + ": " + e.Message);
					return new EncodeResult(null);
				}
			}
		}
	}

	public class EncodeResult
	{
		readonly ZXing.Common.BitMatrix matrix;
		Texture2D texture;

		internal EncodeResult(ZXing.Common.BitMatrix matrix) { this.matrix = matrix; }

		public bool Success { get { return matrix != null; } }

		// Unity textures count rows from the bottom, ZXing from the top.
		public Texture2D GetTexture()
		{
			if (matrix == null) return null;
			if (texture != null) return texture;
			int w = matrix.Width, h = matrix.Height;
			var pixels = new Color[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					pixels[(h - 1 - y) * w + x] = matrix[x, y] ? Color.black : Color.white;
			texture = new Texture2D(w, h);
			texture.SetPixels(pixels);
			texture.Apply();
			return texture;
		}
	}
}
