// Stand-in of the engine's Resources: text assets, audio clips and blank placeholder art read from the Resources folder.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text)
		{
			this.text = text;
		}

		public string text { get; }
	}

	public static class Resources
	{
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		// name.txt gives a TextAsset, name.wav an AudioClip, name.png a blank texture of its size; anything else null.
		public static Object Load(string path)
		{
			string file = Path.Combine(Folder, path), name = Path.GetFileName(path);
			if (File.Exists(file + ".txt"))
			{
				return new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
			}
			if (File.Exists(file + ".png"))
			{
				byte[] png = File.ReadAllBytes(file + ".png");
				return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { name = name };
			}
			return File.Exists(file + ".wav") ? new AudioClip(name, Length(File.ReadAllBytes(file + ".wav"))) : null;
		}

		// Seconds of sound: the data chunk's size over the byte rate of the fmt chunk.
		static float Length(byte[] b)
		{
			int rate = 1;
			for (int i = 12; i + 8 <= b.Length; )
			{
				string chunk = Encoding.ASCII.GetString(b, i, 4);
				int size = BitConverter.ToInt32(b, i + 4);
				if (chunk == "data")
				{
					return (float)size / rate;
				}
				if (chunk == "fmt ")
				{
					rate = BitConverter.ToInt32(b, i + 16);
				}
				i += 8 + size + (size & 1);
			}
			return 0;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}
}
