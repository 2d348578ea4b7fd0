/*
 * Runs the online leaderboard and version check end to end. Each test builds a LeaderboardService
 * with its own private and public board names, seeds it with HTTP GETs to "/lb/<private
 * board>/add/<name>/<score>", and loads a scene pointed at the service's BaseUrl. It then waits on
 * visible UI state through Host.Until before asserting. The using declaration disposes the service
 * when the test ends.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>dreamloLeaderBoard against the service stand-in, each test with boards of its own.</summary>
public class LeaderboardTests
{
    static readonly HttpClient s_Http = new HttpClient();

    /// <summary>
    /// The first pair names the score boards and the second the version board, so each test starts
    /// with empty boards that no other test touches.
    /// </summary>
    static LeaderboardService NewService() => new LeaderboardService(("scores-private", "scores-public"), ("version-private", "version-public"));

    /// <summary>
    /// Joins the three Text cells of a row (rank, name, score) with spaces; an empty row reads "
    /// ", three empty strings with two spaces between them.
    /// </summary>
    static string Row(int row) => string.Join(" ", new[] { "Row " + row + " 0", "Row " + row + " 1", "Row " + row + " 2" }
        .Select(name => Host.Get<Text>(name).text));

    [Fact]
    public void NewBestWithAUsernameLandsOnTheBoardAndInRowOne()
    {
        using var service = NewService();
        // Bob's 300 is on the board before the scene loads, so the first download already holds an
        // entry.
        s_Http.GetStringAsync(service.BaseUrl + "/lb/scores-private/add/bob/300").Wait();
        Host.Load("Game", service.BaseUrl);
        Host.Run("wait 0.1");
        // A username containing a space must come back unchanged in the name cell.
        Host.Run("name ann lee");
        GameManager.instance.HighScore.CheckHighScore(1200);
        GameManager.instance.Dreamlo.Init(true);
        // Polling on row 2 waits until the refreshed board holds both entries, with ann's 1200
        // ranked above bob's 300.
        Host.Until(() => Row(2) == "2 bob 300");
        Assert.Equal("1 ann lee 1200", Row(1));
        // The public pipe endpoint lists one entry per line as name|score|…, so the first line
        // must be ann's.
        Assert.StartsWith("ann lee|1200|", s_Http.GetStringAsync(service.BaseUrl + "/lb/scores-public/pipe").Result);
    }

    [Fact]
    public void WithoutAUsernameNothingIsAddedAndTheRowsShowTheBoard()
    {
        using var service = NewService();
        s_Http.GetStringAsync(service.BaseUrl + "/lb/scores-private/add/bob/300").Wait();
        Host.Load("Game", service.BaseUrl);
        Host.Run("wait 0.1");
        GameManager.instance.HighScore.CheckHighScore(1200);
        GameManager.instance.Dreamlo.Init(true);
        Host.Until(() => Row(1) == "1 bob 300");
        // No username means no upload, so row 2 stays empty.
        Assert.Equal("  ", Row(2));
        // One line in the public list means only bob's seeded entry exists.
        Assert.Single(s_Http.GetStringAsync(service.BaseUrl + "/lb/scores-public/pipe").Result.Trim().Split('\n'));
    }

    [Fact]
    public void ANewerVersionShowsTheUpdateButtonWhichOpensTheSite()
    {
        using var service = NewService();
        // The version is posted as 1_2_0; the label must show it with dots.
        s_Http.GetStringAsync(service.BaseUrl + "/lb/version-private/add/1_2_0/120").Wait();
        Host.Load("Menu", service.BaseUrl);
        Host.Until(() => Host.Get("Update").activeSelf);
        Assert.Equal("1.2.0 now available.", Host.Get<Text>("Update Text").text);
        Host.Run("ui Update");
        // Pressing Update is checked through the URL the engine last opened.
        Assert.Equal("https://gamestudio.example/game", Application.lastOpenedURL);
    }

    [Fact]
    public void TheSameVersionLeavesTheUpdateButtonHidden()
    {
        using var service = NewService();
        s_Http.GetStringAsync(service.BaseUrl + "/lb/version-private/add/1_0_0/100").Wait();
        Host.Load("Menu", service.BaseUrl);
        // A hidden button raises no event to poll for, so a fixed half second passes before the
        // check.
        Host.Run("wait 0.5");
        Assert.False(Host.Get("Update").activeSelf);
    }

    [Fact]
    public void WithTheServiceDownNothingChangesAndTheErrorIsPrinted()
    {
        string url;
        // Disposing the service at once leaves a base URL where nothing listens, so every request
        // is refused.
        using (var service = NewService())
        {
            url = service.BaseUrl;
        }
        var output = new StringWriter();
        // Console output is captured to find the error text; the finally block restores it even if
        // Until fails.
        var console = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            Host.Load("Game", url);
            Host.Run("wait 0.1");
            Host.Run("name ann");
            GameManager.instance.HighScore.CheckHighScore(1200);
            GameManager.instance.Dreamlo.Init(true);
            Host.Until(() => output.ToString().Contains("refused"));
        }
        finally
        {
            System.Console.SetOut(console);
        }
        // The failed download leaves row 1 blank.
        Assert.Equal("  ", Row(1));
    }
}
