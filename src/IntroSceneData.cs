/*
 * Holds the inspector-assigned background images, object images and effect sounds for one intro
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroSceneData : MonoBehaviour
{
    [Header("연출 구성 요소")]
    public Image[] backgroundImg;
    public Image[] objectImg;
    public AudioClip[] vfxSnd;
}
