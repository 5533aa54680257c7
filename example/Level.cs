using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The first level's scene, built in code as Unity would load it; the art is blank placeholders.
public class Level
{
    public ShipController ship;
    public Gun gun;
    public ShipAudioController shipAudio;
    public UIController ui;
    public Toggle speedToggle;
    public SwitchSpeedIndicator speedIndicator;
    public SerpentController serpent;
    public StalagmiteController[] stalagmites = new StalagmiteController[5];
    public TrollController troll;
    public Swing swing;

    public Level()
    {
        // This must come first: here loading empties the scene list, and every new GameObject adds
        // itself to that list, so anything made before it would be dropped.
        SceneManager.LoadScene("Level1");
        // Camera.main finds the camera by this tag.
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0, 0, -10);

        GameObject hud = new GameObject("HUD");
        ui = hud.AddComponent<UIController>();
        ui.HealthText = hud.AddComponent<Text>();
        ui.ScoreText = new GameObject("ScoreText").AddComponent<Text>();
        GameObject toggle = new GameObject("SpeedToggle");
        speedToggle = toggle.AddComponent<Toggle>();
        speedIndicator = toggle.AddComponent<SwitchSpeedIndicator>();
        speedIndicator.toggleRef = speedToggle;
        speedIndicator.indicator = new GameObject("SpeedIndicator");

        // The tests find the player by this lowercase tag.
        GameObject shipObject = new GameObject("Ship") { tag = "player" };
        shipObject.AddComponent<Rigidbody2D>().drag = 0.1f;
        shipObject.AddComponent<SpriteRenderer>().sprite = Art<Sprite>("Ship");
        shipObject.AddComponent<Health>();
        shipObject.AddComponent<Score>();
        AudioSource shot = shipObject.AddComponent<AudioSource>();
        shot.clip = Art<AudioClip>("Shot");
        ship = shipObject.AddComponent<ShipController>();
        GameObject gunObject = new GameObject("Gun");
        // The ship is still at the origin, so the world position (0.5, 0.3) is also the gun's
        // offset from the ship, and the gun moves with the ship from then on.
        gunObject.transform.SetParent(shipObject.transform);
        gunObject.transform.position = new Vector3(0.5f, 0.3f);
        gun = gunObject.AddComponent<Gun>();
        ship.cam = camera.AddComponent<Camera>();
        ship.toggle = toggle;
        // The hook template stays in the scene at the origin, and copies keep its layer 11. A test
        // passes its collider to a stalagmite as the hook's hit.
        ship.parabolicHook = Prefab("Hook");
        ship.parabolicHook.layer = 11;
        ship.parabolicHook.AddComponent<Collider2D>();
        // The tap effect template sits at the origin, and the tests count only the copies made
        // after it.
        ship.tapEffectPrefab = Place("TapEffect", 0, 0);
        ship.shootSound = shot;
        ship.damegedLittle = Art<Sprite>("ShipDamagedLittle");
        ship.damegedMedium = Art<Sprite>("ShipDamagedMedium");
        ship.damagedBig = Art<Sprite>("ShipDamagedBig");
        ship.deadsprite = Art<Sprite>("ShipDead");
        // With these values the tests expect drag to be held at 0 and the toggle locked once the
        // ship's x passes 26, until x passes 30.
        ship.dragmin = 0;
        ship.dragmax = 0.1f;
        ship.hackstart = 26;
        ship.hackend = 30;
        // Listeners run in this order, and only when the toggle's value actually changes.
        speedToggle.onValueChanged.AddListener(ship.ToggleDrag);
        speedToggle.onValueChanged.AddListener(on => speedIndicator.SwitchIndicator());

        GameObject audio = new GameObject("ShipAudio");
        shipAudio = audio.AddComponent<ShipAudioController>();
        shipAudio.boatHitSource = audio.AddComponent<AudioSource>();
        shipAudio.charHitSource = audio.AddComponent<AudioSource>();
        shipAudio.shipHitSfx = new[] { Art<AudioClip>("BoatHit1"), Art<AudioClip>("BoatHit2"), Art<AudioClip>("BoatHit3") };
        shipAudio.shipHitCharSfx = Art<AudioClip>("CharHit");

        serpent = Place("Serpent", 8, -1).AddComponent<SerpentController>();
        serpent.gameObject.AddComponent<Animator>();

        swing = Place("Swing", 10, 2).AddComponent<Swing>();
        swing.speed = 2;
        swing.halfRangeDegrees = 30;

        for (int i = 0; i < stalagmites.Length; i++)
        {
            // The stalagmites sit at x = 12, 14, 16, 18, 20 and y = 3, with sprites Stalagmite01
            // to Stalagmite05.
            GameObject stalagmite = Place("Stalagmite", 12 + 2 * i, 3);
            stalagmite.AddComponent<SpriteRenderer>().sprite = Art<Sprite>("Stalagmite0" + (i + 1));
            // A static body is never moved by the engine's physics step.
            stalagmite.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            stalagmite.AddComponent<Animator>();
            stalagmites[i] = stalagmite.AddComponent<StalagmiteController>();
        }
        stalagmites[1].fallsWhenPlayerApproaches = true;
        stalagmites[3].destroyable = true;

        troll = Place("Troll", 24, 3).AddComponent<TrollController>();
        troll.throwableObject = Prefab("Rock");
        troll.distanceToActivate = 6;
    }

    /// <summary>
    /// Returns a bare object that has only a name, with no asset loaded. Sprites differ only by
    /// this name, and the audio log prints it.
    /// </summary>
    static T Art<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// Because the tag equals the name, FindGameObjectsWithTag(name) returns this object first and
    /// any copies after it.
    /// </summary>
    static GameObject Place(string name, float x, float y)
    {
        GameObject placed = new GameObject(name) { tag = name };
        placed.transform.position = new Vector3(x, y);
        return placed;
    }

    /// <summary>
    /// The template keeps a body with zero velocity, so it stays where it was placed.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = Place(name, 0, 0);
        prefab.AddComponent<Rigidbody2D>();
        return prefab;
    }
}
