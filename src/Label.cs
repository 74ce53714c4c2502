using UnityEngine;

/// <summary>
/// The game's own text widget.
/// </summary>
public class Label : MonoBehaviour
{
    public string Text;
}
