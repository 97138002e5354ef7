/*
 * Json.NET converter that writes a DateTime as whole milliseconds since 1970-01-01 00:00 and reads
 * such an integer back into a DateTime.
 */
using Newtonsoft.Json;
using System;

namespace GALRALIX.Velvatro.Api.Libraries.Mvc
{
    public class UnixDateTimeConverter : Newtonsoft.Json.Converters.DateTimeConverterBase
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            long unixDate;
            var unixStartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);


            if (value is DateTime)
            {
                // Subtraction ignores DateTimeKind, so UTC and local values are measured by their
                // clock reading. For example, 1970-01-01 00:00:01.5 gives 1500, and pre-1970 dates
                // give negative numbers. The cast drops sub-millisecond parts.
                unixDate = (long)((DateTime)value - unixStartDate).TotalMilliseconds;
            }
            else
            {
                // Any non-DateTime value, such as a DateTimeOffset, stops serialization with this
                // exception.
                throw new Exception("Expected date object value.");
            }
            writer.WriteValue(unixDate);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType != JsonToken.Integer)
            {
                throw new Exception(String.Format("Unexpected token parsing date. Expected Integer, got {0}.", reader.TokenType));
            }

            // The cast unboxes, so the token value must be a boxed Int64. The resulting DateTime
            // has Kind Unspecified, so 1500 reads back as 1970-01-01 00:00:01.5 with no time-zone
            // shift.
            var ticks = (long)reader.Value;
            DateTime date = new DateTime(1970, 1, 1, 0, 0, 0);
            date = date.AddMilliseconds(ticks);
            return date;
        }
    }
}
