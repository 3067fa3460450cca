/*
 * Tints a particle effect by puzzle-piece colour and can switch it to a dimmed tint. Configure
 * must run first: it picks one of five inspector tints, with white for any other value, applies it
 * and precomputes the dimmed colour. Dim then only swaps between the two stored colours.
 */
using UnityEngine;
namespace DorlaRia
{
    public class TerminalJellyStateVFX : MonoBehaviour
    {
        public ParticleSystem Particles;

        public Color TintFirst;
        public Color TintSecond;
        public Color TintThird;
        public Color TintFourth;
        public Color TintFifth;

        private Color _color;
        private Color _dimColor;

        private Transform _cachedTransform;
        public Transform CachedTransform
        {
            // Fetches the transform on first access and reuses it afterwards.
            get { return (_cachedTransform ?? (_cachedTransform = this.gameObject.transform)); }
        }

        private void OnValidate()
        {
        }

        public void Configure(PuzzlePieceColor color, Color dimColor)
        {
            switch (color)
            {
                case PuzzlePieceColor.First:
                    _color = TintFirst;
                    break;
                case PuzzlePieceColor.Second:
                    _color = TintSecond;
                    break;
                case PuzzlePieceColor.Third:
                    _color = TintThird;
                    break;
                case PuzzlePieceColor.Fourth:
                    _color = TintFourth;
                    break;
                case PuzzlePieceColor.Fifth:
                    _color = TintFifth;
                    break;
                default:
                    _color = Color.white;
                    break;
            }
            Particles.startColor = _color;
            // Dimming multiplies channel by channel, e.g. tint (1, 0.5, 0, 1) with dim (0.5, 0.5,
            // 0.5, 1) gives (0.5, 0.25, 0, 1).
            _dimColor = new Color(
                _color.r * dimColor.r,
                _color.g * dimColor.g,
                _color.b * dimColor.b,
                _color.a * dimColor.a);
        }

        public void Dim(bool dimmed)
        {
            // Because startColor affects only newly emitted particles, the particle object is
            // deactivated before the colour changes and reactivated after it, rather than the
            // colour simply being set.
            Particles.gameObject.SetActive(false);
            Particles.startColor = (dimmed) ? _dimColor : _color;
            Particles.gameObject.SetActive(true);
        }
    }
}
