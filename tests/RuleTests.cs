/*
 * Checks the gameplay rules in the Game scene by loading it through Host, driving input and game
 * time with Run commands such as "axis" and "wait", reading objects by name with Get, and listing
 * spawned copies with Clones. The tests cover player movement and braking, score multiplier and
 * combo, achievement thresholds, saving and migrating the local high score, spawner waves with the
 * boss portal, and the material cache. Each test loads the scene again, and the rules it asserts
 * are read from what appears on screen.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

/// <summary>The rules the jobs rest on, through src/'s classes in the example's Game scene.</summary>
public class RuleTests
{
    [Fact]
    public void PlayerMovesWithTheLeftStickAndBrakesWithout()
    {
        Host.Load("Game");
        // Half a second at full stick must move the player 2 to 3 units, an average of 4 to 6
        // units per second.
        Host.Run("axis Horizontal 1");
        Host.Run("wait 0.5");
        var player = Host.Get("Player").transform;
        Assert.InRange(player.position.x, 2, 3);
        Assert.InRange(Host.Get<Animator>("Player Sprite").GetFloat("speed"), 25, 36);
        Host.Run("axis Horizontal 0");
        Host.Run("wait 1");
        // After a second without input the player must have braked; another half second must not
        // move x by two decimal places.
        float stopped = player.position.x;
        Host.Run("wait 0.5");
        Assert.Equal(stopped, player.position.x, 2);
    }

    [Fact]
    public void ScoreAppliesMultiplierAndComboThenDecays()
    {
        Host.Load("Game");
        Host.Run("wait 2.1");
        var score = GameManager.instance.ScoreScript;
        score.AddScore(100, 1.2f, Vector3.zero);
        // Raising the multiplier must start its particle effect.
        Assert.True(Host.Get<ParticleSystem>("Multiplier Particles").isPlaying);
        score.AddScore(15, 0, Vector3.zero);
        score.AddScore(-50, 0, Vector3.zero);
        // 100 x 2, then 15 x 2 x 1.1 = 33, then -50 x 2 x 1.2 = -120; the miss keeps the combo.
        Assert.Equal("113", Host.Get<UnityEngine.UI.Text>("Score Text").text);
        Assert.Equal("Combo: 2", Host.Get<UnityEngine.UI.Text>("Combo Text").text);
        // One popup per hit, in spawn order, each showing the points after multiplier and combo.
        Assert.Equal(new[] { "200", "33", "-120" }, Host.Clones("Score Popup").Select(p => p.GetComponent<UnityEngine.UI.Text>().text));
        Host.Run("wait 0.1");
        Assert.Equal("2x", Host.Get<UnityEngine.UI.Text>("Multiplier Text").text);
        Assert.Equal(0.2f, Host.Get<UnityEngine.UI.Image>("Multiplier Ring").fillAmount, 2);
        // The combo ends 2 s after the last hit; the multiplier decays after its grace.
        Host.Run("wait 4");
        // The combo label clears once the combo ends.
        Assert.Equal(string.Empty, Host.Get<UnityEngine.UI.Text>("Combo Text").text);
        Assert.Equal("1x", Host.Get<UnityEngine.UI.Text>("Multiplier Text").text);
    }

    [Fact]
    public void AchievementsCompleteAtTheirThresholds()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var achievements = GameManager.instance.Achievements;
        // Three tramples fall short; the fourth completes the achievement, so the threshold is
        // four.
        for (int i = 0; i < 3; i++)
        {
            achievements.AddTrample(Vector3.zero);
        }
        Assert.False(achievements.Trample);
        achievements.AddTrample(Vector3.zero);
        Assert.True(achievements.Trample);

        // Dasher: five dashes in a chain; a break after the second shows the cancel notice.
        achievements.AddTeleString(Vector3.zero);
        achievements.AddTeleString(Vector3.zero);
        // Resetting a chain of two shows one cancel notice, and the count then starts from zero:
        // four more dashes are not enough and the fifth completes it.
        achievements.ResetTeleString(Vector3.zero);
        Assert.Single(Host.Clones("Achievement Cancel"));
        for (int i = 0; i < 4; i++)
        {
            achievements.AddTeleString(Vector3.zero);
        }
        Assert.False(achievements.TeleString);
        achievements.AddTeleString(Vector3.zero);
        Assert.True(achievements.TeleString);

        // Eager counts only while tracking, and seven shots complete it.
        achievements.AddBulletString(Vector3.zero);
        // The shot before tracking is switched on must not count toward the seven.
        achievements.SetBulletTracking(true);
        for (int i = 0; i < 7; i++)
        {
            achievements.AddBulletString(Vector3.zero);
        }
        Assert.True(achievements.BulletString);
        // Completing Eager swaps the first ammo icon to the golden bullet sprite.
        Assert.Equal("Golden Bullet", Host.Get<SpriteRenderer>("Ammo Icon 0").sprite.name);
        // Popups appear in the order the achievements completed.
        Assert.Equal(new[] { "Trampler!", "Dasher!", "Eager!" },
            Host.Clones("Achievement Popup").Select(p => p.GetComponentInChildren<UnityEngine.UI.Text>().text));
    }

    [Fact]
    public void LocalHighScoreSavesLoadsAndMigratesTheOldFile()
    {
        Host.Load("Game");
        Host.Run("wait 0.1");
        var highScore = GameManager.instance.HighScore;
        // 500 is a new best; 100 also returns true while no username is set.
        Assert.True(highScore.CheckHighScore(500));
        Assert.True(highScore.CheckHighScore(100));
        highScore.SetUsername("ann");
        // With a username set, 100 is below the stored 500 and returns false.
        Assert.False(highScore.CheckHighScore(100));
        // Reloading the scene proves the best score and the name were saved and read back.
        Host.Run("scene Game");
        Host.Run("wait 0.1");
        Assert.Equal("HS: 500", Host.Get<UnityEngine.UI.Text>("High Score Text").text);
        Assert.Equal("ann", GameManager.instance.HighScore.UserName);

        Host.Load("Game");
        // Builds an object of the game's old Data type by reflection and writes it to
        // playerInfo.dat with BinaryFormatter, the way the older save was stored.
        var old = typeof(GameManager).Assembly.GetType("Data");
        var data = System.Activator.CreateInstance(old);
        old.GetField("score").SetValue(data, 42);
        old.GetField("ID").SetValue(data, 7UL);
        old.GetField("username").SetValue(data, "bob");
        using (var file = File.Create(Path.Combine(Application.persistentDataPath, "playerInfo.dat")))
        {
            new BinaryFormatter().Serialize(file, data);
        }
        // On load the old file's score and ID must be read, and the data written out again as
        // playerInfo2.dat.
        Host.Run("scene Game");
        Assert.Equal("HS: 42", Host.Get<UnityEngine.UI.Text>("High Score Text").text);
        Assert.Equal(7UL, GameManager.instance.HighScore.UserID);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "playerInfo2.dat")));
    }

    [Fact]
    public void SpawnerSizesWavesByScoreAndSendsTheBossThroughAPortal()
    {
        Host.Load("Game");
        // Shortening the private boss interval to 5 s makes the portal appear within the next
        // wait.
        Host.Get<Spawner>("Spawner").Set("m_BossInterval", 5f);
        Host.Run("wait 0.1");
        GameManager.instance.ScoreScript.AddScore(6000, 0, Vector3.zero);
        Host.Run("wait 5");
        Assert.Single(Host.Clones("Boss Portal"));
        // Three seconds later the portal has given way to a single boss.
        Host.Run("wait 3");
        Assert.Single(Host.Clones("Boss"));
        Assert.Empty(Host.Clones("Boss Portal"));
        // Score 6000 over a unit of 1000 is the triangular number of 3: 3 + 3 enemies.
        Assert.Equal(6, Host.Clones("Enemy").Length);
    }

    [Fact]
    public void MaterialFactoryCachesByShaderAndRejectsUnknownShaders()
    {
        // Registering the shader lets the factory find it by name; a name that was never
        // registered throws ArgumentException.
        Shader.Register("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        // A second Get for the same shader returns the cached material.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Throws<System.ArgumentException>(() => factory.Get("Hidden/Missing"));
        // Dispose destroys the cached materials, but the destruction only lands after an engine
        // step, so bloom compares equal to null through Unity's equality operator after Step.
        factory.Dispose();
        Engine.Step(1f / 60);
        Assert.True(bloom == null);
        // The cache is empty after Dispose, so Get builds a new material.
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
