// The game's scenes as the engine would load them: each builds its objects from the game's own
// classes with their inspector values. Register adds them in build order.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        // Build order sets the indices that LoadLevel(int) reaches: Splash 0, Menu 1, ChooseMode
        // 2, Gameplay 3, GameplayStorm 4. The host loads index 0 first.
        Engine.Scenes.Add(("Splash", () => Add<SplashScreen>(new GameObject("SplashScreen"))));
        Engine.Scenes.Add(("Menu", Menu));
        // Each button's object is named after its action, so click playclassic finds it.
        Engine.Scenes.Add(("ChooseMode", () => { Button("playclassic"); Button("playstorm"); Button("menu"); }));
        Engine.Scenes.Add(("Gameplay", () => Gameplay("classic")));
        Engine.Scenes.Add(("GameplayStorm", Storm));
    }

    /// <summary>
    /// Goes through AddComponent, so while a scene is being built no Awake runs until Load wakes
    /// the finished scene.
    /// </summary>
    static T Add<T>(GameObject go) where T : Component => (T)go.AddComponent(typeof(T));

    /// <summary>
    /// A null parent makes a root. The position is local, and world positions add up the parents:
    /// the Player at local z 10 under the camera at z -10 sits at z 0.
    /// </summary>
    static GameObject Child(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The length sets how long an AudioSource counts as playing after Play.
    /// </summary>
    static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    static Buttons Button(string action, GameObject parent = null)
    {
        var b = Add<Buttons>(Child(action, parent));
        b.action = action;
        b.AudioOn = new Sprite { name = "AudioOn" };
        b.AudioOff = new Sprite { name = "AudioOff" };
        Add<Collider>(b.gameObject);
        Add<UI2DSprite>(b.gameObject);
        return b;
    }

    static void Menu()
    {
        var menu = Add<Menu>(new GameObject("Menu"));
        var music = new GameObject("MusicManager");
        Add<MusicManager>(music).isMenu = true;
        // A source given a clip plays as its object wakes, so the menu song starts once the scene
        // has loaded. The gameplay MusicManager gets no clip and starts nothing by itself.
        Add<AudioSource>(music).clip = Clip("menu", 90);
        foreach (var action in new[] { "play", "removeads", "rate", "buy", "homage", "gamecenter", "restore", "moregames" })
            Button(action);
        menu.GoogleSignInButton = Button("googleplay").gameObject;
        // The sign-out button is built without Button, has its collider disabled and starts
        // inactive. SetActive during the build only clears the flag, so its components are not
        // woken at load.
        menu.GoogleSignOutButton = new GameObject("GoogleSignOutButton");
        Add<Collider>(menu.GoogleSignOutButton).enabled = false;
        Add<UI2DSprite>(menu.GoogleSignOutButton);
        menu.GoogleSignOutButton.SetActive(false);
    }

    static GameObject Hazard(string name)
    {
        var hazard = new GameObject(name);
        // The pipes sit at local y -3 and 7, and the gap between them at y 2. Only the gap carries
        // PassedHazard, which is what the pass command looks for.
        Add<Collider2D>(Child("Pipe", hazard, 0, -3));
        Add<Collider2D>(Child("Pipe", hazard, 0, 7));
        var gap = Child("gap", hazard, 0, 2);
        Add<Collider2D>(gap);
        Add<PassedHazard>(gap);
        Add<SM_destroyThisTimed>(hazard).destroyTime = 20;
        // Removes the whole tree from the engine's list, so neither Find nor the frame loop
        // reaches it. The copies Instantiate makes, field values included, are what run.
        Engine.Prefab(hazard);
        return hazard;
    }

    static Gameplay Gameplay(string mode)
    {
        var gameplay = Add<Gameplay>(new GameObject("Gameplay"));
        gameplay.gameMode = mode;
        gameplay.Bass = Hazard("Bass");
        gameplay.Mic = Hazard("Mic");
        gameplay.Cymbal = Hazard("Cymbal");
        gameplay.Guitar = Hazard("Guitar");
        gameplay.Shield = new GameObject("Shield");
        Add<Collider2D>(gameplay.Shield);
        Add<ShieldPickup>(gameplay.Shield);
        Add<RotateObject>(gameplay.Shield);
        Engine.Prefab(gameplay.Shield);

        var camera = Child("Main Camera", null, 0, 0, -10);
        Add<CameraPan>(camera).pan = false;
        var background = Child("Background", camera, 0, 0, 20);
        Add<Renderer>(background).material = new Material { name = "Background" };
        Add<SM_UVScroller>(background);
        var player = Child("Player", camera, 0, 0, 10);
        // ShieldPickup checks this tag on whatever enters it. The pass and shield commands send
        // this object's collider.
        player.tag = "Player";
        var script = Add<Player>(player);
        Add<Collider2D>(player);
        // The four sprite children start inactive and go to the Player script in order, Sprite0 to
        // Sprite3.
        var sprites = new GameObject[4];
        for (var i = 0; i < 4; i++)
        {
            sprites[i] = Child("Sprite" + i, player);
            sprites[i].SetActive(false);
        }
        (script.Sprite0, script.Sprite1, script.Sprite2, script.Sprite3) = (sprites[0], sprites[1], sprites[2], sprites[3]);
        gameplay.shieldEffect = Child("shieldEffect", player);
        Add<Renderer>(gameplay.shieldEffect).material = new Material { name = "TransRim" };
        Add<SM_TransRimShaderFader>(gameplay.shieldEffect);
        gameplay.shieldEffect.SetActive(false);

        Add<Collider2D>(new GameObject("Bounds"));
        var sound = Add<SoundManager>(new GameObject("SoundManager"));
        Add<AudioSource>(sound.gameObject);
        (sound.checkpoint, sound.die, sound.flap, sound.shield, sound.menu, sound.insane) =
            (Clip("checkpoint", 1), Clip("die", 1), Clip("flap", 1), Clip("shield", 1), Clip("menu", 1), Clip("insane", 1));
        var music = Add<MusicManager>(new GameObject("MusicManager"));
        Add<AudioSource>(music.gameObject);
        (music.song1, music.song2, music.song3, music.song4, music.song5, music.song6) =
            (Clip("song1", 150), Clip("song2", 160), Clip("song3", 170), Clip("song4", 180), Clip("song5", 190), Clip("song6", 200));
        Add<UILabel>(new GameObject("ScoreText"));
        new GameObject("GetReady");
        Add<Animator>(new GameObject("FlashWhite"));
        Add<Achievements>(new GameObject("Achievements"));
        Add<FBManager>(new GameObject("FBManager"));

        // The game-over panel is a root at y -10. Its children sit at offset 0, so all of them are
        // at y -10 too.
        var gameOver = Child("GameOver", null, 0, -10);
        Add<UILabel>(Child("HighInt", gameOver));
        Add<UILabel>(Child("ScoreInt", gameOver));
        foreach (var action in new[] { "replay", "menu", "share", "googleplay", "AudioToggle", "SFXToggle" })
            Button(action, gameOver);
        // The Label with the text is a child of the continue button's ContinueBadge. Find reaches
        // it as ContinueBadge/Label, since paths match from the end.
        Add<UILabel>(Child("Label", Child("ContinueBadge", Button("continue", gameOver).gameObject)));
        return gameplay;
    }

    static void Storm()
    {
        // The storm scene is the full classic scene in storm mode, plus the StormManager.
        Gameplay("storm");
        var storm = Add<StormManager>(new GameObject("StormManager"));
        (storm.Snow, storm.Storm, storm.Wind, storm.Fog) =
            (new Material { name = "Snow" }, new Material { name = "Storm" }, new Material { name = "Wind" }, new Material { name = "Fog" });
        // StormFx and FogFx pick between a Loop and a Gust clip; SnowFx and WindFx keep one clip
        // at a randomized speed.
        storm.StormFx = Effect("StormFx", storm.gameObject, true);
        storm.SnowFx = Effect("SnowFx", storm.gameObject, false);
        storm.WindFx = Effect("WindFx", storm.gameObject, false);
        storm.FogFx = Effect("FogFx", storm.gameObject, true);
    }

    /// <summary>A weather effect: particles and an Animation whose speed (and clip) is randomized.</summary>
    static GameObject Effect(string name, GameObject parent, bool randomClip)
    {
        var effect = Child(name, parent);
        Add<ParticleSystem>(effect);
        var animation = Add<Animation>(effect);
        animation.clip = new AnimationClip { name = name + "Loop" };
        if (randomClip)
            Add<SM_animRandomizer>(effect).animList = new[] { animation.clip, new AnimationClip { name = name + "Gust" } };
        else
            Add<SM_animSpeedRandomizer>(effect);
        // Effects start inactive; setting one active is what shows it.
        effect.SetActive(false);
        return effect;
    }
}
