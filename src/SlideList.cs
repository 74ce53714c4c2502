using System;
using UnityEngine;

/// <summary>
/// A row of ListElements slid sideways; the element nearest the centre has focus. Sliding left
/// (negative x) moves on, so the current element comes as a negative index.
/// </summary>
public class SlideList : MonoBehaviour
{
    public ListElement[] elements;
    public float elementWidth = 1f;

    public event Action<ListElement> FocusChange;

    void Awake()
    {
        elements = GetComponentsInChildren<ListElement>(true);
    }

    public int CalculateCurrentElement()
    {
        return Mathf.RoundToInt(transform.localPosition.x / elementWidth);
    }

    /// <summary>
    /// Slides the list by offset, kept between its first and last element, as a drag does.
    /// </summary>
    public void Slide(float offset)
    {
        int current = CalculateCurrentElement();
        float x = Mathf.Clamp(transform.localPosition.x + offset, -(elements.Length - 1) * elementWidth, 0f);
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        if (CalculateCurrentElement() != current)
        {
            OnFocusChange(elements[Mathf.Abs(CalculateCurrentElement())]);
        }
    }

    void OnFocusChange(ListElement element)
    {
        if (FocusChange != null)
        {
            FocusChange(element);
        }
    }
}
