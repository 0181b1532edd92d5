// Stand-in for the anti-cheat plug-in's obscured types.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// Per-instance keys: values are kept XORed with a random key, never plain.
	internal static class ObscuredKey
	{
		static readonly System.Random rng = new System.Random();
		public static long Next() { lock (rng) return rng.NextInt64() | 1; }
	}

	[Serializable]
	public struct ObscuredInt : IFormattable
	{
		/// <summary>
		/// No Equals or GetHashCode override, so Equals compares key and hidden, and two instances
		/// holding the same number usually differ; the plug-in compares the decrypted values. ==
		/// still compares numbers through the int conversion.
		/// </summary>
		int key, hidden;
		ObscuredInt(int v) { key = (int)ObscuredKey.Next(); hidden = v ^ key; }
		int Value { get { return hidden ^ key; } }

		public static implicit operator ObscuredInt(int v) { return new ObscuredInt(v); }
		public static implicit operator int(ObscuredInt o) { return o.Value; }
		public static ObscuredInt operator ++(ObscuredInt o) { return o.Value + 1; }
		public static ObscuredInt operator --(ObscuredInt o) { return o.Value - 1; }

		public override string ToString() { return Value.ToString(); }
		public string ToString(string format, IFormatProvider p) { return Value.ToString(format, p); }
	}

	[Serializable]
	public struct ObscuredFloat
	{
		/// <summary>
		/// No ToString override, so printing an ObscuredFloat gives the struct's type name here,
		/// where the plug-in prints the number.
		/// </summary>
		int key, hidden;
		ObscuredFloat(float v) { key = (int)ObscuredKey.Next(); hidden = BitConverter.SingleToInt32Bits(v) ^ key; }
		float Value { get { return BitConverter.Int32BitsToSingle(hidden ^ key); } }

		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat(v); }
		public static implicit operator float(ObscuredFloat o) { return o.Value; }
	}

	[Serializable]
	public struct ObscuredDouble
	{
		long key, hidden;
		ObscuredDouble(double v) { key = ObscuredKey.Next(); hidden = BitConverter.DoubleToInt64Bits(v) ^ key; }
		double Value { get { return BitConverter.Int64BitsToDouble(hidden ^ key); } }

		public static implicit operator ObscuredDouble(double v) { return new ObscuredDouble(v); }
		public static implicit operator double(ObscuredDouble o) { return o.Value; }
	}

	[Serializable]
	public struct ObscuredBool
	{
		int key, hidden;
		ObscuredBool(bool v) { key = (int)ObscuredKey.Next(); hidden = (v ? 1 : 0) ^ key; }
		bool Value { get { return (hidden ^ key) != 0; } }

		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool(v); }
		public static implicit operator bool(ObscuredBool o) { return o.Value; }
	}

	[Serializable]
	public sealed class ObscuredString
	{
		const string fixedKey = "stand-in";
		[SerializeField] string key;	// fields, not readonly: the engine copies them with the object
		[SerializeField] char[] hidden;

		ObscuredString(string v)
		{
			key = ObscuredKey.Next().ToString("x");
			hidden = Xor(v, key).ToCharArray();
		}
		string Value { get { return Xor(new string(hidden), key); } }

		static string Xor(string s, string k)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
				sb.Append((char)(s[i] ^ k[i % k.Length]));
			return sb.ToString();
		}

		/// XOR with the stand-in's fixed key: applying it twice gives s back.
		public static string EncryptDecrypt(string s) { return s == null ? null : Xor(s, fixedKey); }

		public static implicit operator ObscuredString(string v) { return v == null ? null : new ObscuredString(v); }
		public static implicit operator string(ObscuredString o) { return o == null ? null : o.Value; }
		public static bool operator ==(ObscuredString a, ObscuredString b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (a is null || b is null) return false;
			return a.Value == b.Value;
		}
		public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
	}
}
