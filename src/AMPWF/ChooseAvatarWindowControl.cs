namespace AMPWF
{
    /// <summary>
    /// Single-player mode shows the challenge's time to beat and Play runs
    /// MultiplayerState.singlePlayerGameAction; otherwise Play starts the ranking game.
    /// </summary>
    public class ChooseAvatarWindowControl : WindowControl
    {
        public ChooseAvatarWindowView chooseAvatarWindowView;
        bool singlePlayer;

        public void Show(Category category, bool singlePlayer, string topLineString)
        {
            Init();
            Show();
            this.singlePlayer = singlePlayer;
            chooseAvatarWindowView.ResumeAndShow();
            chooseAvatarWindowView.ShowChallenge(topLineString, singlePlayer ? AMPWFHandler.OnGetChallengeTimeToBeat(category.id, topLineString) : string.Empty);
            UpdateStats(AMPWFHandler.currentAvatar);
        }

        public void UpdateStats(string avatarId)
        {
            chooseAvatarWindowView.ShowStats(AMPWFHandler.Avatars.Find(a => a.avatarId == avatarId));
        }

        public void SelectAvatar(string avatarId)
        {
            AMPWFHandler.currentAvatar = avatarId;
            UpdateStats(avatarId);
        }

        public void PlayButton()
        {
            if (singlePlayer)
            {
                MultiplayerState.singlePlayerGameAction();
            }
            else
            {
                Hide();
                AMPWFHandler.StartChallengeGame(true);
            }
        }

        public void BackButton()
        {
            Hide();
            AMPWFHandler.OnChooseAvatarBackButtonPressed();
        }
    }
}
