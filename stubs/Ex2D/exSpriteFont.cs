// Stand-in for ex2D's exSpriteFont (a sprite text renderer): keeps its text; Commit draws nothing.
using UnityEngine;

public class exSpriteFont : MonoBehaviour
{
    public string text;

    public void Commit()
    {
    }
}
