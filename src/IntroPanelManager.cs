/*
 * Runs an intro sequence. Enabling the object hides the cursor, clears the text, replaces the
 * music with the intro track and shows the title for the current language. PlayMsg, PlaySnd and
 * NextScene move the sequence forward by number or by an animator trigger. SkipIntro and
 * FinishIntro end it by fading, switching to title music and disabling the object. IsIntro reads a
 * flag that is set on enable and cleared by SkipIntro.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Playables;

public class IntroPanelManager : MonoBehaviour
{
    [Header("인트로 공통 리소스")]

    [SerializeField]
    bool isIntro;
    [SerializeField]
    Image introFGImg;
    [SerializeField]
    IntroSkipBtn introSkipBtn;

    [Header("인트로 텍스트")]

    [SerializeField]
    TextMeshProUGUI introTxt;
    [TextArea]
    [SerializeField]
    string[] introMsg;

    [Header("인트로 사운드")]
    [SerializeField]
    AudioClip introBGM;
    [SerializeField]
    AudioClip[] introSnd;

    [Header("인트로 씬 오브젝트")]
    [SerializeField]
    GameObject[] introScene;

    [Header("인트로 애니메이션")]
    [SerializeField]
    Animator introAnimator;

    [Header("인트로 타이틀")]
    [SerializeField]
    GameObject[] introTitles;

    public bool IsIntro
    {
        get { return isIntro; }
    }

    void Start()
    {
        // The skip handler is assigned in Start, so the button must already be referenced before
        // the first frame.
        introSkipBtn.onSkip = () =>
        {
            Debug.Log("인트로 스킵!");
            SkipIntro();
        };
    }

    private void OnEnable()
    {
        isIntro = true;
        Cursor.visible = false;
        introTxt.text = "";

        // If no Animator is assigned in the inspector, this falls back to one on the same object,
        // which NextScene needs.
        if (!introAnimator)
            introAnimator = GetComponent<Animator>();

        // The current track is released first so the intro music replaces it rather than playing
        // alongside it.
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(introBGM, 1.0f);

        ChangeIntroTitle();
    }

    public void PlayMsg(int value)
    {
        // The message comes from the localization table by number. For example, 3 looks up
        // "Intro/Intro_Msg_3".
        introTxt.text = I2.Loc.LocalizationManager.GetTranslation($"Intro/Intro_Msg_{value}");
    }

    public void PlaySnd(int value)
    {
        // The value indexes introSnd directly. A number outside the array throws.
        AudioController.PlaySound(introSnd[value], 1.0f, 0);
    }

    public void NextScene()
    {
        introAnimator.SetTrigger("NextStep");
    }

    public void SkipIntro()
    {
        isIntro = false;
        Cursor.visible = true;
        // Every scene object is turned off, and then only the first is turned back on, so the
        // scene resets to its opening state.
        for (int i = 0; i < introScene.Length; i++) 
        {
            introScene[i].SetActive(false);    
        }
        introScene[0].SetActive(true);

        // On a first viewing this hands off to CreateFirstData and returns early. The panel stays
        // active, and there is no fade or music change here.
        if (!GameDataManager.instance.PublicData.isViewIntro)
        {
            GameDataManager.instance.CreateFirstData();
            return;
        }

        FadeSceneManager.Instance.FadeIn(1, null);
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.titleMusic, 0.8f);
        gameObject.SetActive(false);
    }

    public void FinishIntro()
    {
        // This does the same fade, music switch and deactivation as the later branch of SkipIntro.
        FadeSceneManager.Instance.FadeIn(1, null);
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.titleMusic, 0.8f);
        gameObject.SetActive(false);
    }

    void ChangeIntroTitle()
    {
        // introTitles needs at least two entries. Index 1 is shown for Korean and index 0 for
        // every other language.
        if (I2.Loc.LocalizationManager.CurrentLanguage == "Korean")
        {
            introTitles[0].SetActive(false);
            introTitles[1].SetActive(true);
        }
        else
        {
            introTitles[0].SetActive(true);
            introTitles[1].SetActive(false);
        }
    }

    public void SetAlpha(Component uiComponent, float alpha)
    {
        if (uiComponent is Image img)
        {
            // Color is a struct, so it is copied, its alpha is changed and it is assigned back.
            // Component types other than these three are left untouched.
            var color = img.color;
            color.a = alpha;
            img.color = color;
        }
        else if (uiComponent is Text text)
        {
            var color = text.color;
            color.a = alpha;
            text.color = color;
        }
        else if (uiComponent is TextMeshProUGUI tmp)
        {
            var color = tmp.color;
            color.a = alpha;
            tmp.color = color;
        }
    }
}
