// Stand-in for the game engine's TextAsset, which can't be had here: a plain class to derive from.
namespace UnityEngine
{
    public class TextAsset
    {
    }
}
