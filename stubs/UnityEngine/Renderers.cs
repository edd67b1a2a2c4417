// Stands in for Unity (UnityEngine): renderers and UI roots. They draw nothing and only hold their
// values. Only the members that the scripts, the start and the tests call; not Unity's own code.
namespace UnityEngine
{
    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
    }

    public class TrailRenderer : Behaviour
    {
        public Color startColor = Color.white;
        public float widthMultiplier = 1;
    }

    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        internal Color startColor = Color.white;
        internal float startLifetime = 1, startSpeed = 1, startSize = 1;
        internal Burst[] bursts = new Burst[1];

        public MainModule main => new MainModule { system = this };
        public EmissionModule emission => new EmissionModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.startColor; set => system.startColor = value; }
            public float startLifetime { get => system.startLifetime; set => system.startLifetime = value; }
            public float startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
            public float startSize { get => system.startSize; set => system.startSize = value; }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;

            public void SetBurst(int index, Burst burst) => system.bursts[index] = burst;
        }

        public struct Burst
        {
            public float time;
            public float count;

            public Burst(float time, float count)
            {
                this.time = time;
                this.count = count;
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Only so that the scripts' using line resolves.</summary>
    public class Image : Behaviour { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only so that the scripts' using line resolves.</summary>
    public static class SceneManager { }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;

        public void SetText(string text) => this.text = text;
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }
}
