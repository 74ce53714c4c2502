// Stand-in for the plugin's remote parameter aliases: the names PluginManagerUtil looks up.
namespace Plugins.SweatShop.Valvitix.Agents.RemoteParamAliasAgent
{
	public enum RemoteParamName
	{
		FIRST_START_MENUS_SKIP,
		IN_REVIEW
	}
}
