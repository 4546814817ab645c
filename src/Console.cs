using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A line of text on the screen for the game's messages.
/// </summary>
public class Console : MonoBehaviour
{
    public static Console Instance { get; private set; }

    public Text Text;

    void Awake()
    {
        Instance = this;
    }

    public void Message(string text)
    {
        Text.text = text;
    }
}
