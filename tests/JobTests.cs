using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job played through the example's commands, as a player types them.
/// </summary>
public class JobTests
{
    static GameManager Game => GameManager.instance;
    static Player Player => GameManager.instance.playerInGame;

    /// <summary>
    /// Starts the example, clicks Play and types the commands; returns every status line.
    /// </summary>
    static List<string> Play(params IEnumerable<string>[] routes)
    {
        Program.Start();
        var seen = new List<string> { Program.Do("play") };
        seen.AddRange(routes.SelectMany(route => route).Select(Program.Do));
        return seen;
    }

    static string Do(string command) => Program.Do(command);

    static void AssertAt(float x, float y, Vector3 position)
    {
        Assert.Equal(x, position.x, 3);
        Assert.Equal(y, position.y, 3);
    }

    [Fact]
    public void J1_MenuPlayLoadsTheGameAndExitQuits()
    {
        Assert.Equal("scene=Menu", Program.Start());
        Assert.StartsWith("scene=Game room=0", Do("play"));
        Program.Start();
        Assert.Equal("quit", Do("exit"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void J2_GameStartsInRoom0WithMission1()
    {
        Play();
        Assert.Equal(new[] { true, false, false, false }, Game.spawnedRooms.Select(room => room.activeSelf));
        AssertAt(0, 0, Player.transform.position);
        Assert.Equal(Game.spawnedRooms[0].transform.Find("SpawnPoint").position, Player.transform.position);
        AssertAt(0, 0, Game.mainCamera.transform.position);
        Assert.Equal(GameManager.GameMission.Mission1, Game.currentGameMission);
        Assert.True(Game.npcObjects[0].GetInteract());
        Assert.Equal(3, Game.chestObjects.Count(chest => !chest.GetInteract()));
    }

    [Fact]
    public void ControlsNotOnTheScreenSayNothingHappened()
    {
        Program.Start();
        Assert.StartsWith("no close button on the screen", Do("close"));
        Play();
        Assert.StartsWith("no Play button on the screen\nscene=Game room=0", Do("play"));
        Assert.StartsWith("no Exit button on the screen", Do("exit"));
        Assert.False(Application.quitRequested);
    }
}
