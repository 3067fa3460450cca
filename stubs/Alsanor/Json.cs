// Alsanor framework stand-in: JSON parsing and writing (handed on to Newtonsoft.Json).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alsanor.Foundation.Json
{
	/// <summary>
	/// A parsed JSON value.
	/// </summary>
	public class JSONNode
	{
		internal readonly JToken Token;

		internal JSONNode(JToken token)
		{
			Token = token;
		}

		public bool HasKey(string key)
		{
			return Token is JObject obj && obj.ContainsKey(key);
		}

		public JSONNode GetNode(string key, JSONNode defaultValue)
		{
			return Token is JObject obj && obj.TryGetValue(key, out JToken child) ? new JSONNode(child) : defaultValue;
		}

		/// <summary>
		/// The object as plain values: nested objects are dictionaries, arrays are lists, numbers are
		/// long or double.
		/// </summary>
		public Dictionary<string, object> AsDictionary()
		{
			return (Dictionary<string, object>)Plain(Token);
		}

		private static object Plain(JToken token)
		{
			if (token is JObject obj)
			{
				var dictionary = new Dictionary<string, object>();
				foreach (var property in obj.Properties())
					dictionary[property.Name] = Plain(property.Value);
				return dictionary;
			}
			if (token is JArray array)
			{
				var list = new List<object>();
				foreach (var item in array)
					list.Add(Plain(item));
				return list;
			}
			return ((JValue)token).Value;
		}
	}

	public static class JSON
	{
		/// <summary>
		/// Strings are kept as written (no date conversion).
		/// </summary>
		public static JSONNode Deserialize(string json)
		{
			using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return new JSONNode(JToken.ReadFrom(reader));
		}

		public static string Serialize(object obj, bool pretty)
		{
			return Serialize(obj, pretty, 2, ' ');
		}

		/// <summary>
		/// A JSONNode is written as it was parsed; any other object as Json.NET writes it by default.
		/// </summary>
		public static string Serialize(object obj, bool pretty, int indent, char indentChar)
		{
			var text = new StringWriter();
			using (var writer = new JsonTextWriter(text))
			{
				writer.Formatting = pretty ? Formatting.Indented : Formatting.None;
				writer.Indentation = indent;
				writer.IndentChar = indentChar;
				if (obj is JSONNode node)
					node.Token.WriteTo(writer);
				else
					JsonSerializer.Create().Serialize(writer, obj);
			}
			return text.ToString();
		}
	}
}
