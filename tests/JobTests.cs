/*
 * Checks the example game's behaviours end to end, one job per test. Each test loads a scene
 * through Host, which resets inputs, the save folder, the time scale and the random seed, then
 * drives it with typed commands such as wait, press, hold, axis and ui, or with direct Engine.Step
 * calls. The asserts read back scene objects, prefab clones and UI texts. Tests run one at a time
 * because they share static state such as Time.timeScale, Cursor and the GameManager.instance and
 * CameraFollow.instance singletons. Most numbers are bounds on simulated seconds or positions, so
 * a change to a game speed, delay or duration needs them rechecked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of DESIGN.md's list, through the example's scenes and typed commands.</summary>
public class JobTests
{
    /// <summary>
    /// Counts how many of the objects named prefix plus 0 to count-1 are active themselves;
    /// Shown("Ammo Icon ", 4) looks at Ammo Icon 0 to Ammo Icon 3.
    /// </summary>
    static int Shown(string prefix, int count) => Enumerable.Range(0, count).Count(i => Host.Get(prefix + i).activeSelf);

    static string Text(string name) => Host.Get<Text>(name).text;

    [Fact]
    public void MenuShowsTheCursorTogglesControlsQuitsAndPlays()
    {
        // Hidden first so the assert below proves the menu turns the cursor back on rather than
        // finding it visible already.
        Cursor.visible = false;
        Host.Load("Menu");
        Host.Run("wait 0.1");
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Run("ui ShowControls");
        Assert.True(Host.Get("Controls").activeSelf);
        Host.Run("ui HideControls");
        Assert.False(Host.Get("Controls").activeSelf);
        Host.Run("ui Quit");
        Assert.True(Application.quitRequested);
        // Application.quitRequested is static, so it is cleared here or it would stay set for
        // later tests.
        Application.quitRequested = false;
        Host.Run("ui Play");
        Assert.Equal("Game", Scenes.Current);
    }

    [Fact]
    public void AimFollowsTheMouseOrTheRightStickAndPlacesTheCameraTarget()
    {
        Host.Load("Game");
        Host.Run("mouse 960 540");
        // One 0.02 s step lets the aim code read the mouse before the crosshair and the player's
        // capsule width are checked.
        Engine.Step(0.02f);
        var crosshair = Host.Get("Crosshair").transform;
        Assert.Equal(5, crosshair.position.x, 2);
        Assert.Equal(2.81f, crosshair.position.y, 2);
        Assert.Equal(0.55f, Host.Get<CapsuleCollider2D>("Player").size.x, 2);
        // The target sits 0.3 of the way out with no trigger, on the crosshair with full trigger.
        Engine.Step(0.02f);
        var target = Host.Get("Camera Target").transform;
        // 0.3 of the crosshair's x of 5 gives 1.5.
        Assert.Equal(1.5f, target.position.x, 2);
        Host.Run("axis LeftTrigger 1");
        Engine.Step(0.02f);
        Assert.InRange(target.position.x, 4.8f, 5.2f);
        // A shot pulls it back toward the player by the gun's kickback, for one step.
        Host.Run("hold Fire1");
        Engine.Step(0.02f);
        Host.Run("release Fire1");
        Engine.Step(0.02f);
        float pulled = target.position.magnitude;
        Engine.Step(0.02f);
        // The distance right after the shot must be 3.8 to 4.2 shorter than one step later, when
        // the pull has passed.
        Assert.InRange(pulled, target.position.magnitude - 4.2f, target.position.magnitude - 3.8f);

        Host.Run("axis RVertical 1");
        Engine.Step(0.02f);
        // Stick aim, once it has any input, overrides the mouse and places the crosshair straight
        // up at (0, 3), with the capsule narrowed to 0.2.
        Assert.Equal(new Vector3(0, 3), crosshair.position);
        Assert.Equal(0.2f, Host.Get<CapsuleCollider2D>("Player").size.x, 2);
        Host.Run("axis RVertical 0");
        // Switching back to mouse aim moves the crosshair toward the mouse point on the right at
        // once, with no step in between.
        Host.Run("press MouseSwitch");
        Assert.True(crosshair.position.x > 4);
    }

    [Fact]
    public void FiringSpendsTheMagazineEndingWithTheLastRound()
    {
        Host.Load("Game");
        Host.Run("mouse 960 360");
        Host.Run("hold Fire1");
        // Holding Fire1 for 0.6 s spends all four rounds: every ammo icon hides and every spent
        // shell shows.
        Host.Run("wait 0.6");
        Assert.Equal(0, Shown("Ammo Icon ", 4));
        Assert.Equal(4, Shown("Spent Shell ", 4));
        Assert.Equal(3, Host.Clones("Player Projectile").Length);
        // The fourth round fires as the separate Last Projectile prefab, so three plain shots plus
        // one last shot make up the magazine.
        Assert.Single(Host.Clones("Last Projectile"));
        Assert.True(Host.Get<AudioSource>("SFX").isPlaying);
        Assert.True(CameraFollow.instance.shakeIntensity > 0);
        Host.Run("wait 0.2");
        // None of the four shots has ended 0.2 s later.
        Assert.Equal(4, Host.Clones("Player Projectile").Length + Host.Clones("Last Projectile").Length);
    }

    [Fact]
    public void PlayerShotsKillEnemiesPassGhostsAndEndAtWalls()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var first = Host.Spawn("Enemy", 3, 3);
        var second = Host.Spawn("Enemy", 5, 3);
        var third = Host.Spawn("Enemy", 3, -3);
        Host.Spawn("Enemy Projectile", 2, -3);
        var last = Host.Spawn("Last Projectile", 1, 3);
        var plain = Host.Spawn("Player Projectile", 1, -3);
        // Both shots go right along their own row: at y 3 the Last Projectile meets the first and
        // second enemies, and at y -3 the plain shot meets an enemy projectile at x 2 before the
        // third enemy at x 3.
        last.GetComponent<Rigidbody2D>().AddForce(new Vector2(600, 0));
        plain.GetComponent<Rigidbody2D>().AddForce(new Vector2(600, 0));
        Host.Run("wait 0.5");
        // The third enemy dies although the enemy projectile lay between it and the plain shot,
        // which shows player shots pass enemy shots.
        Assert.False(first || second || third);
        Assert.False(plain);
        // The plain shot has ended by 0.5 s while the Last Projectile lives on and is gone by 1 s,
        // leaving one corpse per enemy.
        Assert.True(last);
        Host.Run("wait 0.5");
        Assert.False(last);
        Assert.Equal(3, Host.Clones("Corpse").Length);
    }

    [Fact]
    public void EnemyShotsPassEnemiesAndMarkThePlayerTheyKill()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var enemy = Host.Spawn("Enemy", -2, -0.5f);
        var shot = Host.Spawn("Enemy Projectile", -4, -0.5f);
        // The enemy at x -2 lies on the shot's rightward path from x -4, so its survival while the
        // player dies shows enemy shots pass enemies.
        shot.GetComponent<Rigidbody2D>().AddForce(new Vector2(600, 0));
        Host.Run("wait 0.5");
        Assert.True(enemy);
        Assert.True(Host.Get<PlayerHealth>("Player").Dead);
        Assert.True(shot);
        // The shot that killed the player stays in the scene at 1.5 scale, next to a sprite named
        // for the kill.
        Assert.Equal(1.5f, shot.transform.localScale.x);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "Enemy Projectile Killed Player");
    }

    [Fact]
    public void BlinkKillsTheWaveRefillsAmmoAndAMissCostsScore()
    {
        Host.Load("Game");
        Host.Run("mouse 960 360");
        // One shot spends a round, so the four icons shown after the blink prove the refill.
        Host.Run("press Fire1");
        // Waiting 8.1 s lets three enemies appear, as the count below requires.
        Host.Run("wait 8.1");
        Assert.Equal(3, Host.Clones("Enemy").Length);
        Host.Run("axis Horizontal 1");
        Host.Run("press Teleport");
        // Horizontal is held only for the Teleport press, so the blink goes right and lands the
        // player at x 4 to 4.2, killing every enemy.
        Host.Run("axis Horizontal 0");
        Assert.InRange(Host.Get("Player").transform.position.x, 4, 4.2);
        Assert.Empty(Host.Clones("Enemy"));
        Assert.Equal(4, Shown("Ammo Icon ", 4));
        Assert.Equal(5, Host.Clones("Blink").Length);
        Assert.Contains("popups: 450 | 990 | 1080 | 3x | Trampled! 3", Host.Run("show"));
        // Each kill is worth 100 x 45 / 10; multiplier and combo grow: 450 + 990 + 1080.
        Assert.Equal("2520", Text("Score Text"));
        Host.Run("wait 0.02");
        Host.Run("press Teleport");
        // A teleport that kills nothing costs 130 points: 2520 - 130 = 2390.
        Assert.Equal("2390", Text("Score Text"));
    }

    [Fact]
    public void EnemyDeathLeavesHurtEffectSplattersAndCorpseAndScores()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var open = Host.Spawn("Enemy", -6, -4);
        // This one stands by a wall at x 11.8, so its splatters are cut short there.
        var byWall = Host.Spawn("Enemy", 11.8f, -4);
        open.GetComponent<EnemyHealth>().ChangeHealth(-1, new Vector2(1, 0));
        // A loss of one health with a rightward push kills each enemy within one 0.02 s wait.
        byWall.GetComponent<EnemyHealth>().ChangeHealth(-1, new Vector2(1, 0));
        Host.Run("wait 0.02");
        Assert.False(open || byWall);
        Assert.Equal(2, Host.Clones("Corpse").Length);
        Assert.Equal(2, Host.Clones("Hurt Effect").Length);
        // 100 at 1x, then 100 at 2x with a combo of one.
        Assert.Equal("320", Text("Score Text"));
        // A wall in the way leaves only the one splatter under the body.
        var splatters = Host.Clones("Blood Splatter");
        // The wall-side enemy leaves one splatter at its own x of 11.8, while the open one's
        // splatters fall from -6 to -4, along the push.
        Assert.Equal(11.8f, Assert.Single(splatters, s => s.transform.position.x > 0).transform.position.x, 3);
        Assert.All(splatters.Where(s => s.transform.position.x < 0), s => Assert.InRange(s.transform.position.x, -6, -4));
    }

    [Fact]
    public void TheGuardPatrolsThenWindsUpFiresAndPursues()
    {
        Host.Load("Game");
        Host.Run("wait 1.5");
        var guard = Host.Get<AIAgent>("Guard");
        Assert.InRange(guard.transform.position.x, -6, -4);
        // After 1.5 s the guard has patrolled into -6..-4 and its walk animation reports a speed
        // above 50.
        Assert.True(Host.Get<Animator>("Guard Visual").GetFloat("speed") > 50);
        Host.Run("wait 1");
        Assert.InRange(guard.transform.position.x, -8, -5);
        Host.Get("Player").transform.position = new Vector3(guard.transform.position.x, 1.5f);
        // Placing the player at the guard's x, 1.5 up, makes the guard wind up within 0.1 s,
        // before any shot exists.
        Host.Run("wait 0.1");
        Assert.Equal(AIState.AIStates.fireProjectile, guard.StateStatus);
        Assert.Empty(Host.Clones("Enemy Projectile"));
        Host.Run("wait 0.6");
        Assert.Equal(AIState.AIStates.pursuePlayer, guard.StateStatus);
        // By 0.7 s the single shot is out and the guard has switched to pursuing; 0.5 s later the
        // shot has killed the player.
        Assert.Single(Host.Clones("Enemy Projectile"));
        Host.Run("wait 0.5");
        Assert.True(Host.Get<PlayerHealth>("Player").Dead);
    }

    [Fact]
    public void TheBossRaycastGunHitsAndDrawsItsTracer()
    {
        Host.Load("Game");
        var boss = Host.Spawn("Boss", 4, 0);
        Host.Run("wait 0.02");
        var gun = boss.GetComponentInChildren<RaycastGun>();
        gun.Fire(new Vector2(-1, 0), boss);
        var line = gun.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        Assert.True(Host.Get<PlayerHealth>("Player").Dead);
        // Position 1 is the tracer's hit point, half the player's capsule width from the origin,
        // so the ray stops at the capsule edge rather than passing through.
        Assert.Equal(new Vector3(Host.Get<CapsuleCollider2D>("Player").size.x / 2, 0), line.GetPosition(1));
        Host.Run("wait 0.3");
        // The tracer hides again within 0.3 s.
        Assert.False(line.enabled);
    }

    [Fact]
    public void DeathSlowsTimeToAStopEndsInGameOverAndKeepsTheHighScore()
    {
        Host.Load("Menu");
        Host.Run("ui Play");
        Host.Run("name ann");
        // Points are banked before death so the high score has a value to keep.
        GameManager.instance.ScoreScript.AddScore(300, 0, Vector3.zero);
        // One point of damage kills at once: collider and sprite go off and the cursor is freed
        // straight away.
        Host.Get<PlayerHealth>("Player").ChangeHealth(-1, new Vector2(0, 1));
        Assert.False(Host.Get<CapsuleCollider2D>("Player").enabled);
        Assert.False(Host.Get<SpriteRenderer>("Player Sprite").enabled);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Run("wait 0.5");
        var music = Host.Get<AudioSource>("Music");
        Assert.InRange(Time.timeScale, 0.4f, 0.6f);
        // Midway through the slowdown the music pitch follows the time scale exactly.
        Assert.Equal(Time.timeScale, music.pitch);
        Host.Run("wait 0.6");
        // By 1.1 s time has stopped and the game-over theme plays; the leaderboard shows only
        // after two more seconds.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Game Over Theme", music.clip.name);
        Assert.True(Host.Get("Restart").activeSelf);
        Assert.False(Host.Get("Leaderboard").activeSelf);
        Host.Run("wait 2");
        Assert.True(Host.Get("Leaderboard").activeSelf);
        Assert.Equal("HS: 300", Text("High Score Text"));
        Assert.Equal(Vector3.zero, CameraFollow.instance.transform.position);
        Assert.Equal(11.25f, Camera.main.orthographicSize);
        Host.Run("ui Leaderboard");
        Assert.True(Host.Get("Leaderboard Panel").activeSelf);
        Assert.Equal("Hide Leaderboard", Text("Leaderboard Text"));
        Host.Run("ui Restart");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.Get<PlayerHealth>("Player").Dead);
        // The player comes back over the same save folder and types the name at once.
        Host.Run("scene Menu");
        Host.Run("ui Play");
        // The name comes back because the scene is reloaded by command, not by Host.Load, so the
        // save folder is not replaced.
        Assert.Equal("ann", GameManager.instance.HighScore.UserName);
        Host.Run("name ann");
        Assert.Contains("HS: 300", Host.Run("show"));
    }

    [Fact]
    public void EscapePausesAndResumeCarriesOn()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        Host.Run("press Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Host.Get("Pause Menu").activeSelf);
        Host.Run("press Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.Get("Pause Menu").activeSelf);
        Host.Run("press Escape");
        // The third press pauses again so that the Resume button, not Escape, is what unpauses.
        Host.Run("ui Resume");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Host.Get("Pause Menu").activeSelf);
    }

    [Fact]
    public void CameraFollowsInsideItsDeadZoneShakesAndSnaps()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var rig = CameraFollow.instance;
        var post = new GameObject("Post");
        post.transform.position = new Vector3(0.8f, 0);
        rig.ChangeTarget(post);
        Host.Run("wait 1");
        // A target 0.8 to the right stays inside the dead zone, so the rig does not leave x 0.
        Assert.Equal(0, rig.transform.position.x, 3);
        post.transform.position = new Vector3(6, 0);
        Host.Run("wait 2");
        // Moved to x 6, the rig follows only to about x 5, stopping about 1 short of the target.
        Assert.Equal(5, rig.transform.position.x, 1);
        // The shake offsets the camera from the rig; each frame it lands on the 1/32 pixel grid.
        rig.Shake(1, 2);
        float largest = 0;
        for (int i = 0; i < 20; i++)
        {
            Engine.Step(1f / 60);
            var cam = rig.cam.transform.position;
            largest = Mathf.Abs(cam.x - rig.transform.position.x) > largest ? Mathf.Abs(cam.x - rig.transform.position.x) : largest;
            // Multiplying by 32 and taking the remainder checks that each coordinate is a whole
            // number of 1/32 steps.
            Assert.Equal(0, cam.x * 32 % 1, 3);
            Assert.Equal(0, cam.y * 32 % 1, 3);
        }
        // At some frame the shake must have moved the camera more than 0.1 from the rig.
        Assert.True(largest > 0.1f);
        rig.ChangeCameraSize(8);
        Assert.Equal(8, Camera.main.orthographicSize);
    }

    [Fact]
    public void MusicOpensOnACombosAndSoundsPlayIn2DOr3D()
    {
        Host.Load("Game");
        Host.Run("wait 2.1");
        var filter = Host.Get<AudioHighPassFilter>("Music");
        // After 2.1 s the music's high-pass cutoff has reached 200.
        Assert.Equal(200, filter.cutoffFrequency, 0);
        GameManager.instance.ScoreScript.AddScore(100, 0, Vector3.zero);
        Host.Run("wait 0.2");
        // A score drops the cutoff to 0 within 0.2 s, and it climbs back to 200 within 3 s.
        Assert.Equal(0, filter.cutoffFrequency, 0);
        Host.Run("wait 3");
        Assert.Equal(200, filter.cutoffFrequency, 0);

        var enemy = Host.Spawn("Enemy", -6, -4);
        Host.Run("wait 0.02");
        enemy.GetComponentInChildren<ProjectileGun>().Fire(new Vector2(-1, 0), enemy);
        Assert.True(enemy.GetComponentInChildren<AudioSource>().isPlaying);
        // An enemy gun plays on the enemy's own audio source and leaves the SFX source silent
        // until the player fires.
        Assert.False(Host.Get<AudioSource>("SFX").isPlaying);
        Host.Run("press Fire1");
        Assert.True(Host.Get<AudioSource>("SFX").isPlaying);
    }

    [Fact]
    public void EffectsDeleteDeactivateRotatePauseAndFlash()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var blink = Host.Spawn("Blink", 0, 3);
        var hurt = Host.Spawn("Hurt Effect", 0, 3);
        hurt.GetComponent<ParticleSystem>().Play();
        var drop = Host.Spawn("Drop", 0, 3);
        var popup = Host.Spawn("Score Popup", 0, 3).GetComponent<Text>();
        Host.Run("wait 0.05");
        Assert.Equal(new Color(1, 1, 0), popup.color);
        Host.Run("wait 0.1");
        // The popup is yellow at 0.05 s and red by 0.15 s.
        Assert.Equal(new Color(1, 0, 0), popup.color);
        Assert.NotEqual(new Vector3(0, 3), drop.transform.position);
        // The drop has both moved from its spawn point and turned.
        Assert.NotEqual(0, drop.transform.rotation.eulerAngles.z);
        Host.Run("wait 0.3");
        Assert.False(blink);
        // By 0.45 s the blink is destroyed and the hurt effect's particles are paused.
        Assert.True(hurt.GetComponent<ParticleSystem>().isPaused);

        var shell = Host.Get("Spent Shell 0");
        shell.SetActive(true);
        Host.Run("wait 0.05");
        // A freshly activated shell is thrown upwards.
        Assert.True(shell.GetComponent<Rigidbody2D>().velocity.y > 0);
        Host.Run("wait 1");
        Assert.False(shell.activeSelf);
        shell.SetActive(true);
        Host.Run("wait 0.5");
        // Reactivated after hiding itself, the shell is still active 0.5 s later, so its lifetime
        // counts from each activation.
        Assert.True(shell.activeSelf);
    }

    [Fact]
    public void TheWheelSpinsUpAndItsBlurIsClamped()
    {
        Host.Load("Wheel");
        Host.Run("hold UpArrow");
        Host.Run("wait 3");
        Host.Run("release UpArrow");
        var wheel = Host.Get("Wheel");
        float spin = wheel.GetComponent<Rigidbody>().angularVelocity.x;
        // Three seconds of UpArrow spin the wheel about x at -100 to -25.
        Assert.InRange(spin, -100, -25);
        // The blur amount is held at 0.25 at this speed.
        Assert.Equal(0.25f, wheel.GetComponent<Renderer>().material.GetFloat("_MotionAmount"), 3);
        Host.Run("hold DownArrow");
        Host.Run("wait 0.5");
        Host.Run("release DownArrow");
        // Half a second of DownArrow raises the angular velocity above the value read after
        // spinning up.
        Assert.True(wheel.GetComponent<Rigidbody>().angularVelocity.x > spin);
    }
}
