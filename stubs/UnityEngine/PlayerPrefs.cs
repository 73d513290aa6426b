// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in memory and, when the host gives a path, in a plain text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		/// <summary>Host: the file Save writes and Load reads (null: memory only). One pref a line: type, key, value, tab-separated.</summary>
		public static string path;

		public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static void SetFloat(string key, float value) => prefs[key] = value;
		public static void SetString(string key, string value) => prefs[key] = value ?? "";
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();

		public static void Save()
		{
			if (path == null) return;
			File.WriteAllLines(path, prefs.Select(p => p.Value switch
			{
				int i => "int\t" + p.Key + "\t" + i.ToString(CultureInfo.InvariantCulture),
				float f => "float\t" + p.Key + "\t" + f.ToString("R", CultureInfo.InvariantCulture),
				_ => "string\t" + p.Key + "\t" + ((string)p.Value).Replace("\\", "\\\\").Replace("\n", "\\n"),
			}));
		}

		/// <summary>Host: replaces the prefs in memory with the file's, if the file exists.</summary>
		public static void Load()
		{
			if (path == null || !File.Exists(path)) return;
			prefs.Clear();
			foreach (var line in File.ReadAllLines(path))
			{
				var f = line.Split('\t', 3);
				if (f.Length < 3) continue;
				if (f[0] == "int") prefs[f[1]] = int.Parse(f[2], CultureInfo.InvariantCulture);
				else if (f[0] == "float") prefs[f[1]] = float.Parse(f[2], CultureInfo.InvariantCulture);
				else prefs[f[1]] = Unescape(f[2]);
			}
		}

		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
				if (s[i] == '\\' && i + 1 < s.Length) sb.Append(s[++i] == 'n' ? '\n' : s[i]);
				else sb.Append(s[i]);
			return sb.ToString();
		}
	}
}
