using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Conversion
{
	/// <summary>
	/// JSON の変換. Decoded values are Dictionary&lt;string, object&gt;, List&lt;object&gt;, long,
	/// double, bool, string and null. Encode is deterministic: object keys are written in ordinal
	/// order, so equal contents give equal text (UserData hashes it).
	/// </summary>
	public static class Json
	{
		/// <summary>
		/// The first JSON value of text; null when text is not JSON. What follows that value (such as
		/// the zero padding of a decrypted reply) is ignored.
		/// </summary>
		public static object Decode(string json)
		{
			if (string.IsNullOrEmpty(json)) {
				return null;
			}
			try {
				using (var reader = new JsonTextReader(new StringReader(json))) {
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					if (!reader.Read()) {
						return null;
					}
					return ReadValue(reader);
				}
			} catch (JsonException) {
				return null;
			}
		}

		/// <summary>
		/// Dictionaries (any IDictionary) become objects, other collections arrays; enums are written as
		/// their number and DateTime as "yyyy-MM-dd HH:mm:ss".
		/// </summary>
		public static string Encode(object value)
		{
			var sb = new StringBuilder();
			WriteValue(sb, value);
			return sb.ToString();
		}

		private static object ReadValue(JsonTextReader reader)
		{
			switch (reader.TokenType) {
			case JsonToken.StartObject:
				var dict = new Dictionary<string, object>();
				while (reader.Read() && reader.TokenType != JsonToken.EndObject) {
					string key = (string)reader.Value;
					reader.Read();
					dict[key] = ReadValue(reader);
				}
				return dict;
			case JsonToken.StartArray:
				var list = new List<object>();
				while (reader.Read() && reader.TokenType != JsonToken.EndArray) {
					list.Add(ReadValue(reader));
				}
				return list;
			case JsonToken.Null:
			case JsonToken.Undefined:
				return null;
			default:
				// Integer (long), Float (double), String, Boolean.
				return reader.Value;
			}
		}

		private static void WriteValue(StringBuilder sb, object value)
		{
			if (value == null) {
				sb.Append("null");
			} else if (value is string) {
				WriteString(sb, (string)value);
			} else if (value is bool) {
				sb.Append((bool)value ? "true" : "false");
			} else if (value is IDictionary) {
				WriteObject(sb, (IDictionary)value);
			} else if (value is IEnumerable) {
				WriteArray(sb, (IEnumerable)value);
			} else if (value is char) {
				WriteString(sb, value.ToString());
			} else if (value is Enum) {
				sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
			} else if (value is float) {
				sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is double) {
				sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
			} else if (value is DateTime) {
				WriteString(sb, ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
			} else if (value is sbyte || value is byte || value is short || value is ushort || value is int
				|| value is uint || value is long || value is ulong || value is decimal) {
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			} else {
				WriteString(sb, value.ToString());
			}
		}

		private static void WriteObject(StringBuilder sb, IDictionary dict)
		{
			var entries = new List<KeyValuePair<string, object>>(dict.Count);
			foreach (DictionaryEntry entry in dict) {
				entries.Add(new KeyValuePair<string, object>(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), entry.Value));
			}
			entries.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));

			sb.Append('{');
			for (int i = 0; i < entries.Count; i++) {
				if (i > 0) sb.Append(',');
				WriteString(sb, entries[i].Key);
				sb.Append(':');
				WriteValue(sb, entries[i].Value);
			}
			sb.Append('}');
		}

		private static void WriteArray(StringBuilder sb, IEnumerable items)
		{
			sb.Append('[');
			bool first = true;
			foreach (var item in items) {
				if (!first) sb.Append(',');
				first = false;
				WriteValue(sb, item);
			}
			sb.Append(']');
		}

		private static void WriteString(StringBuilder sb, string text)
		{
			sb.Append('"');
			foreach (char c in text) {
				switch (c) {
				case '"':	sb.Append("\\\""); break;
				case '\\':	sb.Append("\\\\"); break;
				case '\b':	sb.Append("\\b"); break;
				case '\f':	sb.Append("\\f"); break;
				case '\n':	sb.Append("\\n"); break;
				case '\r':	sb.Append("\\r"); break;
				case '\t':	sb.Append("\\t"); break;
				default:
					if (c < ' ') {
						sb.Append("\\u").Append(((int)c).ToString("x4"));
					} else {
						sb.Append(c);
					}
					break;
				}
			}
			sb.Append('"');
		}
	}
}
