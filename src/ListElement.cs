using UnityEngine;

/// <summary>
/// One element of a SlideList; the list collects them from its children.
/// </summary>
public class ListElement : MonoBehaviour
{
}
