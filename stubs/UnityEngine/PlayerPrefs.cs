// Stand-in of the engine's PlayerPrefs: kept in a file of "type<TAB>key<TAB>value" lines, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string path;

		// Setting it loads that file if it exists; null keeps the prefs in memory only.
		public static string FilePath
		{
			get { return path; }
			set
			{
				path = value;
				prefs.Clear();
				if (path != null && File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				}
			}
		}

		/// <summary>
		/// Unity's PlayerPrefs has no way to list its keys. This listing, sorted by ordinal key
		/// with floats in round-trip form, exists only in the stub.
		/// </summary>
		public static List<KeyValuePair<string, string>> All()
		{
			return prefs.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => new KeyValuePair<string, string>(p.Key, Text(p.Value))).ToList();
		}

		static string Text(object v)
		{
			return v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : v.ToString();
		}

		static string Escape(string s)
		{
			return s.Replace("%", "%25").Replace("\t", "%09").Replace("\n", "%0A").Replace("\r", "%0D");
		}

		static void Set(string key, object value)
		{
			prefs[key] = value;
			Save();
		}

		static void Save()
		{
			if (path != null)
			{
				File.WriteAllLines(path, prefs.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" + Escape(Text(p.Value))));
			}
		}

		public static bool HasKey(string key)
		{
			return prefs.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			prefs.Clear();
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}
	}
}
