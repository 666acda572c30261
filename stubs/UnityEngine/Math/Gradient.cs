// Stand-in for UnityEngine.Gradient, GradientColorKey and GradientAlphaKey (Unity engine API).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set
            {
                var k = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
                m_ColorKeys = k;
            }
        }

        // Blends linearly between the keys around t; outside the keys the end key holds.
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                if (time <= m_ColorKeys[0].time) c = m_ColorKeys[0].color;
                else if (time >= m_ColorKeys[n - 1].time) c = m_ColorKeys[n - 1].color;
                else
                {
                    int i = 1;
                    while (m_ColorKeys[i].time < time) i++;
                    GradientColorKey a = m_ColorKeys[i - 1], b = m_ColorKeys[i];
                    float span = b.time - a.time;
                    c = Color.LerpUnclamped(a.color, b.color, span > 0f ? (time - a.time) / span : 1f);
                }
            }
            float alpha = 1f;
            n = m_AlphaKeys.Length;
            if (n > 0)
            {
                if (time <= m_AlphaKeys[0].time) alpha = m_AlphaKeys[0].alpha;
                else if (time >= m_AlphaKeys[n - 1].time) alpha = m_AlphaKeys[n - 1].alpha;
                else
                {
                    int i = 1;
                    while (m_AlphaKeys[i].time < time) i++;
                    GradientAlphaKey a = m_AlphaKeys[i - 1], b = m_AlphaKeys[i];
                    float span = b.time - a.time;
                    alpha = Mathf.LerpUnclamped(a.alpha, b.alpha, span > 0f ? (time - a.time) / span : 1f);
                }
            }
            c.a = alpha;
            return c;
        }
    }
}
