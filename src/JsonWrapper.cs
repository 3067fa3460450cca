/*
 * Wraps Newtonsoft JSON with one lazily built, shared settings object, and loads JSON text assets
 * from Resources into typed objects.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using System.Collections.Generic;

using Formatting = Newtonsoft.Json.Formatting;

namespace DorlaRia
{
    public class JsonWrapper
    {
        static private JsonSerializerSettings _jsonSerializerSetting;

        private static JsonSerializerSettings GetJSONSetting()
        {
            if (_jsonSerializerSetting == null)
            {
                // Auto type names write and read a $type field only where the runtime type differs
                // from the declared one; enums are written as camel-case strings.
                _jsonSerializerSetting = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    Converters =
                    {
                        new StringEnumConverter {CamelCaseText = true}
                    }
                };
            }

            return _jsonSerializerSetting;
        }

        public static T DeserializeObject<T>(string jsonString)
        {
            return JsonConvert.DeserializeObject<T>(jsonString, GetJSONSetting());
        }

        public static object DeserializeObject(string jsonString, Type type)
        {
            return JsonConvert.DeserializeObject(jsonString, type, GetJSONSetting());
        }

        public static T LoadJSON<T>(string path, Type type = null) where T : class
        {
            T toReturn;

            TextAsset textAsset = Resources.Load<TextAsset>(path);

            if (textAsset != null)
            {
                string jsonString = textAsset.text;

                //if the type to deserialize was specified then use that
                //(e.g. Newtonsoft can't deserialize interfaces by itself)
                if (type != null)
                {
                    // The result is cast with as, so if the given type does not derive from T the
                    // method returns null instead of throwing.
                    toReturn = DeserializeObject(jsonString, type) as T;
                }
                else
                {
                    toReturn = DeserializeObject<T>(jsonString);
                }
            }
            else{
                // A missing asset throws rather than returning null; LoadUtil catches this and
                // turns it into an error message.
                throw new JsonException("JsonWrapper: missing file " + path);
            }

            return toReturn;
        }

        public static object LoadJSON(string path, Type type)
        {
            // With T as object the cast always succeeds, so the result is exactly what the given
            // type deserializes to.
            return LoadJSON<object>(path, type);
        }

        public static string SerializeObject(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented, GetJSONSetting());
        }


        public static void SaveConfig(object obj, string path)
        {
            Debug.Log("can't save on device yet");
        }

        // Don't Delete it is important to make JIT happy.
		public static void FixAOTLookup()
		{
			// Referencing List<ObjectiveConfig> keeps that generic type available on ahead-of-time
			// compiled platforms, where deserializing it may need it.
			List<ObjectiveConfig> dList = new List<ObjectiveConfig>();
			JPDebug.LogInfo("Make compiler happy" + dList);
		}
    }
}
