using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton that fades a full-screen image to cover scene loads and unloads; later
/// duplicates destroy themselves.
/// </summary>
public class FadeSceneManager : MonoBehaviour
{
    public static FadeSceneManager Instance;

    [Header("UI")]
    [SerializeField] private Image fadeImage;       // 전체 화면을 덮는 이미지
    [SerializeField] private float defaultDuration = 0.30f;

    [Tooltip("전환 중 입력을 막고 싶으면 켜두세요")]
    [SerializeField] private bool blockRaycastWhileFading = true;

    private Coroutine fadeCoroutine;

    private void Awake()
    {
        // 싱글톤 보장
        if (Instance != null && Instance != this)
        {
            // A second copy, such as one in a reloaded scene, removes itself so only the first
            // instance survives loads.
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // 초기 알파
        if (fadeImage != null)
        {
            // Start fully transparent and let clicks through, so the overlay never hides or blocks
            // the first scene.
            Color c = fadeImage.color;
            c.a = 0f;
            fadeImage.color = c;
            fadeImage.raycastTarget = false;
        }
    }

    /// <summary>
    /// 지정 시간 동안 알파를 0 → 1로 올립니다. (검은 화면이 서서히 올라옴)
    /// </summary>
    public void FadeOut(float duration = -1f, System.Action onComplete = null)
    {
        if (duration < 0f) duration = defaultDuration;
        // Snaps to transparent black first, so a fade-out always starts from alpha 0 even if a
        // fade was halfway done.
        fadeImage.color = Color.clear;
        StartFade(targetAlpha: 1f, duration: duration, onComplete: onComplete);
    }

    /// <summary>
    /// 지정 시간 동안 알파를 1 → 0으로 내립니다. (검은 화면이 서서히 사라짐)
    /// </summary>
    public void FadeIn(float duration = -1f, System.Action onComplete = null)
    {
        if (duration < 0f) duration = defaultDuration;
        // Snaps to opaque black, so a fade-in always starts from alpha 1.
        fadeImage.color = Color.black;
        StartFade(targetAlpha: 0f, duration: duration, onComplete: onComplete);
    }

    private void StartFade(float targetAlpha, float duration, System.Action onComplete)
    {
        // Only one fade runs at a time; a stopped fade never calls its onComplete, so a loader
        // waiting on that callback would wait forever.
        if (fadeCoroutine != null) StopCoroutine(fadeCoroutine);
        fadeCoroutine = StartCoroutine(FadeRoutine(targetAlpha, duration, onComplete));
    }

    private IEnumerator FadeRoutine(float targetAlpha, float duration, System.Action onComplete)
    {
        if (fadeImage == null) yield break;

        // 전환 중 레이캐스트 차단
        if (blockRaycastWhileFading) fadeImage.raycastTarget = true;

        float startAlpha = fadeImage.color.a;
        float time = 0f;

        // With duration 0 the loop is skipped and the target alpha is set at once below.
        while (time < duration)
        {
            time += Time.deltaTime;
            // Clamp keeps the last frame from overshooting, e.g. time 0.33 over 0.30 gives t = 1.
            float t = Mathf.Clamp01(time / duration);
            float a = Mathf.Lerp(startAlpha, targetAlpha, t);

            Color c = fadeImage.color;
            c.a = a;
            fadeImage.color = c;

            yield return null;
        }

        // 마지막 값 보정
        var final = fadeImage.color;
        final.a = targetAlpha;
        fadeImage.color = final;

        // The screen keeps blocking input only while it stays opaque; after a fade to 0 clicks
        // pass through again.
        if (blockRaycastWhileFading)
            fadeImage.raycastTarget = (targetAlpha >= 0.99f);

        // Callback runs before the handle is cleared, so a fade started inside it is cleared too
        // when this coroutine finishes.
        onComplete?.Invoke();
        fadeCoroutine = null;
    }

    /// <summary>
    /// 새로운 Scene으로 넘어갈 때 페이드 아웃/인을 수행
    /// fadeOut : 화면이 어두워지는 시간(초) – 음수면 defaultDuration 사용
    /// fadeIn  : 다시 밝아지는 시간(초) – 음수면 defaultDuration 사용
    /// mode    : 교체 시 Single, 겹쳐 로드는 Additive
    /// beforeActivate : 새 Scene을 활성화하기 직전에 실행할 콜백(초기화 등에 사용)
    /// </summary>
    public void LoadSceneWithFade(string sceneName, float fadeOut = -1f, float fadeIn = -1f,
                                  LoadSceneMode mode = LoadSceneMode.Single,
                                  Action beforeActivate = null)
    {
        // Negative durations become defaultDuration here, so the coroutine always gets real times.
        StartCoroutine(Co_LoadSceneWithFade(sceneName,
            fadeOut < 0f ? defaultDuration : fadeOut,
            fadeIn < 0f ? defaultDuration : fadeIn,
            mode, beforeActivate));
    }

    /// <summary>
    /// 실제 비동기 로딩 + 페이드 진행 코루틴
    /// </summary>
    private IEnumerator Co_LoadSceneWithFade(string sceneName, float fadeOut, float fadeIn,
                                             LoadSceneMode mode, Action beforeActivate)
    {
        // 1) 먼저 화면을 어둡게 만든다.
        bool fadedOut = false;
        FadeOut(fadeOut, () => fadedOut = true);
        while (!fadedOut) yield return null;

        // 2) 씬을 비동기 로드(즉시 활성화하지 않고, 로딩만 마치도록 allowSceneActivation = false)
        AsyncOperation op = SceneManager.LoadSceneAsync(sceneName, mode);
        // Holding activation stops Unity switching scenes while the screen is still being
        // prepared; progress stops at 0.9 until this is set true.
        op.allowSceneActivation = false;

        // 로딩이 90%까지 오르면 Unity에서는 '로드 완료' 상태로 봅니다.
        while (op.progress < 0.9f)
            yield return null;

        // 3) 새로운 Scene 활성화를 앞두고 초기화 작업을 할 틈을 준다 (예: 데이터 세팅, 캐시 클린업 등)
        beforeActivate?.Invoke();

        // 4) 새 씬을 실제로 활성화
        op.allowSceneActivation = true;
        while (!op.isDone) yield return null;

        // 5) 다시 밝게 만든다.
        bool fadedIn = false;
        FadeIn(fadeIn, () => fadedIn = true);
        while (!fadedIn) yield return null;

        // 레이캐스트 차단을 켜두었다면 꺼준다.
        if (blockRaycastWhileFading && fadeImage != null)
            fadeImage.raycastTarget = false;
    }

    /// <summary>
    /// 현재 활성 씬을 다시 불러옵니다. (Restart에서 사용하기 편함)
    /// </summary>
    public void ReloadCurrentScene(float fadeOut = -1f, float fadeIn = -1f)
    {
        // Reloads by name, so the active scene must be one that can be loaded by its name.
        var name = SceneManager.GetActiveScene().name;
        LoadSceneWithFade(name, fadeOut, fadeIn, LoadSceneMode.Single);
    }

    /// <summary>
    /// Credits처럼 “겹쳐서” 열고 끝나면 닫는 연출이 필요할 때.
    /// </summary>
    public void LoadAdditiveWithFade(string sceneName, float fadeOut = -1f, float fadeIn = -1f,
                                     Action beforeActivate = null)
    {
        // With Additive the current scene stays loaded, and the overlay scene must later be closed
        // with UnloadAdditiveWithFade.
        LoadSceneWithFade(sceneName, fadeOut, fadeIn, LoadSceneMode.Additive, beforeActivate);
    }

    /// <summary>
    /// 추가(Additive)로 로드했던 씬을 페이드와 함께 언로드합니다.
    /// </summary>
    public void UnloadAdditiveWithFade(string sceneName, float fadeOut = -1f, float fadeIn = -1f)
    {
        StartCoroutine(Co_UnloadAdditive(sceneName,
            fadeOut < 0f ? defaultDuration : fadeOut,
            fadeIn < 0f ? defaultDuration : fadeIn));
    }

    /// <summary>
    /// The scene is released only while the screen is fully dark, so the removal is never visible.
    /// </summary>
    private IEnumerator Co_UnloadAdditive(string sceneName, float fadeOut, float fadeIn)
    {
        // 화면을 서서히 어둡게
        bool fadedOut = false;
        FadeOut(fadeOut, () => fadedOut = true);
        while (!fadedOut) yield return null;

        // 씬을 릴리스(언로드)
        AsyncOperation op = SceneManager.UnloadSceneAsync(sceneName);
        while (!op.isDone) yield return null;

        // 다시 밝게
        bool fadedIn = false;
        FadeIn(fadeIn, () => fadedIn = true);
        while (!fadedIn) yield return null;
    }
}
