using UnityEngine;

/// <summary>
/// One menu of a scene, found by its object's name. Shown while not Closed; opening and closing
/// take transitionTime of real time unless done without animation.
/// </summary>
public class MenuWindow : MonoBehaviour
{
    public enum MenuState
    {
        Closed,
        Opening,
        Open,
        Closing
    }

    private const float transitionTime = 0.3f;

    /// <summary>
    /// A popup opens over the cycle of windows instead of into it.
    /// </summary>
    public bool isPopup;

    private float transitionEnd;

    public MenuState CurrentMenuState { get; private set; }

    internal void Open(bool animate)
    {
        gameObject.SetActive(true);
        CurrentMenuState = MenuState.Opening;
        Transition(animate);
    }

    internal void Close(bool animate)
    {
        if (CurrentMenuState == MenuState.Closed)
        {
            return;
        }
        CurrentMenuState = MenuState.Closing;
        Transition(animate);
    }

    private void Transition(bool animate)
    {
        transitionEnd = Time.realtimeSinceStartup + transitionTime;
        if (!animate)
        {
            FinishTransition();
        }
    }

    private void Update()
    {
        if (Time.realtimeSinceStartup >= transitionEnd)
        {
            FinishTransition();
        }
    }

    /// <summary>
    /// A closed menu built shown (so that its other components start) is hidden once they have.
    /// </summary>
    private void FinishTransition()
    {
        if (CurrentMenuState == MenuState.Closed)
        {
            gameObject.SetActive(false);
        }
        else if (CurrentMenuState == MenuState.Opening)
        {
            CurrentMenuState = MenuState.Open;
            MenuManager.Instance.OnMenuOpened(this);
        }
        else if (CurrentMenuState == MenuState.Closing)
        {
            CurrentMenuState = MenuState.Closed;
            gameObject.SetActive(false);
            MenuManager.Instance.OnMenuClosed(this);
        }
    }
}
