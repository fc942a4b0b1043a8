// Stand-in for what Unity draws and plays: sprites, renderers, the camera, animators and audio. Nothing is drawn;
// a sound played is written as a line.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public float pixelsPerUnit = 100;

        /// <summary>The pivot is given from 0 to 1 across the rect.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
                return new Bounds(new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0), size);
            }
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);

        /// <summary>A 1080 x 1920 screen at 100 pixels a unit, centred on the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) * 100 + 540, (position.y - c.y) * 100 + 960, position.z - c.z);
        }
    }

    /// <summary>
    /// Keeps its parameters; there are no clips, but the scene may give it the events its clips would fire.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<(string parameter, bool value, float seconds, string function)> clipEvents = new List<(string, bool, float, string)>();
        public int playingState { get; private set; } = -1;

        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            foreach (var e in clipEvents.Where(e => e.parameter == name && e.value == value))
            {
                Engine.Schedule(this, e.seconds, () => gameObject.components.ToList().ForEach(c => Engine.Send(c, e.function)));
            }
        }

        public void Play(int stateNameHash) => playingState = stateNameHash;
        public void StopPlayback() => playingState = -1;

        /// <summary>Stand-in only: the clip that runs when parameter is set to value calls function at its end.</summary>
        public void AddClipEvent(string parameter, bool value, float seconds, string function) => clipEvents.Add((parameter, value, seconds, function));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        public void Play()
        {
            if (!mute && enabled && gameObject.activeInHierarchy)
            {
                Engine.Log("[sound] " + (clip != null ? clip.name : name));
            }
        }

        public void Stop() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class UnityEvent
    {
        [System.NonSerialized]
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(c => Engine.Guard(() => c()));
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
