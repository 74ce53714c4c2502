using System;
using UnityEngine;

/// <summary>
/// Shown while the chosen mode is one of gameModesEnabled, as ShowElementWithGameplayType does with gameplay types.
/// </summary>
public class ShowElementWithGameMode : MonoBehaviour {

    public GameMode[] gameModesEnabled;

    void Awake() {
        Settings.GameSettings.Instance.levelSettings.GameModeChanged += HandleGameModeChanged;
        HandleGameModeChanged(Settings.GameSettings.Instance.levelSettings.GameMode);
    }

    void OnDestroy() {
        Settings.GameSettings.Instance.levelSettings.GameModeChanged -= HandleGameModeChanged;
    }

    void HandleGameModeChanged(GameMode gameMode) {
        gameObject.SetActive(Array.IndexOf(gameModesEnabled, gameMode) >= 0);
    }
}
