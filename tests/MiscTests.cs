/*
 * Exercises the audio controller, the Steam fallbacks, the post-processing toggle, the bow and
 * arrow, the player's bow animation, weapon swapping and screen fitting against the test host. The
 * shared helpers do four jobs: reset the audio controller's statics before each Init, drive the
 * mouse one frame at a time, build characters, and wire a Player the way the battle scene holds
 * it. Most tests advance Host frames so that Update, fades and timers can run, then read private
 * state back through reflection. The resolution test restores 1920 by 1080 because the Mouse calls
 * treat its centre (960, 540) as the world origin.
 */
using System.Collections.Generic;
using System.Linq;
using AYellowpaper.SerializedCollections;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class MiscTests : GameTest
{
    /// <summary>
    /// The length decides when a playing clip ends in the tests that wait on it, and the name is
    /// how Playing finds its source.
    /// </summary>
    static AudioClip Clip(string name, float length = 1f) => new AudioClip { name = name, length = length };

    /// <summary>The boot's audio start (GameDataManager.Start): a fresh controller Init with the settings asset.</summary>
    static GameObject InitAudio(Music music = null)
    {
        // Clearing the singleton and the init flag lets Init run again in each test; otherwise it
        // logs that a controller already exists and adds no sources, as
        // AudioInitGuardsAndNullClips shows.
        SetStatic(typeof(AudioController), "audioController", null);
        SetStatic(typeof(AudioController), "initCheck", false);
        // These statics keep their volumes between tests, so all four are reset to 1, and each
        // expected volume then depends only on the values the test itself sets.
        foreach (var f in new[] { "volume", "backgroundVolume", "effectVolume", "buttonVolume" })
            SetStatic(typeof(AudioController), f, 1f);
        // Init adds the controller's audio sources to this object, four of them at the start.
        var target = new GameObject("GameDataManager");
        new AudioController().Init(AudioSettingsOf(music), target);
        return target;
    }

    /// <summary>
    /// Single throws unless exactly one source on the target is playing the named clip, so it also
    /// catches duplicate playback.
    /// </summary>
    static AudioSource Playing(GameObject target, string clip)
        => target.GetComponents<AudioSource>().Single(s => s.isPlaying && s.clip.name == clip);

    /// <summary>
    /// Input is read during the frame, so each call sets the position and the left button and then
    /// advances one frame for Update to see them.
    /// </summary>
    static void Mouse(float x, float y, bool down)
    {
        Input.mousePosition = new Vector3(x, y, 0f);
        Input.SetMouseButton(0, down);
        Host.Frame();
    }

    static PlayerCharacterSO Character(string name, int maxHp, int damage)
    {
        // The name prefixes the prefab names, which later assertions check through
        // player.Graphics.name.
        var graphics = Host.Prefab(name, typeof(Animator), typeof(SpriteRenderer), typeof(CharacterGraphics));
        Set(graphics.GetComponent<CharacterGraphics>(), "animator", graphics.GetComponent<Animator>());
        // The damage is read back through WeaponBehavior.WeaponData.Damage to tell the two
        // characters' weapons apart.
        var data = new BaseWeaponData();
        Set(data, "damage", damage);
        Set(data, "defaultDragEffectSet", new SingleEffectSet());
        Set(data, "defaultDeckEffectSet", new SingleEffectSet());
        var weapon = Asset<WeaponSO>(w => Set(w, "weaponData", data));
        weapon.weaponBehavior = Host.Prefab(name + " Bow", typeof(BowWeaponBehavior)).GetComponent<BowWeaponBehavior>();
        return CharacterOf(maxHp, configure: c =>
        {
            Set(c, "graphicsPrefab", graphics.GetComponent<CharacterGraphics>());
            Set(c, "weaponSO", weapon);
        });
    }

    /// <summary>The battle scene's player with the parts SetCharacter/SetWeapon reach, its stats set as the battle does.</summary>
    static Player MakePlayer(SaveStats stats)
    {
        // Each part is made and woken before the Player, so it already exists when the Player's
        // own Awake and OnEnable run.
        var reticle = Make<Reticle>();
        var click = Make<GlobalClickHandler>(c => Set(c, "reticle", reticle));
        var bar = Make<HealthBar>();
        var panel = Make<UIEntityStatPanel>(p => Set(p, "statHealthBar", bar));
        var desc = Make<DescriptionHandler>();
        var player = Make<Player>(p =>
        {
            Set(p, "reticle", reticle);
            Set(p, "globalClickHandler", click);
            Set(p, "uiEntityStatPanel", panel);
            Set(p, "_descHandler", desc);
        });
        // Stats are applied after the Player wakes, as the battle does, and MaxHp and CurrentHp
        // are read from them.
        player.SetStat(stats);
        return player;
    }

    [Fact]
    public void SteamServicesFallBackWithoutAClient()
    {
        // The host has no Steam client, so SteamManager stays uninitialized and every call below
        // has to fall back without logging.
        Make<SteamManager>();
        SteamAchievements.Initialize();
        SteamAchievements.Unlock(eAchievement.Battle_Death_14);
        SteamAchievements.AddIntStat("kills", 1);
        SteamAchievements.SetFloatStat("score", 2f);
        SteamAchievements.Clear("Battle_Death_14");
        Host.Frame();

        Assert.False(SteamManager.Initialized);
        // The log must hold no Steam-tagged line and no exception.
        Assert.DoesNotContain(Host.Log, l => l.Contains("[Steam") || l.Contains("Exception:"));
        Assert.False(SteamUserService.IsReady);
        Assert.Equal(0ul, SteamUserService.GetSteamId64());
        Assert.Equal(0u, SteamUserService.GetAccountId());
        Assert.Equal("", SteamUserService.GetPersonaName());
        bool answered = false;
        // The avatar starts as a real texture so that Assert.Null proves the callback replaced it
        // with null; answered shows the callback ran before the call returned.
        var avatar = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        SteamUserService.GetLargeAvatarAsync(t => { answered = true; avatar = t; });
        Assert.True(answered);
        Assert.Null(avatar);
    }

    [Fact]
    public void AudioSwitchesMusicAndAppliesVolumes()
    {
        var target = InitAudio(new Music { titleMusic = Clip("title"), battleMusic = Clip("battle") });
        Assert.True(AudioController.InitCheck);
        Assert.Equal(4, target.GetComponents<AudioSource>().Length);

        // Music volume is background times the PlayMusic volume with the master at 1: 0.5 times
        // 0.8 gives 0.4.
        AudioController.SetBackgroundVolume(0.5f);
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.titleMusic, 0.8f);
        var title = Playing(target, "title");
        Assert.True(title.loop);
        Assert.Equal(0.4f, title.volume, 3);

        // After the release, the title track fades out on its own source while the battle track
        // starts on another one.
        AudioController.ReleaseMusic();
        AudioController.PlayMusic(AudioController.Music.battleMusic);
        Host.Frames(30); // past the 0.8 s fade-out of the title track
        Assert.False(title.isPlaying);
        Assert.Equal(0f, title.volume, 3);
        var battle = Playing(target, "battle");
        // Battle music played at its default volume gets the background 0.5 alone.
        Assert.Equal(0.5f, battle.volume, 3);

        // The master volume multiplies in: 0.5 times the background 0.5 leaves the battle track at
        // 0.25.
        AudioController.SetVolume(0.5f);
        Assert.Equal(0.25f, battle.volume, 3);
        Assert.Equal(0.5f, AudioController.GetVolume());
    }

    [Fact]
    public void AudioPoolGrowsWhenBusyAndReusesFinishedSources()
    {
        var target = InitAudio();
        // Five one-second clips playing at once are more than the four initial sources, so the
        // pool grows to five.
        for (int i = 0; i < 5; i++) AudioController.PlaySound(Clip("hit" + i));
        Assert.Equal(5, target.GetComponents<AudioSource>().Count(s => s.isPlaying));

        Host.Frames(31); // the one-second clips end
        // The button sound takes the first idle source instead of adding one, so the count stays
        // at five; it gets its own volume and pitch and does not loop.
        AudioController.PlayButtonSound(Clip("click"), 0.5f, 1.2f);
        var sources = target.GetComponents<AudioSource>();
        Assert.Equal(5, sources.Length);
        var click = Playing(target, "click");
        Assert.Same(sources[0], click);
        Assert.False(click.loop);
        Assert.Equal(0.5f, click.volume, 3);
        Assert.Equal(1.2f, click.pitch, 3);
    }

    [Fact]
    public void AudioFadedSoundStopsAndItsSourceComesBackAtFullVolume()
    {
        var target = InitAudio();
        // With 0.5 as the third argument, the ten-second clip is stopped at volume 0 within 20
        // frames, long before its length runs out.
        AudioController.PlaySound(Clip("long", 10f), 1f, 0.5f);
        var source = Playing(target, "long");
        Host.Frames(20);
        Assert.False(source.isPlaying);
        Assert.Equal(0f, source.volume, 3);

        // The stopped source is reused with its volume rebuilt: effect 0.6 times the call's 0.5
        // gives 0.3.
        AudioController.SetEffectVolume(0.6f);
        var again = AudioController.ReturnPlaySound(Clip("next"), 0.5f);
        Assert.Same(source, again);
        Assert.Equal(0.3f, again.volume, 3);

        AudioController.SetEffectVolume(0.8f); // rewrites active sounds as master * effect, dropping the 0.5
        Assert.Equal(0.8f, again.volume, 3);
    }

    [Fact]
    public void AudioInitGuardsAndNullClips()
    {
        SetStatic(typeof(AudioController), "audioController", null);
        SetStatic(typeof(AudioController), "initCheck", false);
        var bare = new GameObject("Bare");
        // A null settings asset is refused: InitCheck stays false and the null is logged.
        new AudioController().Init(null, bare);
        Assert.False(AudioController.InitCheck);
        Assert.Contains(Host.Log, l => l.Contains("Audio Settings is NULL"));

        var target = InitAudio();
        // A second Init while a controller exists logs and leaves the new target without any
        // sources.
        new AudioController().Init(Asset<AudioSettings>(), bare);
        Assert.Contains(Host.Log, l => l.Contains("already exists"));
        Assert.Empty(bare.GetComponents<AudioSource>());

        // Each of these four calls logs one null-clip line and plays nothing; the empty array
        // counts too, which gives the total of 4.
        AudioController.PlayMusic(null);
        AudioController.PlaySound(null);
        AudioController.PlayRandomSound(new AudioClip[0]);
        Assert.Null(AudioController.GetRandomClip(null));
        Assert.DoesNotContain(target.GetComponents<AudioSource>(), s => s.isPlaying);
        Assert.Equal(4, Host.Log.Count(l => l.Contains("Audio clip is null")));
    }

    // GM toggles the post-processing volume with the camera's flag.
    [Fact]
    public void GmButtonTogglesVolumeAndPostProcessing()
    {
        // The volume is a plain GameObject, and GM switches it together with the camera's
        // post-processing flag.
        var volume = new GameObject("Global Volume");
        var cam = Make<Camera>();
        var button = Make<Button>();
        Make<GM>(g =>
        {
            Set(g, "_mainCamera", cam);
            Set(g, "_globalVolume", volume);
            Set(g, "_postProcessingBtn", button);
        });
        // One frame lets GM finish starting up before the button is clicked.
        Host.Frame();

        // The first click turns both off; the second turns them back on.
        button.onClick.Invoke();
        Assert.False(volume.activeSelf);
        Assert.False(cam.GetUniversalAdditionalCameraData().renderPostProcessing);
        button.onClick.Invoke();
        Assert.True(volume.activeSelf);
        Assert.True(cam.GetUniversalAdditionalCameraData().renderPostProcessing);
    }

    // BowController's drag shot launches an Arrow whose contact damages what it hits.
    [Fact]
    public void BowDragShootsArrowThatDamagesAndSticks()
    {
        var arrowPrefab = Host.Prefab("Arrow", typeof(Rigidbody), typeof(Arrow));
        var bow = Make<BowController>(b => Set(b, "arrowPrefab", arrowPrefab));
        Host.Frame();
        var guide = bow.GetComponent<LineRenderer>();
        // The drag guide stays hidden until a drag begins.
        Assert.False(guide.enabled);

        Mouse(960f, 540f, true);           // press at the world origin
        Mouse(960f - 1080f, 540f, true);   // drag 10 units left: power 10 * 0.05
        Assert.True(guide.enabled);
        // The expected ratio is the 0.5 power over 30.
        Assert.Equal(0.5f / 30f, bow.CurrentPowerRatio, 4);
        Mouse(960f - 1080f, 540f, false);  // release shoots to the right

        // Single also checks that one release makes exactly one arrow.
        var arrow = Object.FindObjectsOfType<Arrow>().Single();
        var body = arrow.GetComponent<Rigidbody>();
        // A drag to the left shoots to the right at a speed equal to the power, 0.5.
        Assert.Equal(0.5f, body.linearVelocity.x, 3);
        Assert.Equal(0f, bow.CurrentPowerRatio);
        Assert.False(guide.enabled);

        var target = Make<HealthBar>();
        // The target starts at 30 of 30 hp, and the hit leaves it at 20.
        target.Setup(30, 30);
        // The contact is delivered by reflection, as the engine would deliver it; afterwards the
        // arrow is kinematic and parented to what it hit.
        Send(arrow, "OnCollisionEnter", new Collision { gameObject = target.gameObject });
        Assert.Equal(20f, Get<float>(target, "currentHealth"));
        Assert.True(body.isKinematic);
        Assert.Same(target.transform, arrow.transform.parent);

        Host.Frames(150); // the 5 s lifetime
        // A destroyed object compares equal to null under the engine's equality.
        Assert.True(arrow == null);
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception:"));
    }

    // PlayerController follows the bow's power through the animator's BowState.
    [Fact]
    public void PlayerControllerDrivesBowStateFromDragPower()
    {
        // The components are added while the object is inactive, so their fields are set before
        // any Awake runs.
        var go = new GameObject("Player");
        go.SetActive(false);
        var animator = go.AddComponent<Animator>();
        var bow = go.AddComponent<BowController>();
        Set(bow, "arrowPrefab", Host.Prefab("Arrow", typeof(Rigidbody), typeof(Arrow)));
        Set(bow, "maxPower", 1f);
        var visual = new GameObject("Bow");
        Set(go.AddComponent<PlayerController>(), "animator", animator);
        Set(go.GetComponent<PlayerController>(), "bowVisual", visual);
        go.SetActive(true);
        Host.Frame();
        int BowState() => (int)Get<Dictionary<string, object>>(animator, "parameters")["BowState"]; // the value the game set

        Mouse(960f, 540f, true);
        Mouse(960f - 108f, 540f, true);    // 1 unit: power 0.05, below the 0.3 threshold
        Assert.Equal(1, BowState());
        // A negative x scale mirrors the bow visual toward the mouse.
        Assert.True(visual.transform.localScale.x < 0f); // mouse left of the pivot
        Mouse(960f - 1080f, 540f, true);   // 10 units: power 0.5
        Assert.Equal(2, BowState());
        Mouse(960f - 1080f, 540f, false);
        // Release sets state 3; after 16 frames the state returns to 0, with one arrow fired.
        Assert.Equal(3, BowState());
        Host.Frames(16);
        Assert.Equal(0, BowState());
        Assert.Single(Object.FindObjectsOfType<Arrow>());
    }

    // WeaponChangeTest's toggles swap the player's character and weapon, keeping the current HP.
    [Fact]
    public void WeaponChangeToggleSwapsCharacterAndWeapon()
    {
        // Each character has its own max hp and damage, which shows which one the player carries.
        var knight = Character("Knight", 30, 3);
        var archer = Character("Archer", 50, 7);
        // GameDataManager stays disabled so its boot Start does not run; only its current
        // character is used.
        Make<GameDataManager>(g => { g.enabled = false; Set(g, "curCharacterSO", knight); });
        // Max 40 and current 25: once the player wakes, its max follows the character while the
        // current 25 is kept.
        var player = MakePlayer(new SaveStats(40, 25));
        var (knightToggle, archerToggle, testToggle) = (Make<Toggle>(), Make<Toggle>(), Make<Toggle>());
        Make<WeaponChangeTest>(w =>
        {
            var toggles = Get<SerializedDictionary<PlayerCharacterSO, Toggle>>(w, "characterDictionary");
            toggles.Add(knight, knightToggle);
            toggles.Add(archer, archerToggle);
            Set(w, "testToggle", testToggle);
        });
        // One frame lets WeaponChangeTest find the player and apply the current character's
        // toggle.
        Host.Frame();

        Assert.True(knightToggle.isOn);
        Assert.Equal(30, player.MaxHp);
        Assert.Equal(25, player.CurrentHp);
        Assert.Equal(3, player.WeaponBehavior.WeaponData.Damage);

        // Turning archer on and knight off swaps to the archer: max 50, damage 7, and current hp
        // still 25.
        archerToggle.isOn = true;
        knightToggle.isOn = false;
        Host.Frame();
        Assert.Equal(50, player.MaxHp);
        Assert.Equal(25, player.CurrentHp);
        Assert.Equal(7, player.WeaponBehavior.WeaponData.Damage);
        // Single checks that the knight's graphics and weapon were replaced rather than stacked.
        Assert.Single(player.GetComponentsInChildren<CharacterGraphics>());
        Assert.Single(player.GetComponentsInChildren<BaseWeaponBehavior>());
        Assert.StartsWith("Archer", player.Graphics.name);
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception:"));
    }

    [Fact]
    public void WeaponChangeTestRemovesItselfWithoutAPlayer()
    {
        // With no Player in the scene, the component logs and destroys itself within one frame.
        var test = Make<WeaponChangeTest>();
        Host.Frame();
        Assert.True(test == null);
        Assert.Contains(Host.Log, l => l.EndsWith("Player not found in the scene."));
    }

    // ResolutionTest sets up the current character and fits the camera and background to the stage.
    [Theory]
    [InlineData(1920, 1080, 9.6f, 19.2f * 16f / 9f / 10f)] // wider than the zone: the zone's height fills the view
    [InlineData(1080, 2400, 12f, 1.2f)]                     // narrower: the view widens by 0.5625 / 0.45
    public void ResolutionTestFitsCameraAndBackground(int width, int height, float orthoSize, float backgroundScale)
    {
        Make<GameDataManager>(g => { g.enabled = false; Set(g, "curCharacterSO", Character("Knight", 30, 3)); });
        var player = MakePlayer(new SaveStats(30, 30));
        // Sprite rects are given in pixels at 100 per unit, so w and h are the size in units.
        SpriteRenderer Sprite(float w, float h) => Make<SpriteRenderer>(r => r.sprite = new Sprite { rect = new Rect(0f, 0f, w * 100f, h * 100f) });
        // The zone is 1080 by 1920 pixels, that is 10.8 by 19.2 units with an aspect of 0.5625;
        // the fog particle system is wired into the spawn zone.
        var zone = Make<SpawnZone>(z => { z.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { rect = new Rect(0f, 0f, 1080f, 1920f) }; Set(z, "fog", z.gameObject.AddComponent<ParticleSystem>()); });
        var background = Sprite(10f, 20f);
        Make<ResolutionTest>(r =>
        {
            Set(r, "player", player);
            Set(r, "background", background);
            Set(r, "stageZone", zone.GetComponent<SpriteRenderer>());
            Set(r, "scrollSpawner", Make<ScrollSpawner>(s => Set(s, "spawnZone", zone)));
        });
        // The resolution is restored in finally, so a failing frame cannot leave later tests on
        // another screen size.
        Screen.SetResolution(width, height, FullScreenMode.FullScreenWindow);
        try { Host.Frame(); }
        finally { Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow); }

        // At 1920 by 1080 the zone's 19.2 height fills the view, giving a half height of 9.6. At
        // 1080 by 2400 (aspect 0.45) the zone's 10.8 width needs a half height of 10.8 / 0.45 / 2
        // = 12.
        Assert.Equal(orthoSize, Camera.main.orthographicSize, 3);
        // The expected scale is the larger of view width over the background's 10 and view height
        // over its 20: 34.13 / 10 = 3.41 in the first case, 24 / 20 = 1.2 in the second.
        Assert.Equal(backgroundScale, background.transform.localScale.x, 3);
        Assert.StartsWith("Knight", player.Graphics.name);
        Assert.Equal(3, player.WeaponBehavior.WeaponData.Damage);
        Assert.DoesNotContain(Host.Log, l => l.Contains("Exception:"));
    }
}
