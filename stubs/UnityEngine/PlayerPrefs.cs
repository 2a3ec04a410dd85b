// Stand-in for the Unity engine: PlayerPrefs, kept in a small text file under
// Application.persistentDataPath (one "type<TAB>key<TAB>value" line a key), loaded when first used
// and written on every change, so saved values outlive the process and EngineHost.Reset.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.txt";
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Load();
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static void SetInt(string key, int value) { Set(key, value); }

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			if (values == null) return;
			var text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, text.ToString());
		}

		static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
				else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
				else if (parts[0] == "s") values[key] = value;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			var result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					result.Append(s[i]);
					continue;
				}
				char next = s[++i];
				result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
			}
			return result.ToString();
		}

		// Forgets what is in memory; the file is read again when next used (it may be in a new folder).
		internal static void ResetState() { values = null; }
	}
}
