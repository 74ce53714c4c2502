using System.IO;
using System.Text.Json;
using UnityEngine;

namespace DataManagement
{
	/// <summary>
	/// Keeps objects as JSON documents under Application.persistentDataPath.
	/// </summary>
	public class DocsDataManager
	{
		protected static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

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
