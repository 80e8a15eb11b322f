// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredLong keeps its long XOR-ed with a
// per-instance random key, converts implicitly to and from long, and is written to JSON as the plain number.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredLongConverter))]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        // A default (all-zero) struct reads as 0.
        private long currentCryptoKey;
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            currentCryptoKey = ObscuredKey.NextLong();
            hiddenValue = value ^ currentCryptoKey;
        }

        private long InternalDecrypt()
        {
            return hiddenValue ^ currentCryptoKey;
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        public static implicit operator long(ObscuredLong value)
        {
            return value.InternalDecrypt();
        }

        public bool Equals(ObscuredLong other)
        {
            return InternalDecrypt() == other.InternalDecrypt();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredLong && Equals((ObscuredLong)obj);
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
    /// Writes and reads an ObscuredLong as its plain number.
    /// </summary>
    public class ObscuredLongConverter : JsonConverter<ObscuredLong>
    {
        public override void WriteJson(JsonWriter writer, ObscuredLong value, JsonSerializer serializer)
        {
            writer.WriteValue((long)value);
        }

        public override ObscuredLong ReadJson(JsonReader reader, Type objectType, ObscuredLong existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return default(ObscuredLong);
            return Convert.ToInt64(reader.Value, CultureInfo.InvariantCulture);
        }
    }
}
