// Stand-in for the plugin's remote parameters: read from the JSON object file <persistentDataPath>/RemoteParams.json, e.g. {"FIRST_START_MENUS_SKIP": true, "SUCCESS_LEVELS_RATE_POPUP": [2]};
// the given default when the file or the key is missing.
using System.IO;
using System.Linq;
using System.Text.Json;
using Plugins.SweatShop.Valvitix.Agents.RemoteParamAliasAgent;
using UnityEngine;

public static class PluginManagerUtil
{
	public static bool GetRemoteParamBool(RemoteParamName name, bool defaultValue)
	{
		JsonElement value;
		return Find(name.ToString(), out value) ? value.GetBoolean() : defaultValue;
	}

	public static int[] GetRemoteParamIntArray(string key)
	{
		JsonElement value;
		return Find(key, out value) ? value.EnumerateArray().Select(e => e.GetInt32()).ToArray() : null;
	}

	static bool Find(string key, out JsonElement value)
	{
		value = default(JsonElement);
		string path = Path.Combine(Application.persistentDataPath, "RemoteParams.json");
		return File.Exists(path) && JsonDocument.Parse(File.ReadAllText(path)).RootElement.TryGetProperty(key, out value);
	}
}
