// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredFloat keeps the bit pattern of its
// float XOR-ed with a per-instance random key, converts implicitly to and from float, and is written to JSON as
// the plain number.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [JsonConverter(typeof(ObscuredFloatConverter))]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        // A default (all-zero) struct reads as 0f (the all-zero bit pattern).
        private int currentCryptoKey;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            currentCryptoKey = ObscuredKey.NextInt();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
        }

        private float InternalDecrypt()
        {
            return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.InternalDecrypt();
        }

        public bool Equals(ObscuredFloat other)
        {
            return InternalDecrypt().Equals(other.InternalDecrypt());
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
    /// Writes and reads an ObscuredFloat as its plain number.
    /// </summary>
    public class ObscuredFloatConverter : JsonConverter<ObscuredFloat>
    {
        public override void WriteJson(JsonWriter writer, ObscuredFloat value, JsonSerializer serializer)
        {
            writer.WriteValue((float)value);
        }

        public override ObscuredFloat ReadJson(JsonReader reader, Type objectType, ObscuredFloat existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return default(ObscuredFloat);
            return Convert.ToSingle(reader.Value, CultureInfo.InvariantCulture);
        }
    }
}
