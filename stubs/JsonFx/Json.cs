// Stand-in for JsonFx 1.x (JsonFx.Json), handing the work on to Newtonsoft.Json with JsonFx's rules: public
// fields and public read-write properties are written and read, [JsonIgnore] members are skipped, enums are
// written by name, and an untyped read gives Dictionary<string, object> for objects, object[] for arrays,
// int (or long) for whole numbers, double for other numbers and plain strings for dates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnoreAttribute : Attribute
	{
	}

	public static class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonFxRules.Settings);
		}
	}

	public static class JsonReader
	{
		public static object Deserialize(string value)
		{
			using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(value)) { DateParseHandling = DateParseHandling.None })
			{
				return Untyped(JToken.ReadFrom(reader));
			}
		}

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		public static object Deserialize(string value, Type type)
		{
			return JsonConvert.DeserializeObject(value, type, JsonFxRules.Settings);
		}

		/// <summary>Converts a value (as an untyped read gives it) into the given type.</summary>
		public static object CoerceType(Type targetType, object value)
		{
			if (value == null) return null;
			JsonSerializer serializer = JsonSerializer.Create(JsonFxRules.Settings);
			return JToken.FromObject(value, serializer).ToObject(targetType, serializer);
		}

		static object Untyped(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties()) dict[property.Name] = Untyped(property.Value);
					return dict;
				case JTokenType.Array:
					return token.Select(Untyped).ToArray();
				case JTokenType.Integer:
					object number = ((JValue)token).Value;
					return number is long && (long)number >= int.MinValue && (long)number <= int.MaxValue ? (object)(int)(long)number : number;
				default:
					return ((JValue)token).Value;
			}
		}
	}

	class JsonFxRules : DefaultContractResolver
	{
		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new JsonFxRules(),
			DateParseHandling = DateParseHandling.None,
			Converters = { new StringEnumConverter() },
		};

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			foreach (MemberInfo member in objectType.GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) continue;
				PropertyInfo property = member as PropertyInfo;
				if (member is FieldInfo || (property != null && property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)) members.Add(member);
			}
			return members;
		}
	}
}
