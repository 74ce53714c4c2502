/*
 * Game item ids; StoreManager stores the player's star count under Stars.
 */
namespace IAP
{
	public enum GameItemID
	{
		Stars
	}
}
