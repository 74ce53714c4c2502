/*
 * Shows this GameObject only while the level's gameplay type is listed in gameplayTypesEnabled,
 * checking once at startup and again on each change event.
 */
using UnityEngine;

public class ShowElementWithGameplayType : MonoBehaviour {

    public GameplayType[] gameplayTypesEnabled;

    /// <summary>
    /// Subscribing here instead of in OnEnable keeps the handler attached while the object is
    /// inactive, so it can show itself again.
    /// </summary>
    void Awake() {
        Settings.GameSettings.Instance.levelSettings.GameplayTypeChanged += HandleGameplayModeChanged;

        HandleGameplayModeChanged(Settings.GameSettings.Instance.levelSettings.GameplayType);
    }

    void OnDestroy() {
        Settings.GameSettings.Instance.levelSettings.GameplayTypeChanged -= HandleGameplayModeChanged;
    }

    void HandleGameplayModeChanged(GameplayType gameplayType) {
        SetObjectActive(gameplayType);
    }

    void SetObjectActive(GameplayType gameplayType) {
        bool show = false;

        foreach (GameplayType type in gameplayTypesEnabled) {
            if (gameplayType == type) {
                show = true;
                break;
            }
        }

        // An empty array hides the object for every gameplay type.
        if (show && !gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
        else if (!show && gameObject.activeSelf) {
            gameObject.SetActive(false);
        }
    }
}
