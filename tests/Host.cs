using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example host's scenes against one leaderboard service, with a fresh save folder and a
/// fixed random seed for each scene loaded.
/// </summary>
static class Host
{
    public static readonly LeaderboardService Service = new LeaderboardService(("scores-private", "scores-public"), ("version-private", "version-public"));

    /// <summary>Loads a scene whose leaderboard client uses the given service, the shared one by default.</summary>
    public static void Load(string scene, string serviceUrl = null)
    {
        Scenes.Register(serviceUrl ?? Service.BaseUrl);
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "arena-tests", Guid.NewGuid().ToString());
        UnityEngine.Random.InitState(7);
        Time.timeScale = 1;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        foreach (var input in new[] { "Horizontal", "Vertical", "RHorizontal", "RVertical", "LeftTrigger" })
        {
            Input.SetAxis(input, 0);
        }
        foreach (var held in new[] { "Fire1", "Teleport", "JoystickSwitch", "MouseSwitch", "Escape", "UpArrow", "DownArrow", "mouse0" })
        {
            Input.SetHeld(held, false);
        }
        Run("scene " + scene);
    }

    public static string Run(string command) => Program.Run(command);

    public static GameObject Get(string name) => Scenes.Shown[name];

    public static T Get<T>(string name) => Scenes.Shown[name].GetComponent<T>();

    public static int Count<T>() where T : Component => Object.FindObjectsOfType<T>().Length;

    /// <summary>The live clones of a prefab, by its name.</summary>
    public static GameObject[] Clones(string prefab) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
        .Where(o => o.name == prefab + "(Clone)").ToArray();

    /// <summary>Places a clone of the enemy prefab, as the Spawner does.</summary>
    public static GameObject Spawn(string prefab, float x, float y) => Object.Instantiate(Get(prefab), new Vector3(x, y), Quaternion.identity);

    /// <summary>Runs frames until the condition holds, up to ten seconds of real time.</summary>
    public static void Until(Func<bool> condition)
    {
        var end = DateTime.Now.AddSeconds(10);
        while (!condition() && DateTime.Now < end)
        {
            Engine.Step(1f / 60);
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(condition());
    }
}
