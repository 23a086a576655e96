/*
 * Lets Newtonsoft read a JSON object into a subtype of T chosen at runtime. ReadJson loads the
 * whole object, the subclass's Create picks an instance from its content, and Populate fills that
 * instance from the same JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace TImSdk
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        protected abstract T Create(Type objectType, JObject jObject);

        /// <summary>
        /// Returning false makes the serializer write objects with its default logic, so WriteJson
        /// is not reached.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(T).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null yields null without calling Create.
            if (reader.TokenType == JsonToken.Null) return null;

            JObject jObject = JObject.Load(reader);

            T target = Create(objectType, jObject);

            serializer.Populate(jObject.CreateReader(), target);

            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
