// Stand-in for Unity UI (UnityEngine.UI) and TextMesh Pro: the controls keep the values the
// scripts and the host set; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public FontStyle fontStyle;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public bool isFocused { get; private set; }
        public void ActivateInputField() => isFocused = true;
        public void Select() => isFocused = true;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Stand-in for Unity's audio mixer; only imported by the scripts.</summary>
    public class AudioMixer : Object { }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    /// <summary>Stand-in for the navigation agent: walks straight toward its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public bool isStopped;
        public float speed = 3.5f;

        // Walks straight on and turns to face its way, as an agent does.
        internal void Move()
        {
            if (isStopped) return;
            Vector3 next = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime), way = next - transform.position;
            way.y = 0;
            if (way.sqrMagnitude > 0) transform.rotation = Quaternion.LookRotation(way);
            transform.position = next;
        }
    }
}
