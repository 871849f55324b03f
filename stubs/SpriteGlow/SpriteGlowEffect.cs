// Stand-in for the SpriteGlow package's component (SpriteGlow.SpriteGlowEffect): holds its glow settings.
using UnityEngine;

namespace SpriteGlow
{
    public class SpriteGlowEffect : MonoBehaviour
    {
        public Color GlowColor { get; set; } = Color.white;
        public float GlowBrightness { get; set; } = 2f;
    }
}
