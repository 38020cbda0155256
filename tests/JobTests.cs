/*
 * Plays the example the way a player would, through Program.Start and Program.Do, then checks the
 * status lines Do returns and the live state of GameManager.instance. Play calls Program.Start,
 * clicks Play and feeds whole command routes in order, collecting every status line. The Room0,
 * Room1 and Room2 routes build on each other, so a test replays earlier rooms to reach a later
 * mission. Because every test drives shared static state, the assembly attribute runs the tests
 * one at a time.
 */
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
    /// <summary>
    /// Walks up to the first NPC, presses F and clicks through its talk; the third click ends the
    /// talk and starts Mission2.
    /// </summary>
    static readonly string[] TalkToNpc0 = { "hold Up 0.3", "press F", "click", "click", "click" };
    /// <summary>
    /// Holds Down then Right to reach the key chest at (3,0), comes back, and walks down to the
    /// door; the final wait 7 covers the move into room 1.
    /// </summary>
    static readonly string[] Room0 = TalkToNpc0.Concat(new[] { "hold Down 0.3", "hold Right 0.3", "press F", "wait 4.5", "hold Left 0.3", "hold Down 0.3", "press F", "wait 7" }).ToArray();
    /// <summary>
    /// After the room 1 talk, each press F turns the totem in front, and wait 2 is one turn's
    /// length; the last moves reach the door and wait 7 enters room 2.
    /// </summary>
    static readonly string[] Room1 = { "hold Up 0.3", "press F", "click", "click", "hold Left 0.3", "press F", "wait 2", "hold Left 0.3", "press F", "wait 2", "hold Right 0.9", "press F", "wait 2", "hold Right 0.3", "press F", "wait 2", "hold Left 0.6", "hold Down 0.6", "press F", "wait 7" };
    /// <summary>
    /// The typed code is the one the secret door accepts, turning its field green; wait 8 covers
    /// the move into room 3.
    /// </summary>
    static readonly string[] Room2 = { "hold Up 0.3", "press F", "click", "click", "hold Down 0.6", "press F", "type 7511", "wait 8" };

    /// <summary>
    /// Both properties read GameManager.instance at each use, so they follow the new instance after
    /// the game is played again.
    /// </summary>
    static GameManager Game => GameManager.instance;
    static Player Player => GameManager.instance.playerInGame;

    /// <summary>
    /// Starts the example, clicks Play and types the commands; returns every status line.
    /// </summary>
    static List<string> Play(params IEnumerable<string>[] routes)
    {
        Program.Start();
        // Index 0 holds the reply to clicking Play.
        var seen = new List<string> { Program.Do("play") };
        // Routes are flattened in order into one command stream, so seen ends with one line per
        // command plus the Play line.
        seen.AddRange(routes.SelectMany(route => route).Select(Program.Do));
        return seen;
    }

    static string Do(string command) => Program.Do(command);

    /// <summary>
    /// Compares to three decimal places, so float drift from frame-by-frame movement doesn't fail
    /// the check.
    /// </summary>
    static void AssertAt(float x, float y, Vector3 position)
    {
        Assert.Equal(x, position.x, 3);
        Assert.Equal(y, position.y, 3);
    }

    [Fact]
    public void MenuPlayLoadsTheGameAndExitQuits()
    {
        Assert.Equal("scene=Menu", Program.Start());
        Assert.StartsWith("scene=Game room=0", Do("play"));
        // The game scene has no Exit button, so the menu is loaded again first.
        Program.Start();
        Assert.Equal("quit", Do("exit"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void GameStartsInRoom0WithMission1()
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
    public void ArrowsWalkAtSpeedInEightWaysOnlyWhenFree()
    {
        Play(new[] { "hold Up 0.3" });
        // Holding Up for 0.3 s moves 3 units, so walking speed is 10 units a second.
        AssertAt(0, 3, Player.transform.position);
        Assert.True(Player.animator.GetBool("IsIdleUp"));
        Assert.False(Player.animator.GetBool("IsWalkUp"));

        // While the talk is open, Down is ignored and the player stays at (0,3).
        Do("press F");
        Do("hold Down 0.3");
        AssertAt(0, 3, Player.transform.position);

        // A 0.1 s diagonal moves one unit on each axis, (0,3) to (-1,2), and facing left flips the
        // sprite.
        new[] { "click", "click", "click", "hold Down Left 0.1" }.ToList().ForEach(command => Do(command));
        AssertAt(-1, 2, Player.transform.position);
        Assert.True(Player.spriteRenderer.flipX);
        Assert.True(Player.animator.GetBool("IsIdleSide"));

        // Holds Right for a single frame and then releases, so the walking state is read mid-move.
        Input.Hold(KeyCode.RightArrow);
        Engine.Frame();
        Input.Hold();
        Assert.True(Player.animator.GetBool("IsWalkSide"));
        Assert.False(Player.animator.GetBool("IsIdleSide"));
        Assert.False(Player.spriteRenderer.flipX);
    }

    [Fact]
    public void CameraFollowsThePlayerInsideTheRoomLimits()
    {
        Play(new[] { "hold Right 0.1" });
        AssertAt(1, 0, Game.mainCamera.transform.position);
        Do("hold Up 0.3");
        // At (4,3) the player is past the room limits, so the camera stops at (3,2).
        Do("hold Right 0.3");
        AssertAt(4, 3, Player.transform.position);
        AssertAt(3, 2, Game.mainCamera.transform.position);
    }

    [Fact]
    public void InteractPanelShowsOnlyAtUsableObjects()
    {
        // At (0,3) NPC0 is in reach; walking away clears the panel.
        Assert.EndsWith("near=NPC0 panels=interact", Play(new[] { "hold Up 0.3" }).Last());
        Assert.EndsWith("near=- panels=-", Do("hold Down 0.3"));
        Assert.EndsWith("near=- panels=-", Do("hold Left 0.3"));
        // At (-3,0), F does nothing, because the torch chest isn't usable before Mission2.
        Assert.Contains("Mission1 CanMove", Do("press F"));
        Assert.Contains("TorchChest (-3.00,0.00) sprite=chest not usable", Do("look"));
    }

    [Fact]
    public void NpcTalksLineByLineThenTheMissionAdvances()
    {
        Play(new[] { "hold Up 0.3" });
        string talking = Do("press F");
        Assert.Contains("MessageBox", talking);
        Assert.EndsWith("panels=message message=\"Welcome, traveller.\"", talking);
        Assert.EndsWith("message=\"One of these chests holds the door's key.\"", Do("click"));
        Do("click");
        // The third click closes the last line: NPC0 stops being usable and keeps one new line.
        Assert.Contains("Mission2 CanMove", Do("click"));
        Assert.False(Game.npcObjects[0].GetInteract());
        Assert.Equal(new[] { "The key opens the door below." }, Game.npcObjects[0].currentNpcDiaoluges);
        Assert.EndsWith("panels=-", Do("press F"));
    }

    [Fact]
    public void ChestsOpenAndOnlyTheKeyChestAdvances()
    {
        Play(TalkToNpc0, new[] { "hold Down 0.3", "hold Left 0.3", "press F" });
        // For 1.8 s the chest opens and control stays in Interact.
        Assert.Contains("Interact", Do("wait 1.8"));
        string opened = Do("look");
        Assert.Contains("TorchChest (-3.00,0.00) sprite=chest-open not usable\nItem (-3.00,0.00) sprite=torch", opened);
        // Control returns by 4.4 s; the torch item is gone and the mission stays at Mission2.
        Assert.Contains("Mission2 CanMove", Do("wait 2.6"));
        Assert.DoesNotContain("sprite=torch", Do("look"));

        // Moving 6 units right reaches the key chest at (3,0).
        Do("hold Right 0.6");
        Do("press F");
        string keyed = Do("wait 4.5");
        Assert.Contains("Mission3 CanMove", keyed);
        Assert.Contains("key=True", keyed);
    }

    [Fact]
    public void TotemsTurnClockwiseAndSolveThePuzzle()
    {
        // Stops at (-3,3) in front of Totem1, which faces right.
        Play(Room0, Room1.Take(5));
        TotemObjects totem = Game.totemObjects[1];
        Assert.Contains("Totem1 (-3.00,3.00) sprite=totem-right usable", Do("look"));
        // Each press turns the totem a quarter clockwise, so five presses make a full turn and end
        // at Down.
        foreach (TotemObjects.Direction turned in new[] { TotemObjects.Direction.Down, TotemObjects.Direction.Left, TotemObjects.Direction.Up, TotemObjects.Direction.Right, TotemObjects.Direction.Down })
        {
            Assert.Contains("Interact", Do("press F"));
            Assert.Contains("CanMove", Do("wait 2"));
            Assert.Equal(turned, totem.currentDirection);
        }
        Assert.Contains("sprite=totem-down", Do("look"));
        Assert.False(Player.isFinishPuzzle);

        // Replays the presses on the other totems; Mission5 comes at 1.7 s and Mission6 at 1.8 s,
        // leaving the totems Up, Down, Up, Down.
        Room1.Skip(7).Take(8).ToList().ForEach(command => Do(command));
        Assert.Contains("Mission5", Do("wait 1.7"));
        Assert.Contains("Mission6 CanMove", Do("wait 0.1"));
        Assert.Equal(new[] { "Up", "Down", "Up", "Down" }, Game.totemObjects.Select(each => each.currentDirection.ToString()));
        Assert.True(Player.isFinishPuzzle);
    }

    [Fact]
    public void DoorsStayShutWithoutTheKeyAndOpenWithIt()
    {
        Play(new[] { "hold Down 0.3" });
        Assert.EndsWith("message=\"Locked. A key must be somewhere here.\"", Do("press F"));
        Assert.Contains("CanMove", Do("click"));
        // After the locked message, 0.1 s of Down reaches (0,-4) and the interact panel stays.
        Assert.EndsWith("panels=interact", Do("hold Down 0.1"));
        AssertAt(0, -4, Player.transform.position);

        // Stops before the last wait, so the door's transition is checked at 0.5 s and again at 7
        // s.
        Play(Room0.Take(Room0.Length - 1));
        Assert.Contains("key=True", Do("wait 0.5"));
        Assert.NotEqual(5f, Game.mainCamera.orthographicSize);
        string arrived = Do("wait 6.5");
        Assert.Equal(5f, Game.mainCamera.orthographicSize);
        Assert.StartsWith("scene=Game room=1 Mission4 CanMove player=(0.00,0.00)", arrived);
        // In room 1 the key, puzzle and secret flags are false again.
        Assert.Contains("key=False puzzle=False secret=False", arrived);
    }

    [Fact]
    public void SecretDoorTakesOnlyTheCode()
    {
        Play(Room0, Room1, Room2.Take(6));
        Assert.EndsWith("panels=interact,code code=white", Do("wait 0.1"));
        // A wrong code turns the field red, and after close the type command has no field to write
        // to.
        Assert.EndsWith("code=red", Do("type 1234"));
        Assert.EndsWith("panels=interact", Do("close"));
        Assert.StartsWith("no code field on the screen", Do("type 7511"));
        Do("press F");
        Assert.EndsWith("code=green", Do("type 7511"));
        Assert.Contains("secret=True", Do("wait 1"));
        Assert.StartsWith("scene=Game room=3 Mission9", Do("wait 7"));
    }

    [Fact]
    public void MissionsComeInOrderFromRoom0ToRoom3()
    {
        List<string> seen = Play(Room0, Room1, Room2);
        // Keeps the third word of each status line, the mission, only where it changes, so each
        // mission shows once in the order reached.
        IEnumerable<string> missions = seen.Select(status => status.Split(' ')[2]).Where((mission, i) => i == 0 || mission != seen[i - 1].Split(' ')[2]);
        Assert.Equal(Enumerable.Range(1, 9).Select(i => "Mission" + i), missions);
    }

    [Fact]
    public void LastRoomDrainsSpeedUntilDeathAndTheMenu()
    {
        Play(Room0, Room1, Room2);
        GameManager first = Game;
        // Speed drains to zero within 20 s; 3 s later the player is at (0,-5) with the death
        // sprite, and 4 s after that the menu returns.
        Assert.Contains("speed=0.00", Do("wait 20"));
        Do("wait 3");
        AssertAt(0, -5, Player.transform.position);
        Assert.Equal("death", Player.spriteRenderer.sprite.name);
        Assert.Equal("scene=Menu", Do("wait 4"));
        // Playing again gives a fresh GameManager at full speed.
        Assert.StartsWith("scene=Game room=0 Mission1 CanMove player=(0.00,0.00) speed=10.00", Do("play"));
        Assert.NotSame(first, Game);
    }

    [Fact]
    public void ControlsNotOnTheScreenSayNothingHappened()
    {
        Program.Start();
        // A command for a control that isn't on the screen returns a notice and does nothing.
        Assert.StartsWith("no close button on the screen", Do("close"));
        Play();
        // The notice comes before the usual status line.
        Assert.StartsWith("no Play button on the screen\nscene=Game room=0", Do("play"));
        Assert.StartsWith("no Exit button on the screen", Do("exit"));
        Assert.False(Application.quitRequested);
    }
}
