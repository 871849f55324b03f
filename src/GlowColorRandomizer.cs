/*
 * Gives the sprite glow a random colour and a brightness between 2 and 4 every time the object is
 * enabled, and turns the glow off on disable.
 */
using SpriteGlow;
using Unity.VisualScripting;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteGlowEffect))]
public class GlowColorRandomizer : MonoBehaviour
{
    private SpriteGlowEffect spriteGlow;

    private void Awake()
    {
        spriteGlow = GetComponent<SpriteGlowEffect>();
    }

    private void OnEnable()
    {
        spriteGlow.enabled = true;
        spriteGlow.GlowColor = Random.ColorHSV();
        spriteGlow.GlowBrightness = Random.Range(2f, 4f);
    }

    private void OnDisable()
    {
        spriteGlow.enabled = false;
    }
}
