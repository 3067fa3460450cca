using System;

namespace Newtonsoft.Json.Converters
{
    /// <summary>
    /// Writes a FunnelStep by its declared name (not camel-cased, unlike the JsonWrapper default);
    /// a name that FunnelStep does not know reads as FunnelStep.KeyMissing.
    /// </summary>
    public class FunnelStringEnumConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            try
            {
                return base.ReadJson(reader, objectType, existingValue, serializer);
            }
            catch (JsonSerializationException)
            {
                return DorlaRia.FunnelStep.KeyMissing;
            }
        }
    }
}
