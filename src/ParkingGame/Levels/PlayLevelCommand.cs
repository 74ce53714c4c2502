namespace ParkingGame.Levels
{
	/// <summary>
	/// A level button's command after its SetLevelNameCommand: plays the level just chosen, or offers to unlock it.
	/// </summary>
	public class PlayLevelCommand : ButtonCommand
	{
		protected override void HandlePressed(Button button)
		{
			base.HandlePressed(button);
			UnlockLevel.Instance.PlayChosenLevel();
		}
	}
}
