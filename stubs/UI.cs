// Stand-in for Unity's UI: a text keeps what it is given.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}
