using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace DataManagement
{
	/// <summary>
	/// Keeps objects as JSON documents under Application.persistentDataPath.
	/// </summary>
	public class DocsDataManager
	{
		/// <summary>
		/// The game's one JSON format: fields included, enums by name; a [System.Serializable] class
		/// keeps only its fields, as Unity's serializer does, and the properties marked [JsonInclude].
		/// </summary>
		public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SkipPropertiesOfSerializableTypes } }
		};

		private static void SkipPropertiesOfSerializableTypes(JsonTypeInfo typeInfo)
		{
			if (typeInfo.Kind == JsonTypeInfoKind.Object && typeInfo.Type.IsDefined(typeof(SerializableAttribute), false))
			{
				for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
				{
					if (typeInfo.Properties[i].AttributeProvider is PropertyInfo property && !property.IsDefined(typeof(JsonIncludeAttribute), false))
					{
						typeInfo.Properties.RemoveAt(i);
					}
				}
			}
		}

		protected void SaveData(string path, object data)
		{
			string fullPath = Path.Combine(Application.persistentDataPath, path);
			Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
			File.WriteAllText(fullPath, JsonSerializer.Serialize(data, data.GetType(), JsonOptions));
		}

		/// <summary>
		/// Returns null (default) when the document is missing or unreadable.
		/// </summary>
		protected T LoadData<T>(string path)
		{
			string fullPath = Path.Combine(Application.persistentDataPath, path);
			try
			{
				return JsonSerializer.Deserialize<T>(File.ReadAllText(fullPath), JsonOptions);
			}
			catch (IOException)
			{
				return default(T);
			}
			catch (JsonException)
			{
				return default(T);
			}
		}
	}
}
