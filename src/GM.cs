/*
 * Lets a UI button switch post-processing on and off by toggling the global volume object and the
 * URP camera's renderPostProcessing flag together.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using TMPro;
using UnityEngine.UI;

public class GM : MonoBehaviour
{
    [SerializeField] private Camera _mainCamera;
    [SerializeField] private GameObject _globalVolume;

    [SerializeField] private TextMeshProUGUI _fpsText;

    [SerializeField] private Button _postProcessingBtn;


    private void Start()
    {
        _postProcessingBtn.onClick.AddListener(OnClickPostProcessingButton);
    }

    private void OnClickPostProcessingButton()
    {
        // The volume's activeSelf decides the direction, so the camera flag always follows the
        // volume state.
        if (_globalVolume.activeSelf)
        {
            _globalVolume.SetActive(false);
            _mainCamera.GetUniversalAdditionalCameraData().renderPostProcessing = false;
        }
        else
        {
            _globalVolume.SetActive(true);
            _mainCamera.GetUniversalAdditionalCameraData().renderPostProcessing = true;
        }
    }
}
