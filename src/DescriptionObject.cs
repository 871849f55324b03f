using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed tooltip for a UI element: hovering its DescriptionHandler opens the shared description
/// popup with the entry given in Setup.
/// </summary>
public class DescriptionObject : MonoBehaviour
{
    [SerializeField] private DescriptionHandler descHandler;

    private readonly List<Description> descList = new List<Description>();

    public void Setup(Description description)
    {
        descList.Clear();
        descList.Add(description);
        descHandler.SetDescAction(OpenDescription);
    }

    private void OpenDescription()
    {
        SingletonPass<GameDataManager>.instance.DescManager.gameObject.SetActive(true);
        SingletonPass<GameDataManager>.instance.DescManager.OpenDescriptionPopup(descHandler, transform, descList);
    }
}
