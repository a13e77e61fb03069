// Stand-in for the Unity engine's assets and UI (UnityEngine, UnityEngine.UI, UnityEngine.Events):
// sprites, textures and text assets are plain holders; nothing is drawn.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class TextAsset : Object
    {
        private readonly string _text;
        public TextAsset(string text) { _text = text; }
        public string text { get { return _text; } }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>
    /// Unlike Unity's Button, this one has no onClick event and never raises clicks.
    /// </summary>
    public class Button : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
