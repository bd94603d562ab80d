/*
 * Stand-in for JsonFx 1.x's static JSON API (JsonReader.Deserialize, JsonWriter.Serialize), built
 * over System.Text.Json.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

		/// <summary>
		/// Reads JSON into T: objects into public fields and settable properties (members the type
		/// lacks are skipped), dictionaries, lists and arrays; values into the member's type. Where
		/// the type says object, an object reads as Dictionary&lt;string,object&gt;, a number as int,
		/// long or double (the first that holds it), and an array as an array of its items' common
		/// type (object[] when they differ). Empty input gives default(T).
		/// </summary>
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrEmpty(value)) return default(T);
			using (JsonDocument document = JsonDocument.Parse(value, s_options))
				return (T)Read(document.RootElement, typeof(T));
		}

		private static object Read(JsonElement json, Type type)
		{
			if (type == typeof(object)) return Read(json);
			if (json.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsEnum)
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString(), true) : Enum.ToObject(type, json.GetInt64());
			if (type == typeof(string))
				return json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
			if (type.IsPrimitive || type == typeof(decimal))
				return Convert.ChangeType(Read(json), type, CultureInfo.InvariantCulture);
			if (type.IsArray)
			{
				Type itemType = type.GetElementType();
				object[] items = json.EnumerateArray().Select(item => Read(item, itemType)).ToArray();
				Array array = Array.CreateInstance(itemType, items.Length);
				Array.Copy(items, array, items.Length);
				return array;
			}
			Type dictionaryType = Generic(type, typeof(IDictionary<,>));
			if (dictionaryType != null)
			{
				Type[] args = dictionaryType.GetGenericArguments();
				IDictionary dictionary = (IDictionary)Activator.CreateInstance(type.IsInterface ? typeof(Dictionary<,>).MakeGenericType(args) : type);
				foreach (JsonProperty property in json.EnumerateObject())
					dictionary[Convert.ChangeType(property.Name, args[0], CultureInfo.InvariantCulture)] = Read(property.Value, args[1]);
				return dictionary;
			}
			Type listType = Generic(type, typeof(IEnumerable<>));
			if (listType != null)
			{
				Type itemType = listType.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type.IsInterface ? typeof(List<>).MakeGenericType(itemType) : type);
				foreach (JsonElement item in json.EnumerateArray()) list.Add(Read(item, itemType));
				return list;
			}
			object result = Activator.CreateInstance(type);
			foreach (JsonProperty property in json.EnumerateObject())
			{
				FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (field != null)
				{
					field.SetValue(result, Read(property.Value, field.FieldType));
					continue;
				}
				PropertyInfo member = type.GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
				if (member != null && member.CanWrite && member.GetIndexParameters().Length == 0)
					member.SetValue(result, Read(property.Value, member.PropertyType));
			}
			return result;
		}

		/// <summary>A value read with no type to go by.</summary>
		private static object Read(JsonElement json)
		{
			switch (json.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in json.EnumerateObject()) dictionary[property.Name] = Read(property.Value);
					return dictionary;
				case JsonValueKind.Array:
					object[] items = json.EnumerateArray().Select(Read).ToArray();
					Type itemType = items.Length > 0 && items.All(item => item != null && item.GetType() == items[0].GetType()) ? items[0].GetType() : typeof(object);
					Array array = Array.CreateInstance(itemType, items.Length);
					Array.Copy(items, array, items.Length);
					return array;
				case JsonValueKind.String:
					return json.GetString();
				case JsonValueKind.Number:
					int i;
					long l;
					if (json.TryGetInt32(out i)) return i;
					if (json.TryGetInt64(out l)) return l;
					return json.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		/// <summary>The closed form of the generic interface that type is or implements, or null.</summary>
		private static Type Generic(Type type, Type definition)
		{
			if (type.IsGenericType && type.GetGenericTypeDefinition() == definition) return type;
			return type.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == definition);
		}
	}

	public class JsonWriter
	{
		/// <summary>
		/// Writes JSON: dictionaries as objects, other collections as arrays, enums as their numbers,
		/// and other objects by their public fields and readable properties.
		/// </summary>
		public static string Serialize(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(writer, value);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter writer, object value)
		{
			if (value == null) { writer.WriteNullValue(); return; }
			// This stub writes an enum as its underlying number, while JsonFx's own JsonWriter
			// writes the enum's name as a string, so enum output here differs from the real
			// library.
			if (value is Enum) value = Convert.ToInt64(value);
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean: writer.WriteBooleanValue((bool)value); return;
				case TypeCode.String: case TypeCode.Char: writer.WriteStringValue(value.ToString()); return;
				case TypeCode.UInt64: writer.WriteNumberValue((ulong)value); return;
				case TypeCode.Single: writer.WriteNumberValue((float)value); return;
				case TypeCode.Double: writer.WriteNumberValue((double)value); return;
				case TypeCode.Decimal: writer.WriteNumberValue((decimal)value); return;
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
					writer.WriteNumberValue(Convert.ToInt64(value)); return;
			}
			if (value is IDictionary)
			{
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
					Write(writer, entry.Value);
				}
				writer.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				writer.WriteStartArray();
				foreach (object item in (IEnumerable)value) Write(writer, item);
				writer.WriteEndArray();
			}
			else
			{
				writer.WriteStartObject();
				foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					writer.WritePropertyName(field.Name);
					Write(writer, field.GetValue(value));
				}
				foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (!property.CanRead || property.GetIndexParameters().Length > 0) continue;
					writer.WritePropertyName(property.Name);
					Write(writer, property.GetValue(value));
				}
				writer.WriteEndObject();
			}
		}
	}
}
