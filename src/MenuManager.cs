using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menus of the current scene: the MenuWindows under this object. A window opens into the cycle
/// (only the top one shows; GoBack returns to the one under it), a popup opens over it.
/// Each scene has its own manager; listeners subscribe once at start, so the events are kept for
/// the whole run.
/// </summary>
public class MenuManager : MonoBehaviour
{
    private static MenuManager instance;

    /// <summary>
    /// Found in the scene when asked for before this manager's Awake (the start object initialises
    /// first). While a scene unloads the last manager is kept, so handlers can still be removed.
    /// </summary>
    public static MenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                MenuManager found = FindObjectOfType<MenuManager>();
                if (found != null)
                {
                    instance = found;
                }
            }
            return instance;
        }
    }

    private static Action<MenuWindow> menuOpen;

    private static Action<MenuWindow> menuOpened;

    private static Action<MenuWindow> menuClosed;

    /// <summary>
    /// Raised when a menu starts opening, before the cycle changes.
    /// </summary>
    public event Action<MenuWindow> MenuOpen { add { menuOpen += value; } remove { menuOpen -= value; } }

    public event Action<MenuWindow> MenuOpened { add { menuOpened += value; } remove { menuOpened -= value; } }

    public event Action<MenuWindow> MenuClosed { add { menuClosed += value; } remove { menuClosed -= value; } }

    /// <summary>
    /// The bottom window of the cycle, open when the scene starts.
    /// </summary>
    public string startMenuName;

    public readonly List<MenuWindow> WindowsCycle = new List<MenuWindow>();

    private readonly List<MenuWindow> popups = new List<MenuWindow>();

    public MenuWindow CurrentMenu
    {
        get { return WindowsCycle.LastOrDefault(); }
    }

    public MenuWindow CurrentPopupMenu
    {
        get { return popups.LastOrDefault(); }
    }

    public int OpenPopups
    {
        get { return popups.Count; }
    }

    public int WindowsInCycle
    {
        get { return WindowsCycle.Count; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        MenuWindow start = GetMenu(startMenuName);
        if (start != null)
        {
            // Menus opened while the scene loaded stay above it.
            WindowsCycle.Insert(0, start);
            if (CurrentMenu == start)
            {
                Show(start, false);
            }
        }
    }

    /// <summary>
    /// Returns null when this scene has no such menu.
    /// </summary>
    public MenuWindow GetMenu(string menuName)
    {
        return GetComponentsInChildren<MenuWindow>(true).FirstOrDefault(m => m.name == menuName);
    }

    public void OpenMenu(string menuName, bool animate = true)
    {
        MenuWindow menu = GetMenu(menuName);
        if (menu != null)
        {
            OpenMenu(menu, animate);
        }
    }

    /// <summary>
    /// A window covers the current one, which stays in the cycle; an open menu is left as it is.
    /// </summary>
    public void OpenMenu(MenuWindow menu, bool animate = true)
    {
        if (menu.isPopup ? popups.Contains(menu) : menu == CurrentMenu)
        {
            return;
        }
        OnMenuOpen(menu);
        if (menu.isPopup)
        {
            popups.Add(menu);
        }
        else
        {
            if (CurrentMenu != null)
            {
                CurrentMenu.Close(animate);
            }
            WindowsCycle.Remove(menu);
            WindowsCycle.Add(menu);
        }
        menu.Open(animate);
    }

    public void CloseMenu(string menuName, bool animate = true)
    {
        MenuWindow menu = GetMenu(menuName);
        if (menu != null)
        {
            CloseMenu(menu, animate);
        }
    }

    /// <summary>
    /// Closing the top window of the cycle shows the one under it. A popup stays the current popup
    /// until it has closed.
    /// </summary>
    public void CloseMenu(MenuWindow menu, bool animate = true)
    {
        bool wasCurrent = menu == CurrentMenu;
        if (popups.Contains(menu) || WindowsCycle.Remove(menu))
        {
            menu.Close(animate);
            if (wasCurrent && CurrentMenu != null)
            {
                Show(CurrentMenu, animate);
            }
        }
    }

    /// <summary>
    /// Closes the top popup, or else the top window of the cycle.
    /// </summary>
    public void GoBack(bool animate = true)
    {
        MenuWindow top = popups.Count > 0 ? CurrentPopupMenu : CurrentMenu;
        if (top != null)
        {
            CloseMenu(top, animate);
        }
    }

    private void Show(MenuWindow menu, bool animate)
    {
        OnMenuOpen(menu);
        menu.Open(animate);
    }

    private void OnMenuOpen(MenuWindow menu)
    {
        if (menuOpen != null)
        {
            menuOpen(menu);
        }
    }

    internal void OnMenuOpened(MenuWindow menu)
    {
        if (menuOpened != null)
        {
            menuOpened(menu);
        }
    }

    internal void OnMenuClosed(MenuWindow menu)
    {
        if (menuClosed != null)
        {
            menuClosed(menu);
        }
        popups.Remove(menu);
    }
}
