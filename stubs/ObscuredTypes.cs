// Stands in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): values kept XOR-mixed with a key.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // Each value keeps the key it was mixed with, so a later SetNewCryptoKey does not spoil it.
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// No fake-value or tamper check is made: if the hidden bits are changed in memory, the
        /// altered value is simply returned, whereas the Anti-Cheat Toolkit's obscured types can
        /// report such a change to its cheating detector.
        /// </summary>
        static int cryptoKey = 0x5A3C96;
        readonly int key, hidden;

        ObscuredInt(int value) { key = cryptoKey; hidden = value ^ key; }

        public static void SetNewCryptoKey(int newKey) => cryptoKey = newKey;

        int Value => hidden ^ key;

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt o) => o.Value;
        public static ObscuredInt operator ++(ObscuredInt o) => new ObscuredInt(o.Value + 1);
        public static ObscuredInt operator --(ObscuredInt o) => new ObscuredInt(o.Value - 1);

        public bool Equals(ObscuredInt other) => Value == other.Value;
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        static int cryptoKey = 0x2B61F3;
        readonly int key, hidden;

        /// <summary>
        /// This stub has no SetNewCryptoKey for floats, so every ObscuredFloat is mixed with this
        /// fixed key; the toolkit's ObscuredFloat offers one, as ObscuredInt does here.
        /// </summary>
        ObscuredFloat(float value) { key = cryptoKey; hidden = BitConverter.SingleToInt32Bits(value) ^ key; }

        float Value => BitConverter.Int32BitsToSingle(hidden ^ key);

        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat o) => o.Value;

        public bool Equals(ObscuredFloat other) => Value.Equals(other.Value);
        public override bool Equals(object obj) => obj is ObscuredFloat o && Equals(o);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        static byte cryptoKey = 0xD7;
        readonly byte key, hidden;

        ObscuredBool(bool value) { key = cryptoKey; hidden = (byte)((value ? 0x6B : 0x2C) ^ key); }

        public static void SetNewCryptoKey(byte newKey) => cryptoKey = newKey;

        // A default (never set) value has key 0 and hidden 0, which reads as false.
        bool Value => (hidden ^ key) == 0x6B;

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool o) => o.Value;

        public bool Equals(ObscuredBool other) => Value == other.Value;
        public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
    }

    public struct ObscuredString : IEquatable<ObscuredString>
    {
        static string cryptoKey = "4441";
        readonly string key;
        readonly char[] hidden;   // null for a null string

        ObscuredString(string value)
        {
            key = cryptoKey;
            hidden = value == null ? null : Mix(value.ToCharArray(), key);
        }

        public static void SetNewCryptoKey(string newKey) => cryptoKey = string.IsNullOrEmpty(newKey) ? "4441" : newKey;

        static char[] Mix(char[] chars, string k)
        {
            var r = new char[chars.Length];
            for (int i = 0; i < chars.Length; i++) r[i] = (char)(chars[i] ^ k[i % k.Length]);
            return r;
        }

        string Value => hidden == null ? null : new string(Mix(hidden, key));

        public static implicit operator ObscuredString(string value) => new ObscuredString(value);
        public static implicit operator string(ObscuredString o) => o.Value;

        public bool Equals(ObscuredString other) => Value == other.Value;
        public override bool Equals(object obj) => obj is ObscuredString o && Equals(o);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
        public override string ToString() => Value ?? "";
    }

    /// <summary>PlayerPrefs with every value XOR-mixed with the prefs key and stored as base64 under the given key.</summary>
    public static class ObscuredPrefs
    {
        static string cryptoKey = "e806f6";

        public static void SetNewCryptoKey(string newKey) => cryptoKey = string.IsNullOrEmpty(newKey) ? "e806f6" : newKey;

        static byte[] Mix(byte[] data)
        {
            var k = Encoding.UTF8.GetBytes(cryptoKey);
            var r = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) r[i] = (byte)(data[i] ^ k[i % k.Length]);
            return r;
        }

        /// <summary>
        /// The prefs key name is stored as given and only the value is mixed. The toolkit's
        /// ObscuredPrefs also encrypts the key name, so prefs saved by the real class are not found
        /// here.
        /// </summary>
        static void Put(string key, string value)
            => PlayerPrefs.SetString(key, Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(value))));

        // The stored text, or null when the key is missing or was written with another key.
        static string Read(string key)
        {
            if (!PlayerPrefs.HasKey(key)) return null;
            try { return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(PlayerPrefs.GetString(key)))); }
            catch (FormatException) { return null; }
        }

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void SetInt(string key, int value) => Put(key, value.ToString(Inv));
        public static int GetInt(string key, int defaultValue = 0)
            => int.TryParse(Read(key), NumberStyles.Integer, Inv, out var v) ? v : defaultValue;

        public static void SetLong(string key, long value) => Put(key, value.ToString(Inv));
        public static long GetLong(string key, long defaultValue = 0)
            => long.TryParse(Read(key), NumberStyles.Integer, Inv, out var v) ? v : defaultValue;

        public static void SetFloat(string key, float value) => Put(key, value.ToString("R", Inv));
        public static float GetFloat(string key, float defaultValue = 0)
            => float.TryParse(Read(key), NumberStyles.Float, Inv, out var v) ? v : defaultValue;

        public static void SetBool(string key, bool value) => Put(key, value ? "1" : "0");
        public static bool GetBool(string key, bool defaultValue = false)
        {
            var s = Read(key);
            return s == "1" ? true : s == "0" ? false : defaultValue;
        }

        public static void SetString(string key, string value) => Put(key, value ?? "");
        public static string GetString(string key, string defaultValue = "") => Read(key) ?? defaultValue;
    }
}
