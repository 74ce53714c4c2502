using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menus of the current scene: the MenuWindows under this object. One window is the current
/// menu; opening another covers it, and it waits in the cycle of windows behind (GoBack returns
/// to the last). A popup opens over the current menu.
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
    /// Raised when a menu starts opening, once it is the current menu or popup: the window it covers
    /// is then the last of the cycle.
    /// </summary>
    public event Action<MenuWindow> MenuOpen { add { menuOpen += value; } remove { menuOpen -= value; } }

    public event Action<MenuWindow> MenuOpened { add { menuOpened += value; } remove { menuOpened -= value; } }

    public event Action<MenuWindow> MenuClosed { add { menuClosed += value; } remove { menuClosed -= value; } }

    /// <summary>
    /// The bottom window of the cycle, open when the scene starts.
    /// </summary>
    public string startMenuName;

    /// <summary>
    /// The windows behind the current menu, the one it covered last.
    /// </summary>
    public readonly List<MenuWindow> WindowsCycle = new List<MenuWindow>();

    private readonly List<MenuWindow> popups = new List<MenuWindow>();

    public MenuWindow CurrentMenu { get; private set; }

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
        if (start != null && CurrentMenu != null)
        {
            // Menus opened while the scene loaded stay above it.
            WindowsCycle.Insert(0, start);
        }
        else if (start != null)
        {
            CurrentMenu = start;
            Show(start, false);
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
    /// A window covers the current one, which goes to the end of the cycle; an open menu is left as
    /// it is.
    /// </summary>
    public void OpenMenu(MenuWindow menu, bool animate = true)
    {
        if (menu.isPopup ? popups.Contains(menu) : menu == CurrentMenu)
        {
            return;
        }
        if (menu.isPopup)
        {
            popups.Add(menu);
        }
        else
        {
            WindowsCycle.Remove(menu);
            MenuWindow covered = CurrentMenu;
            CurrentMenu = menu;
            if (covered != null)
            {
                WindowsCycle.Add(covered);
                covered.Close(animate);
            }
        }
        Show(menu, animate);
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
    /// Closing the current menu shows the last window of the cycle. A popup stays the current popup
    /// until it has closed; a window's MenuClosed comes when the current menu has changed.
    /// </summary>
    public void CloseMenu(MenuWindow menu, bool animate = true)
    {
        if (menu == CurrentMenu)
        {
            CurrentMenu = WindowsCycle.LastOrDefault();
            if (CurrentMenu != null)
            {
                WindowsCycle.RemoveAt(WindowsCycle.Count - 1);
            }
            menu.Close(animate);
            if (CurrentMenu != null)
            {
                Show(CurrentMenu, animate);
            }
        }
        else if (popups.Contains(menu) || WindowsCycle.Remove(menu))
        {
            menu.Close(animate);
        }
    }

    /// <summary>
    /// Closes the top popup, or else the current menu.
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

    /// <summary>
    /// A closed popup is no longer counted when the listeners hear of it.
    /// </summary>
    internal void OnMenuClosed(MenuWindow menu)
    {
        popups.Remove(menu);
        if (menuClosed != null)
        {
            menuClosed(menu);
        }
    }
}
