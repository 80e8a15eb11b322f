// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredInt keeps its int XOR-ed with a
// per-instance random key, converts implicitly to and from int, and is written to JSON as the plain number.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredIntConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        // A default (all-zero) struct reads as 0.
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            currentCryptoKey = ObscuredKey.NextInt();
            hiddenValue = value ^ currentCryptoKey;
        }

        private int InternalDecrypt()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.InternalDecrypt();
        }

        public bool Equals(ObscuredInt other)
        {
            return InternalDecrypt() == other.InternalDecrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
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
    /// Writes and reads an ObscuredInt as its plain number.
    /// </summary>
    public class ObscuredIntConverter : JsonConverter<ObscuredInt>
    {
        public override void WriteJson(JsonWriter writer, ObscuredInt value, JsonSerializer serializer)
        {
            writer.WriteValue((int)value);
        }

        public override ObscuredInt ReadJson(JsonReader reader, Type objectType, ObscuredInt existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return default(ObscuredInt);
            return Convert.ToInt32(reader.Value, CultureInfo.InvariantCulture);
        }
    }
}
