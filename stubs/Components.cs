// A plain stand-in for Unity's built-in components: Sprite, SpriteRenderer, TextMesh, Collider, AudioClip,
// AudioSource, and the UI's Text, Image and Button (UnityEngine.UI). Nothing is drawn or heard;
// the state is kept so the host can show it.
using System.Collections.Generic;

namespace UnityEngine
{
    // Art is a name only.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Collider : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip oneShot) { }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Image image;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<System.Action> listeners = new List<System.Action>();

            public void AddListener(System.Action call) { listeners.Add(call); }

            public void Invoke()
            {
                foreach (System.Action call in listeners.ToArray()) call();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // Named by MainMenuManager's usings only.
    public static class SceneManager
    {
    }
}
