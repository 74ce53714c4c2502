using System;

namespace AMPWF
{
    /// <summary>
    /// Shows the challenge's time to beat and the stats of the selected avatar; Play runs
    /// MultiplayerState.singlePlayerGameAction with it once it is bought or rented, otherwise the
    /// better-car popup offers it. Coins are taken through OnCanTakeCoins; a video ad grants only
    /// when watched to its end.
    /// </summary>
    public class ChooseAvatarWindowControl : WindowControl
    {
        public ChooseAvatarWindowView chooseAvatarWindowView;
        string selectedAvatar;
        string rentedAvatar;
        string videoVariant;
        Action videoReward;

        void Awake()
        {
            VideoAdRequest.VideoAdCycleCompleted += variant => EndVideo(variant, AMPWFHandler.OnVideoSuccess, true);
            VideoAdRequest.VideoAdCycleCanceled += variant => EndVideo(variant, AMPWFHandler.OnVideoCancelled, false);
            VideoAdRequest.VideoAdCycleFailed += variant => EndVideo(variant, AMPWFHandler.OnVideoFailed, false);
        }

        public void Show(Category category, bool singlePlayer, string topLineString)
        {
            Init();
            Show();
            selectedAvatar = AMPWFHandler.currentAvatar;
            chooseAvatarWindowView.ShowRentPopup(null);
            chooseAvatarWindowView.ShowChallenge(topLineString, singlePlayer ? AMPWFHandler.OnGetChallengeTimeToBeat(category.id, topLineString) : string.Empty);
            UpdateStats(selectedAvatar);
        }

        public void UpdateStats(string avatarId)
        {
            chooseAvatarWindowView.ShowStats(GetAvatarInfo(avatarId));
        }

        /// <summary>
        /// The avatar as the game has it now: bought and upgraded since the start included.
        /// </summary>
        AvatarInfo GetAvatarInfo(string avatarId)
        {
            AvatarInfo avatar = AMPWFHandler.Avatars.Find(a => a.avatarId == avatarId);
            avatar.Refresh();
            return avatar;
        }

        public void SelectAvatar(string avatarId)
        {
            selectedAvatar = avatarId;
            UpdateStats(avatarId);
        }

        /// <summary>
        /// A rented avatar drives this one game; the avatar driven before it stays the current one, and
        /// its vehicle is the game's again once the game is left for the menu.
        /// </summary>
        public void PlayButton()
        {
            AvatarInfo avatar = GetAvatarInfo(selectedAvatar);
            if (!avatar.purchased && selectedAvatar != rentedAvatar)
            {
                chooseAvatarWindowView.ShowRentPopup(selectedAvatar);
                AMPWFHandler.OnRentPopupShown(AMPWFHandler.currentAvatar, selectedAvatar);
                return;
            }
            string ownedAvatar = AMPWFHandler.currentAvatar;
            Garage.VehicleType ownedVehicle = Settings.GameSettings.Instance.levelSettings.VehicleType;
            AMPWFHandler.currentAvatar = selectedAvatar;
            MultiplayerState.singlePlayerGameAction();
            if (!avatar.purchased)
            {
                AMPWFHandler.currentAvatar = ownedAvatar;
                rentedAvatar = null;
                Action<string> giveBackVehicle = null;
                giveBackVehicle = scene =>
                {
                    if (scene == UnitySceneManager.MenuSceneName)
                    {
                        UnitySceneManager.LoadSceneFinished -= giveBackVehicle;
                        Settings.GameSettings.Instance.levelSettings.VehicleType = ownedVehicle;
                    }
                };
                UnitySceneManager.LoadSceneFinished += giveBackVehicle;
            }
        }

        /// <summary>
        /// The game hides the windows, so the window is still shown when it is told.
        /// </summary>
        public void BackButton()
        {
            AMPWFHandler.OnChooseAvatarBackButtonPressed();
            Hide();
        }

        public void BuyForCoinsButton()
        {
            string avatarId = selectedAvatar;
            AvatarInfo avatar = GetAvatarInfo(avatarId);
            AMPWFHandler.OnChooseAvatarBuyForCoinsPressed(avatarId);
            if (!avatar.purchased && AMPWFHandler.OnCanTakeCoins(avatar.price).Value)
            {
                AMPWFHandler.OnCarBought(avatarId);
                UpdateStats(avatarId);
            }
        }

        public void RentForAdButton()
        {
            AMPWFHandler.OnChooseAvatarRentForAdPressed(selectedAvatar);
            Rent();
        }

        /// <summary>
        /// Only a bought avatar below its top level is upgraded (its upgrade price is 0 otherwise).
        /// </summary>
        public void UpgradeForCoinsButton()
        {
            string avatarId = selectedAvatar;
            int price = GetAvatarInfo(avatarId).upgradePrice;
            AMPWFHandler.OnChooseAvatarUpgradeForCoinsPressed(avatarId);
            if (price > 0 && AMPWFHandler.OnCanTakeCoins(price).Value)
            {
                Upgrade(avatarId);
            }
        }

        public void UpgradeForAdButton()
        {
            string avatarId = selectedAvatar;
            AMPWFHandler.OnChooseAvatarUpgradeForAdPressed(avatarId);
            if (GetAvatarInfo(avatarId).upgradePrice > 0)
            {
                WatchVideo("UPGRADE_VEHICLE", () => Upgrade(avatarId));
            }
        }

        public void RentPopupRentForAdButton()
        {
            chooseAvatarWindowView.ShowRentPopup(null);
            AMPWFHandler.OnUpgradePopupRentForAdPressed(selectedAvatar);
            Rent();
        }

        /// <summary>
        /// The game sells the avatar in its own currency menus.
        /// </summary>
        public void RentPopupBuyForCoinsButton()
        {
            chooseAvatarWindowView.ShowRentPopup(null);
            AMPWFHandler.OnUpgradePopupBuyForCoinsPressed(selectedAvatar);
            AMPWFHandler.OnAvatarBuy(selectedAvatar);
        }

        void Rent()
        {
            string avatarId = selectedAvatar;
            WatchVideo("RENT_VEHICLE", () => rentedAvatar = avatarId);
        }

        void Upgrade(string avatarId)
        {
            AMPWFHandler.OnCarUpgraded(avatarId);
            AMPWFHandler.OnAvatarUpgrade(avatarId);
            UpdateStats(avatarId);
        }

        void WatchVideo(string variant, Action reward)
        {
            if (VideoAdRequest.IsVideoAdAvailable(VideoAdRequest.VideoAdVariant.AMPWF))
            {
                videoVariant = variant;
                videoReward = reward;
                AMPWFHandler.OnVideoCalled(variant);
                VideoAdRequest.ShowVideoAdOnly(VideoAdRequest.VideoAdVariant.AMPWF);
            }
        }

        /// <summary>
        /// A cancelled or failed ad grants nothing.
        /// </summary>
        void EndVideo(VideoAdRequest.VideoAdVariant variant, Action<string> raise, bool watched)
        {
            if (variant == VideoAdRequest.VideoAdVariant.AMPWF)
            {
                raise(videoVariant);
                if (watched)
                {
                    videoReward();
                }
            }
        }
    }
}
