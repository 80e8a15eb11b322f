// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredBool keeps its flag XOR-ed with a
// per-instance random key, converts implicitly to and from bool, and is written to JSON as a plain true/false.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredBoolConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        // A default (all-zero) struct reads as false.
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredBool(bool value)
        {
            currentCryptoKey = ObscuredKey.NextInt();
            hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
        }

        private bool InternalDecrypt()
        {
            return (hiddenValue ^ currentCryptoKey) != 0;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.InternalDecrypt();
        }

        public bool Equals(ObscuredBool other)
        {
            return InternalDecrypt() == other.InternalDecrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
        }

        public override int GetHashCode()
        {
            return InternalDecrypt().GetHashCode();
        }

        public override string ToString()
        {
            return InternalDecrypt().ToString();
        }
    }

    /// <summary>
    /// Writes and reads an ObscuredBool as a plain true/false.
    /// </summary>
    public class ObscuredBoolConverter : JsonConverter<ObscuredBool>
    {
        public override void WriteJson(JsonWriter writer, ObscuredBool value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value);
        }

        public override ObscuredBool ReadJson(JsonReader reader, Type objectType, ObscuredBool existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return default(ObscuredBool);
            return Convert.ToBoolean(reader.Value, CultureInfo.InvariantCulture);
        }
    }
}
