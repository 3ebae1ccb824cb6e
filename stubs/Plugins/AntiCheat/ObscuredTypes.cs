// Stand-in for the CodeStage Anti-Cheat Toolkit types the game uses (ObscuredInt, ObscuredLong, ObscuredPrefs), written from
// the game's calls: the values are held under a simple XOR mask, with the conversions and operators the code uses; the
// prefs are stored as plain PlayerPrefs entries (no encryption, no cheat detection).
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class ObscuredKeys
	{
		static uint seed = 0x2F6B9A1Du;
		internal static uint Next() { seed = seed * 1664525u + 1013904223u; return seed; }
	}

	public struct ObscuredInt
	{
		// The default struct (both zero) holds 0.
		readonly int key;
		readonly int hidden;

		ObscuredInt(int value) { key = (int)ObscuredKeys.Next(); hidden = value ^ key; }

		int Decrypt() { return hidden ^ key; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Decrypt(); }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.Decrypt() + 1); }

		public override bool Equals(object obj) { return obj is ObscuredInt o && o.Decrypt() == Decrypt(); }
		public override int GetHashCode() { return Decrypt().GetHashCode(); }
		public override string ToString() { return Decrypt().ToString(); }
	}

	public struct ObscuredLong
	{
		readonly long key;
		readonly long hidden;

		ObscuredLong(long value) { key = (long)ObscuredKeys.Next() << 16 | ObscuredKeys.Next(); hidden = value ^ key; }

		long Decrypt() { return hidden ^ key; }

		public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
		public static implicit operator long(ObscuredLong value) { return value.Decrypt(); }

		public override bool Equals(object obj) { return obj is ObscuredLong o && o.Decrypt() == Decrypt(); }
		public override int GetHashCode() { return Decrypt().GetHashCode(); }
		public override string ToString() { return Decrypt().ToString(); }
	}

	public static class ObscuredPrefs
	{
		public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

		// PlayerPrefs has no long, so a long is kept as its text.
		public static long GetLong(string key, long defaultValue)
		{
			long v;
			return PlayerPrefs.HasKey(key) && long.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
	}
}
