/*
 * Runs the game's scripts on fresh Level objects by stepping Engine.Frame and checks what they
 * leave behind: positions, body fields, sprites, HUD text, clones found by tag, and console lines.
 * Because building a Level loads a scene, each test starts from a new scene list, but Time.time
 * keeps running across tests, so time-based checks read the current clock. Tests that change
 * Time.timeScale set it back to 1 before they end, and Input presses are consumed by the next
 * frame.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one after another on the stand-in's shared scene.
public class JobTests
{
    /// <summary>
    /// Steps the given number of frames and returns the same level for chaining. Its first frame
    /// also runs Awake and Start on everything just built.
    /// </summary>
    static Level Play(Level level, int frames = 1)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        return level;
    }

    /// <summary>
    /// True while the object is still in the scene under its tag. A destroyed object drops out at
    /// the end of the frame in which it was destroyed.
    /// </summary>
    static bool Live(Component part) => GameObject.FindGameObjectsWithTag(part.gameObject.tag).Contains(part.gameObject);

    // The copies made from the prefab of that tag, which comes first in the scene.
    static GameObject[] Clones(string tag) => GameObject.FindGameObjectsWithTag(tag).Skip(1).ToArray();

    /// <summary>
    /// Gives the body's speed as its distance from the origin. The Vector2 velocity converts to a
    /// Vector3 with z = 0.
    /// </summary>
    static float Speed(GameObject obj) => Vector3.Distance(obj.GetComponent<Rigidbody2D>().velocity, new Vector3());

    /// <summary>
    /// Swaps Console.Out for a buffer while act runs, then restores it and returns the non-empty
    /// lines written.
    /// </summary>
    static string[] Heard(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter heard = new StringWriter();
        Console.SetOut(heard);
        act();
        Console.SetOut(console);
        return heard.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The first frame lets the ship's start code set its velocity to ship.speed. Setting true and
    /// then `on` makes sure the listener fires even for false, because the toggle fires only on a
    /// change.
    /// </summary>
    static float SailWithToggle(bool on)
    {
        Level level = Play(new Level());
        Assert.Equal(level.ship.speed, level.ship.GetComponent<Rigidbody2D>().velocity.x, 1);
        level.speedToggle.isOn = true;
        level.speedToggle.isOn = on;
        Assert.Equal(on ? level.ship.dragmin : level.ship.dragmax, level.ship.GetComponent<Rigidbody2D>().drag);
        return Play(level, 100).ship.transform.position.x;
    }

    [Fact]
    public void ShipSailsFartherWithTheSpeedToggleOn()
    {
        // With dragmax = 0.1, the physics step alone scales velocity by 1 / (1 + 0.1 × 0.02) ≈
        // 0.998 per step, which is about 0.82 after 100 steps. With dragmin = 0 the velocity is
        // left as it is.
        Assert.True(SailWithToggle(true) > SailWithToggle(false));
    }

    [Fact]
    public void SlowStretchHoldsDragminAndLocksTheToggle()
    {
        Level level = new Level();
        Rigidbody2D body = level.ship.GetComponent<Rigidbody2D>();
        float before = body.drag;
        // Even the frame that carries x past hackstart must leave drag unchanged. The lock is
        // expected on the frame after.
        while (level.ship.transform.position.x <= level.ship.hackstart)
        {
            Assert.Equal(before, Play(level).ship.GetComponent<Rigidbody2D>().drag);
        }
        Play(level);
        Assert.Equal((level.ship.dragmin, false), (body.drag, level.speedToggle.interactable));
        while (level.ship.transform.position.x <= level.ship.hackend)
        {
            Play(level);
        }
        Play(level);
        // Once x is past hackend, drag returns to its starting value and the toggle unlocks.
        Assert.Equal((before, true), (body.drag, level.speedToggle.interactable));
    }

    [Fact]
    public void DamageChangesTheLookAndDeathSinksTheShip()
    {
        Level level = Play(new Level(), 60);
        ShipController ship = level.ship;
        SpriteRenderer look = ship.GetComponent<SpriteRenderer>();
        Sprite undamaged = look.sprite;
        // Each pair sets health and expects that sprite after one frame: 80 undamaged, 60 little,
        // 40 medium, 10 big, then 90 back to undamaged, and 0 dead.
        foreach ((int health, Sprite sprite) in new[] { (80, undamaged), (60, ship.damegedLittle), (40, ship.damegedMedium), (10, ship.damagedBig), (90, undamaged), (0, ship.deadsprite) })
        {
            ship.GetComponent<Health>().health = health;
            Assert.Same(sprite, Play(level).ship.GetComponent<SpriteRenderer>().sprite);
        }
        float y = Play(level).ship.transform.position.y;
        // The dead ship's body is kinematic, so drag no longer slows it. It must sink exactly 1
        // unit over 50 frames of 0.02 s, and a tap while dead must launch no hook.
        Assert.Equal(RigidbodyType2D.Kinematic, ship.GetComponent<Rigidbody2D>().bodyType);
        Input.Press(new Vector3(4, 3));
        Assert.Equal(y - 1, Play(level, 50).ship.transform.position.y, 3);
        Assert.Empty(Clones("Hook"));
    }

    [Fact]
    public void PressAfterShootDelayLaunchesOneHookTowardTheTap()
    {
        Level level = Play(new Level(), 60);
        Input.Press(new Vector3(4, 3));
        Vector3 gunAt = Play(level).gun.transform.position, dir = new Vector3(4, 3) - gunAt;
        // The first press, 61 frames in, leaves no hook. The second press must play the shot once
        // and make the only hook clone.
        Assert.Equal(new[] { "Ship plays Shot" }, Heard(() =>
        {
            Input.Press(new Vector3(4, 3));
            Play(level, 2);
        }));
        GameObject hook = Assert.Single(Clones("Hook"));
        Vector2 velocity = hook.GetComponent<Rigidbody2D>().velocity;
        // The launch velocity is the unnormalised gun-to-tap vector times 10.
        Assert.Equal((dir.x * 10, dir.y * 10), (velocity.x, velocity.y));
        // The hook is expected to have moved exactly two physics steps of 0.02 s from the gun's x.
        Assert.Equal(gunAt.x, hook.transform.position.x - 2 * velocity.x * 0.02f, 3);
        Vector3 tapped = Assert.Single(Clones("TapEffect")).transform.position;
        Assert.Equal((4f, 3f), (tapped.x, tapped.y));
        // The gun turns to the tap's direction, converted from radians to degrees.
        Assert.Equal(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, level.gun.transform.eulerAngles.z, 3);

        level.ship.scaleSpeedByDist = false;
        // At half scale each frame advances 0.01 s, so the physics step runs only every other
        // frame. The loop stops right after a frame in which the ship moved.
        Time.timeScale = 0.5f;
        float x = Play(level, 100).ship.transform.position.x;
        while (Play(level).ship.transform.position.x == x)
        {
        }
        // The tap comes in a frame with no physics step.
        Input.Press(new Vector3(4, 3));
        Play(level, 2);
        Time.timeScale = 1;
        // With distance scaling off, the second hook must leave at speed 10 even though its frame
        // had no physics step.
        Assert.Equal(10, Speed(Clones("Hook")[1]), 3);
    }

    [Fact]
    public void CollectingASailorScores100()
    {
        Level level = Play(new Level());
        level.ship.CollectSailor(0);
        // One sailor is worth 100 points and one to the count.
        Assert.Equal((100, 1), (level.ship.GetComponent<Score>().score, level.ship.sailorcount));
    }

    [Fact]
    public void BoatHitsNeverRepeatAClipAndCharHitsPlayTheirOwn()
    {
        Assert.Same(Play(new Level()).shipAudio, ShipAudioController.Instance);
        string[] heard = Heard(() =>
        {
            for (int i = 0; i < 30; i++)
            {
                ShipAudioController.Instance.PlayBoatHitSfx();
            }
        });
        Assert.Equal(30, heard.Length);
        Assert.All(heard, line => Assert.Matches("^ShipAudio plays BoatHit[123]$", line));
        // Each line is paired with the one before it, so no clip may play twice in a row across
        // the 30 plays.
        Assert.All(heard.Skip(1).Zip(heard), pair => Assert.NotEqual(pair.First, pair.Second));
        Assert.Equal(new[] { "ShipAudio plays CharHit" }, Heard(ShipAudioController.Instance.PlayCharHitSfx));
    }

    [Fact]
    public void SerpentSeesTheShipWithinFiveUnitsAndLeaves12SecondsLater()
    {
        Level level = new Level();
        int seesPlayer = Animator.StringToHash("SeesPlayer");
        bool sees;
        do
        {
            sees = Play(level).serpent.GetComponent<Animator>().GetBool(seesPlayer);
            // Until the serpent first sees the ship, sight must match a horizontal distance under
            // 5, frame by frame.
            Assert.Equal(Mathf.Abs(level.serpent.transform.position.x - level.ship.transform.position.x) < 5, sees);
        }
        while (!sees);
        // The serpent is still there 590 frames (11.8 s) after first sight and gone 20 frames (0.4
        // s) later.
        Assert.True(Live(Play(level, 590).serpent));
        Assert.False(Live(Play(level, 20).serpent));
    }

    [Fact]
    public void StalagmitesBreakByTheirSpriteAndFallWhenHitOrApproached()
    {
        Level level = new Level();
        GameObject odd = new GameObject("Stalagmite") { tag = "Stalagmite" };
        odd.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Rock" };
        odd.AddComponent<Rigidbody2D>();
        odd.AddComponent<Animator>();
        StalagmiteController[] all = level.stalagmites.Append(odd.AddComponent<StalagmiteController>()).ToArray();
        // The extra stalagmite's sprite name matches none of the expected ones, so the warning
        // must print on its first frame.
        Assert.Contains("You are using on outdated stalagmite sprite, please switch the sprite", Heard(Engine.Frame));
        GameObject boat = new GameObject("Boat");
        boat.AddComponent<Health>();
        Collider2D hull = boat.AddComponent<Collider2D>(), hook = level.ship.parabolicHook.GetComponent<Collider2D>();
        foreach (int i in new[] { 0, 1, 4, 5 })
        {
            all[i].gameObject.SendMessage("OnTriggerEnter2D", hull);
        }
        all[2].gameObject.SendMessage("OnTriggerEnter2D", hook);
        all[3].gameObject.SendMessage("OnTriggerEnter2D", hook);
        int breakCode = Animator.StringToHash("BreakCode");
        // Hull hits went to indices 0, 1, 4 and 5, and hook hits to 2 and 3. The codes read back
        // index by index are 2, 3, 0, 1, 5, 1, and only the hook-hit pair is falling.
        Assert.Equal(new[] { 2, 3, 0, 1, 5, 1 }, all.Select(s => s.GetComponent<Animator>().GetInteger(breakCode)));
        Assert.True(all[2].falling && all[3].falling);
        // All six remain after 440 frames (8.8 s). Twenty frames later only index 2 is left.
        Play(level, 440);
        Assert.All(all, s => Assert.True(Live(s)));
        Play(level, 20);
        Assert.Equal(new[] { all[2] }, all.Where(Live));

        level = new Level();
        StalagmiteController dropper = level.stalagmites[1];
        float y = dropper.transform.position.y;
        while (!dropper.falling)
        {
            // The dropper holds its height while the ship stays at least PlayerCloseThreshold away
            // in x, then must be 2 units lower 10 frames after it starts falling.
            Assert.True(Mathf.Abs(dropper.transform.position.x - level.ship.transform.position.x) >= dropper.PlayerCloseThreshold);
            Assert.Equal(y, Play(level).stalagmites[1].transform.position.y);
        }
        Assert.Equal(y - 2, Play(level, 10).stalagmites[1].transform.position.y, 3);
    }

    [Fact]
    public void SwingFollowsTheSineOfTime()
    {
        Swing swing = Play(new Level(), 37).swing;
        // The rotation is in degrees, and sin takes speed × time in radians. With Level's values
        // this gives 30 × sin(2 × Time.time).
        Assert.Equal(swing.halfRangeDegrees * Mathf.Sin(swing.speed * Time.time), swing.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void SpeedIndicatorTurnsWithEachToggleChange()
    {
        Level level = Play(new Level());
        level.speedToggle.isOn = true;
        // The indicator points to 180 degrees when the toggle is on and back to 0 when it is off.
        Assert.Equal(180, level.speedIndicator.indicator.transform.eulerAngles.z);
        level.speedToggle.isOn = false;
        Assert.Equal(0, level.speedIndicator.indicator.transform.eulerAngles.z);
    }

    [Fact]
    public void TrollThrowsOnceInRangeAndThenEveryThrowDelay()
    {
        Level level = new Level();
        TrollController troll = level.troll;
        while (Vector3.Distance(level.ship.transform.position, troll.transform.position) >= troll.distanceToActivate)
        {
            Assert.Empty(Clones("Rock"));
            Play(level);
        }
        Assert.Single(Clones("Rock"));
        // The second rock must not appear within 48 frames (0.96 s) of the first, but must by 52
        // frames (1.04 s). Each rock moves at troll.speed.
        Play(level, 48);
        Assert.Single(Clones("Rock"));
        Play(level, 4);
        Assert.Equal(2, Clones("Rock").Length);
        Assert.All(Clones("Rock"), rock => Assert.Equal(troll.speed, Speed(rock), 3));
    }

    [Fact]
    public void HudShowsThePlayersHealthAndScoreOnlyWhenThereIsAPlayer()
    {
        Level level = new Level();
        level.ship.GetComponent<Health>().health = 42;
        level.ship.GetComponent<Score>().GainScore(30);
        Play(level);
        Assert.Equal(("Health: 42", "Repair Gauge 30/100"), (level.ui.HealthText.text, level.ui.ScoreText.text));

        // In a scene with no player, the HUD must leave its text as it was.
        SceneManager.LoadScene("Menu");
        UIController menu = new GameObject("HUD").AddComponent<UIController>();
        menu.HealthText = menu.ScoreText = menu.gameObject.AddComponent<Text>();
        menu.HealthText.text = "Health";
        Engine.Frame();
        Assert.Equal("Health", menu.HealthText.text);
    }

    [Fact]
    public void StartLevelLoadsTheNamedSceneInPlaceOfTheOld()
    {
        Level level = Play(new Level());
        Assert.Equal(new[] { "Loaded scene Level2" }, Heard(() => level.ui.StartLevel("Level2")));
        // The new scene has replaced the old one, so neither the player nor the main camera is
        // left.
        Assert.Null(GameObject.FindGameObjectWithTag("player"));
        Assert.Null(Camera.main);
    }

    [Fact]
    public void DebugPauseStopsTheWorldAndRestoresTheScaleSavedAtStart()
    {
        Level level = new Level();
        Time.timeScale = 0.5f;
        // Start saved the 0.5 scale set just before it. The first call freezes the world, and with
        // a zero time step neither the clock nor the ship moves.
        Play(level).ui.DebugPause();
        Assert.Equal(0, Time.timeScale);
        float x = level.ship.transform.position.x, time = Time.time;
        Play(level, 10);
        Assert.Equal((x, time), (level.ship.transform.position.x, Time.time));
        level.ui.DebugPause();
        // The second call restores the saved 0.5 rather than 1.
        Assert.Equal(0.5f, Time.timeScale);
        Play(level, 2);
        Time.timeScale = 1;
        Assert.True(level.ship.transform.position.x > x);
    }
}
