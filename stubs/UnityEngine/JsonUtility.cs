// Stand-in for UnityEngine.JsonUtility on System.Text.Json: public fields only (no properties), numbers may come as strings and strings as numbers.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static JsonSerializerOptions s_Options;
		static JsonSerializerOptions s_Pretty;

		static JsonSerializerOptions Options(bool pretty)
		{
			if (s_Options == null)
			{
				s_Options = Make(false);
				s_Pretty = Make(true);
			}
			return pretty ? s_Pretty : s_Options;
		}

		static JsonSerializerOptions Make(bool pretty)
		{
			DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
			resolver.Modifiers.Add(delegate (JsonTypeInfo info)
			{
				if (info.Kind != JsonTypeInfoKind.Object) return;
				for (int i = info.Properties.Count - 1; i >= 0; i--)
				{
					MemberInfo m = info.Properties[i].AttributeProvider as MemberInfo;
					if (m is PropertyInfo) info.Properties.RemoveAt(i);
				}
			});
			JsonSerializerOptions o = new JsonSerializerOptions();
			// IncludeFields picks up public fields only, so private fields marked [SerializeField]
			// are left out here, unlike Unity's JsonUtility, which serializes them.
			o.IncludeFields = true;
			o.WriteIndented = pretty;
			o.NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals;
			o.TypeInfoResolver = resolver;
			o.Converters.Add(new LooseStringConverter());
			o.AllowTrailingCommas = true;
			o.ReadCommentHandling = JsonCommentHandling.Skip;
			return o;
		}

		// A string field also takes a number or a boolean.
		class LooseStringConverter : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
					case JsonTokenType.String: return reader.GetString();
					case JsonTokenType.Number: return System.Text.Encoding.UTF8.GetString(reader.ValueSpan);
					case JsonTokenType.True: return "true";
					case JsonTokenType.False: return "false";
					case JsonTokenType.Null: return null;
				}
				using (JsonDocument d = JsonDocument.ParseValue(ref reader)) return d.RootElement.GetRawText();
			}

			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value ?? "");
			}
		}

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonSerializer.Serialize(obj, obj.GetType(), Options(prettyPrint));
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Any target type is handed to System.Text.Json here, including arrays and primitives
			// at the top level, unlike Unity's FromJson, which requires the JSON to represent an
			// object type.
			return JsonSerializer.Deserialize(json, type, Options(false));
		}
	}
}
