/*
 * Plays the battle through the test host's script commands (touch, release, click, key, frames)
 * and checks the outcome in the object manager, in the printed log and in private fields read by
 * reflection. Every test but the last starts with Battle, which seeds the waves, loads MainScene
 * and runs ten frames; the last loads TestScene instead. SceneState and SpawnTime reach into the
 * scene's state machine, so a test can read the current state and read or set the spawn timer.
 * Assertions are tied to exact frame counts after each command, so adding or removing a frames
 * step shifts every later expectation.
 */
using System.Linq;
using System.Reflection;
using Game.Scene;
using SolsaVex;
using Xunit;
using UnityEngine;

public class BattleTests : GameTest
{
    /// <summary>
    /// Both are read anew on each use, so they follow the manager and jet of whichever scene the
    /// test loaded last.
    /// </summary>
    static ObjectManager Om => ObjectManager.Instance;
    static PlaneBehaviour Jet => Om.F16;
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    // MainScene started by itself; the waves are seeded.
    static void Battle()
    {
        // Set before Load so the waves start from the same point of the sequence on every run.
        UnityEngine.Random.seed = 1;
        Load("MainScene");
        Run("frames 10");
    }

    /// <summary>
    /// Reads the manager's private current state; the cast throws if the field holds another type,
    /// and a missing field gives null from GetField and then a NullReferenceException.
    /// </summary>
    static FSMState<MainScene> SceneState => (FSMState<MainScene>)typeof(SceneFSMManager<MainScene>)
        .GetField("current", Private).GetValue(Get<MainScene>("MainScene").sceneFSMManager);

    /// <summary>
    /// The battle state's private timer: a test holds a spawn off by setting it high, forces one by
    /// setting it near zero, and reads it back as the delay the spawn chose.
    /// </summary>
    static FieldInfo SpawnTime => typeof(Game.SceneFSM.MainSceneBattle).GetField("time", Private);

    static EnemyBehaviour Enemy(float x, float z)
    {
        var e = Om.CreateEnemy("Prefabs/Objects/EnemyPlane");
        // Height 1 is the y that a spawned enemy is asserted to have, so created and spawned
        // enemies fly on one plane.
        e.SetPosition(x, 1f, z);
        return e;
    }

    /// <summary>
    /// Splitting yields one more piece than there are matches: "a,b,c" split on "," gives 3 pieces,
    /// so 2.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void BattleStartRegistersStatesLoadsPrefabsAndEntersBattle()
    {
        Battle();
        string p = Printed;
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(15, Count(p, "FSMManager.AddState["));
        Assert.Equal(4, Count(p, "] is loaded"));
        Assert.Contains("[0] f16_init.OnStart", p);
        Assert.Contains("AudioSource: play bgm_battle", p);
        // Compares first positions in the log: recording and fade-in must follow the lock-on
        // cursor's load; a missing line gives IndexOf -1, which fails the check.
        Assert.True(p.IndexOf("Kamcord.StartRecording") > p.IndexOf("LockOnCursor] is loaded"));
        Assert.True(p.IndexOf("FadeIn") > p.IndexOf("LockOnCursor] is loaded"));
        Assert.Equal("MainSceneBattle", SceneState.StateName);
        Assert.Equal("f16_main", Jet.State.StateName);
        Assert.True(Find("MenuOtherGameLabel").activeSelf);
        Assert.True(Find("GameOverOtherGame").activeSelf);
    }

    [Fact]
    public void TouchSteersTheJetDirectlyOrByTweenAndReleaseCentresIt()
    {
        Battle();
        // Sweep's 12 px = 0.075 means 160 px per unit; with the centre at x 320, 340 maps to
        // 0.125.
        Run("touch 340 284", "frames 2");   // x 0.125 of the control rect: a small move
        Assert.Equal(PlaneBehaviour.TouchState.Direct, Jet.touchState);
        Assert.Equal(0.125f, Jet.touchPositionObject.transform.localPosition.x, 3);
        Assert.Equal(0.03125f, Jet.obj_x.transform.localPosition.x, 4);
        Assert.Equal(10f, Jet.obj_rot_z.transform.localEulerAngles.z, 2);
        Assert.Equal(86.25f, Jet.ellon[0].transform.localEulerAngles.x, 2);
        Assert.Equal(7.5f, Jet.obj_camera_rot.transform.localEulerAngles.z, 2);
        // By that scale 600 would be 1.75, yet the tween is asserted to end at 1.
        Run("touch 600 284", "frames 1");   // a jump to 1: tweened over 0.25 s
        Assert.Equal(PlaneBehaviour.TouchState.Tween, Jet.touchState);
        // At the 60 frames a second the first test expects, 0.25 s is 15 frames: after 8 the value
        // is part way, after 16 it has reached 1.
        Run("frames 7");
        Assert.InRange(Jet.touchPositionObject.transform.localPosition.x, 0.3f, 0.9f);
        Run("frames 8");
        Assert.Equal(1f, Jet.touchPositionObject.transform.localPosition.x, 3);
        Run("frames 30");
        Assert.Equal(1f, Jet.obj_x.transform.localPosition.x, 2);
        Assert.Equal(0.6f, Jet.transform.localPosition.x, 2);
        Run("release", "frames 40");
        Assert.Equal(PlaneBehaviour.TouchState.Idle, Jet.touchState);
        Assert.Equal(0f, Jet.touchPositionObject.transform.localPosition.x, 3);
    }

    [Fact]
    public void FlickLeftThenRightRollsTheCameraOnceAround()
    {
        Battle();
        // Left side, then right side in the next frame, released at once: the flick that starts a
        // roll.
        Run("touch 100 284", "frames 1", "touch 540 284", "frames 1", "release");
        Assert.Equal("f16_roll", Jet.State.StateName);
        Vector3 up = Jet.camera3d.transform.rotation * Vector3.up;
        Run("frames 15");
        // A dot of -1 means the camera's up has turned half round in 15 frames; after 29 the roll
        // is still on, after 31 it is over.
        Assert.Equal(-1f, Vector3.Dot(up, Jet.camera3d.transform.rotation * Vector3.up), 2);
        Run("frames 14");
        Assert.Equal("f16_roll", Jet.State.StateName);
        Run("frames 2");
        Assert.Equal("f16_main", Jet.State.StateName);
        Assert.Equal(PlaneBehaviour.OverInput.None, Jet.execRoll);
    }

    // Moves the touch inside the control rect, 12 px (0.075) a frame, so it is never near-still.
    static void Sweep(int frames)
    {
        // Touch x runs 200, 212, ... 332 over 12 frames, so no frame is still.
        for (int i = 0; i < frames; i++) Run("touch " + (200 + 12 * i) + " 284", "frames 1");
    }

    [Fact]
    public void RollIsDisarmedByAStillTouchOrLiftingAndRefreshedBySameSide()
    {
        Battle();
        Run("touch 100 284", "frames 1", "touch 320 284", "frames 2", "touch 540 284", "frames 1");
        Assert.Equal("f16_main", Jet.State.StateName);   // the still frame inside disarmed Left
        Run("release", "frames 2", "touch 100 284", "frames 1");
        Assert.Equal("f16_main", Jet.State.StateName);   // lifting disarmed Right
        // The sweep moves every frame, so nothing disarms; the touch at 120 then hits the same
        // left side as the touch at 100 and only refreshes it, setting rollTimer back to 0.3
        // without a roll.
        Sweep(12);
        Run("touch 120 284", "frames 1");
        Assert.Equal(PlaneBehaviour.OverInput.None, Jet.execRoll);
        Assert.Equal(0.3f, Jet.rollTimer);
        Sweep(12);   // 0.4 s after the first flick, but within 0.3 s of the refresh
        Run("touch 540 284", "frames 1");
        Assert.Equal("f16_roll", Jet.State.StateName);
    }

    [Fact]
    public void EnemyAppearsAfterTwoSecondsFiresBanksAwayAndLeaves()
    {
        Battle();
        Run("frames 110");
        Assert.Empty(Om.Planes);
        Run("frames 10");
        var e = Om.Planes.Single();
        Vector3 at = e.GetPosition();
        // Spawn x is -20 plus a multiple of 4, e.g. -8 gives (-8 + 20) % 4 = 0; float % is exact
        // for such whole numbers.
        Assert.Equal(0f, (at.x + 20) % 4);
        Assert.InRange(at.x, -20f, 20f);
        Assert.Equal(1f, at.y);
        Assert.InRange(at.z, 140f, 150f);
        Run("frames 10");
        Assert.Equal(at.z - 10, e.GetPosition().z, 3);
        for (int i = 0; i < 200 && e.State.StateName == "enemy_move"; i++) Run("frames 1");
        Assert.Equal("enemy_escape", e.State.StateName);
        // The firing line moves back with distance from the centre: at x -8 it lies at z 50 to 52,
        // which is why the locking test starts an enemy at (-8, 52.5).
        Assert.InRange(e.GetPosition().z, 38 + 1.5f * Mathf.Abs(at.x), 40 + 1.5f * Mathf.Abs(at.x));
        Assert.Contains("one shot se_enemy_fire", Printed);
        Assert.Contains(Om.Missiles, m => m.State.StateName == "missile_move");
        Run("frames 92");
        // A spawn right of centre banks to 45 degrees, one left of it to 315, that is -45, and
        // both then head back toward x 0.
        Assert.Equal(at.x > 0 ? 45f : 315f, e.transform.localEulerAngles.z, 1);
        Assert.True(Mathf.Abs(e.GetPosition().x) < Mathf.Abs(at.x));
        Run("frames 100");
        Assert.DoesNotContain(e, Om.Planes);
    }

    [Fact]
    public void SpawnDelayFollowsMovingCountMultiplesOfFiveAndScoreCaps()
    {
        Battle();
        var battle = SceneState;
        // The delay set at a spawn, with other enemies at z (the new one moves too).
        float Delay(int score, int others = 0, float z = 150)
        {
            // Kills every plane and holds spawning off for a frame, so the dying ones are gone
            // before the new count is set up.
            foreach (var e in Om.Planes) e.RequestState = "request_die";
            SpawnTime.SetValue(battle, 100f);
            Run("frames 1");
            for (int i = 0; i < others; i++) Enemy(0, z);
            Om.Score = score;
            // 0.001 s runs out in the next frame, so exactly one enemy spawns and the timer then
            // holds the delay it chose.
            SpawnTime.SetValue(battle, 0.001f);
            Run("frames 1");
            Assert.Equal(others + 1, Om.Planes.Count);
            return (float)SpawnTime.GetValue(battle);
        }
        Assert.InRange(Delay(5, 5), 1f, 2f);   // 6 moving: before the multiple of 5
        Assert.InRange(Delay(1, 4), 3f, 4f);
        // score and range: a multiple of 5, then the caps 2, 6, 9, 18 and one past each
        float[][] table =
        {
            new[] { 0f, 3, 3.5f }, new[] { 2f, 3, 4 }, new[] { 3f, 2, 3 }, new[] { 6f, 2, 3 },
            new[] { 7f, 1, 2 }, new[] { 9f, 1, 2 }, new[] { 11f, 0.5f, 1 }, new[] { 18f, 0.5f, 1 },
            new[] { 19f, 0, 0.5f },
        };
        // Each row gives score, lowest and highest delay with no other enemy; the score is stored
        // as float and cast back.
        foreach (var c in table) Assert.InRange(Delay((int)c[0]), c[1], c[2]);
        Assert.InRange(Delay(1, 5, 39), 3f, 4f);   // those 5 fire and escape: not moving
    }

    [Fact]
    public void LockedEnemiesGetMissilesThatHitAndScore()
    {
        Battle();
        Enemy(-8, 52.5f).isHit = true;   // hit as it reaches its firing line: it dies once, unfired
        Run("frames 2");
        Assert.Equal(1, Om.Score);
        var pair = new[] { Enemy(0, 150), Enemy(2, 150) };
        Run("frames 1");
        Assert.Equal(2, Jet.lockList.Count);
        Assert.Equal(2, Count(Printed, "one shot se_select"));
        Assert.All(Jet.lockList, l => Assert.True(l.cursor.activeSelf));
        Run("frames 11");
        Assert.Empty(Om.Missiles);
        float x = pair[1].GetViewPortPoint(Jet.camera3d).x;
        // Cursor x is the enemy's viewport offset from the centre times 640, e.g. viewport 0.51
        // puts it at 6.4.
        Assert.Equal((x - 0.5f) * 640, Jet.lockList[1].cursor.transform.localPosition.x, 3);
        Run("frames 2");   // 0.2 s after the lock
        Assert.Equal(2, Om.Missiles.Count);
        Run("frames 2");
        // The second lock of a frame drops first, so the two missiles are in different states
        // here.
        Assert.Equal(new[] { "self_missile_move", "self_missile_drop" }, Om.Missiles.Select(m => m.State.StateName));
        Run("frames 10");
        Assert.Equal(2, Count(Printed, "one shot se_launch"));
        // Taken now, as lockList is empty once the targets die and the cursors are then checked as
        // inactive.
        var cursors = Jet.lockList.Select(l => l.cursor).ToList();
        Run("frames 80");
        Assert.All(pair, e => Assert.False(e.mesh.activeSelf));
        Assert.Equal(3, Om.Score);
        Assert.Equal("3", Text("Score"));
        Assert.Equal(3, Count(Printed, "exploded"));
        Assert.Equal(3, Count(Printed, "one shot se_enemy_explosion"));
        Assert.Empty(Om.Missiles);
        Assert.Empty(Jet.lockList);
        Assert.All(cursors, c => Assert.False(c.activeSelf));
        Enemy(0, 150);
        Enemy(2, 150);   // the pooled missiles handed out again: the second drops for 0.1 s again
        Run("frames 16");
        Assert.Equal("self_missile_drop", Om.Missiles[1].State.StateName);
        Run("frames 200");   // 4 s after the hits they are removed
        Assert.All(pair, e => Assert.Contains(e, Om.Planes));
        Run("frames 30");
        Assert.All(pair, e => Assert.DoesNotContain(e, Om.Planes));
    }

    [Fact]
    public void LockBandIsJustRightOfTheCursor_AndMissilesDropFromTheJet()
    {
        Battle();
        // At z 149 the cursor (viewport x 0.5) sees world x 1 as 0.01 of viewport x.
        var inside = Enemy(4.5f, 150);
        Enemy(5.5f, 150);
        Enemy(-1f, 150);
        Run("frames 1");
        Assert.Equal(0.5f, Jet.camera2d.WorldToViewportPoint(Jet.lockObject.transform.position).x, 4);
        Assert.Equal(inside, Jet.lockList.Single().target);
        Run("touch 420 284", "frames 40");   // steered right: the jet and the cursor move
        var far = Enemy(34, 150);
        MissileBehaviour Missile() => Om.Missiles.SingleOrDefault(m => m.targetBehaviour == far);
        for (int i = 0; i < 30 && Missile() == null; i++) Run("frames 1");
        Assert.Equal(Jet.transform.position.x, Missile().transform.position.x, 3);   // launched at the jet
        // At the switch from drop to move the missile is only 0.04 to 0.06 from the jet.
        for (int i = 0; i < 30 && Missile().State.StateName != "self_missile_move"; i++) Run("frames 1");
        Assert.InRange(Vector3.Distance(Jet.transform.position, Missile().transform.position), 0.04f, 0.06f);
    }

    [Fact]
    public void CursorsAreReleasedNearTheJetAndOrphanMissilesVanishUnscored()
    {
        Battle();
        var target = Enemy(0, 150);
        for (int i = 0; i < 30 && Om.Missiles.Count == 0; i++) Run("frames 1");
        target.RequestState = "request_die";   // gone while its missile is on the way
        var near = Enemy(0, 25);   // in the band; it fires at once and comes on at 42/s
        Run("frames 1");
        Assert.Equal(near, Jet.lockList.Single().target);   // the gone target's cursor is released
        var cursor = Jet.lockList[0].cursor;
        // Six frames bring near to the jet, where its cursor is released; the missile whose target
        // died is gone without adding to the score.
        Run("frames 6");
        Assert.Empty(Jet.lockList);
        Assert.False(cursor.activeSelf);
        Assert.DoesNotContain(Om.Missiles, m => m.State.StateName.StartsWith("self"));
        Assert.Equal(0, Om.Score);
    }

    [Fact]
    public void SteeringTweenLeavesMissileDropsAndEnemyBanksRunning()
    {
        Battle();
        var attacker = Enemy(-20, 71);   // fires at once, aimed where the jet is now
        Enemy(0, 150);
        Enemy(2, 150);   // locked in the same frame: its missile drops 0.1 s
        for (int i = 0; i < 30 && Om.Missiles.Count < 3; i++) Run("frames 1");
        Run("touch 600 284", "frames 1");   // a jump: the touch position tweens
        Assert.Equal(PlaneBehaviour.TouchState.Tween, Jet.touchState);
        Run("frames 10");
        // Both jet missiles are moving while the steering tween runs, so the tween does not hold
        // up the drop.
        Assert.Equal(2, Om.Missiles.Count(m => m.State.StateName == "self_missile_move"));
        Run("frames 80");
        Assert.Equal("enemy_escape", attacker.State.StateName);
        Assert.Equal(315f, attacker.transform.localEulerAngles.z, 1);
        Assert.Equal("f16_main", Jet.State.StateName);
    }

    [Fact]
    public void EnemyMissileOnTheJetEndsTheGame()
    {
        Battle();
        Enemy(0, 150);   // locked
        // At x -8 the firing line is z 50 to 52, so an enemy at z 42 is already past it.
        Enemy(-8, 42);   // fires at once
        Om.Score = 12;
        for (int i = 0; i < 60 && !Jet.isHit; i++) Run("frames 1");
        Jet.execRoll = PlaneBehaviour.OverInput.Left;   // a roll due in the frame of the hit: the hit stands
        Run("frames 1");
        Assert.Equal("f16_die", Jet.State.StateName);
        Assert.Contains("Detonator: F16 exploded", Printed);
        Assert.Contains("one shot se_jet_explosion", Printed);
        Assert.False(Jet.mesh.activeSelf);
        var cursor = Jet.lockList.Single().cursor;
        Run("frames 1");
        Assert.Equal("MainSceneEnd", SceneState.StateName);
        Assert.False(cursor.activeSelf);
        Assert.False(Jet.lockObject.activeSelf);
        // \S+ takes one token before the score, and the newline ends it at 12, so a score such as
        // 120 would not match.
        Assert.Matches(@"Lobi: SendRanking \S+ 12\n", Printed);
        Run("frames 50");
        Assert.Contains("SendRankingCallback : {\"status_code\":\"0\"}", Printed);
        // The game-over panel, and with it the single StopRecording, comes within the 15 frames
        // after these 50.
        Assert.False(Find("GameOver").activeSelf);
        Assert.DoesNotContain("Kamcord.StopRecording", Printed);
        Run("frames 15");
        Assert.True(Find("GameOver").activeSelf);
        Assert.Equal(1, Count(Printed, "Kamcord.StopRecording"));
        Run("click MainScene ClickReplay", "click MainScene ClickTitle", "frames 40");
        Assert.Contains("Kamcord.ShowView", Printed);
        Assert.Contains("i-mobile: show FULLSCREEN_SPOT_ID", Printed);
        Assert.Contains("scene: TitleScene", Printed);
        Run("click TitleScene ClickRanking");   // the ranking view shows the score sent
        Assert.Matches(@"Lobi: PresentRanking \S+: 12\n", Printed);
    }

    [Fact]
    public void PauseMenuStopsTheBattleAndExitReturnsToTitle()
    {
        Battle();
        Run("frames 30");   // the fade-in ends
        var e = Enemy(0, 150);
        // Boxed float compared with Equals below, so the paused timer must not move at all.
        object spawnIn = SpawnTime.GetValue(SceneState);
        // The second click, ten frames later, leaves the menu open, as the single Kamcord.Pause
        // shows.
        Run("click MainScene ClickPause", "frames 10", "click MainScene ClickPause");
        Assert.True(Find("Menu").activeSelf);
        Assert.True(Om.Pause);
        Assert.Equal(150f, e.GetPosition().z);
        Assert.Equal(spawnIn, SpawnTime.GetValue(SceneState));
        Assert.Equal(1, Count(Printed, "Kamcord.Pause"));
        Run("click MainScene ClickMenuBack", "frames 1");
        Assert.False(Find("Menu").activeSelf);
        Assert.Equal(149f, e.GetPosition().z);
        Assert.Contains("Kamcord.Resume", Printed);
        Run("click MainScene ClickMenuOtherGames", "click MainScene ClickOtherGames");
        Assert.Equal(2, Count(Printed, "GameFeatAppController.show"));
        // The last pause click comes while the exit menu is open; the exit menu stays, with the
        // pause menu hidden.
        Run("click MainScene ClickPause", "click MainScene ClickMenuExit", "click MainScene ClickPause");
        Assert.True(Find("ExitMenu").activeSelf);
        Assert.False(Find("Menu").activeSelf);
        Run("click MainScene ClickExitMenuNo");
        Assert.False(Find("ExitMenu").activeSelf);
        Assert.True(Find("Menu").activeSelf);
        Run("click MainScene ClickMenuExit", "click MainScene ClickExitMenuYes");
        Assert.Contains("Kamcord.StopRecording", Printed);
        Run("frames 40");
        Assert.Contains("scene: TitleScene", Printed);
    }

    [Fact]
    public void SpaceFlipsTimeScaleOncePerPressEvenWhenHeld()
    {
        Battle();
        Run("key space");
        Assert.Equal(0f, Time.timeScale);
        Run("key space");
        Assert.Equal(1f, Time.timeScale);
        // Held over four frames, the key flips time scale once, at the press.
        EngineHost.SetKey(KeyCode.Space, true);
        Run("frames 4");
        Assert.Equal(0f, Time.timeScale);
        EngineHost.SetKey(KeyCode.Space, false);
        Run("frames 1", "key space");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void SandboxTouchPosesTheHelpersAndCompleteRotEasesBack()
    {
        Load("TestScene");
        // In this scene 480 is touch x 1, as the label reads (1.00,0.00).
        Run("touch 480 284", "frames 1");
        Assert.Equal("(1.00,0.00) = length(1.000)", Text("Label"));
        Assert.Equal(0.6f, Find("F16").transform.localPosition.x, 4);
        Assert.Equal(80f, Find("obj_rot_z").transform.localEulerAngles.z, 2);
        Assert.Equal(15f, Find("obj_rot_y").transform.localEulerAngles.y, 2);
        Run("frames 59");
        Assert.Equal("(1.00,0.00) = length(0.000)", Text("Label"));
        Assert.Equal(0f, Find("Missile").transform.localPosition.z, 3);
        Get<TestScene>("TestScene").completeRot();
        Run("frames 1");
        // One frame after completeRot the y turn is between its 15 and 0; 14 more frames bring it
        // to 0.
        Assert.InRange(Find("obj_rot_y").transform.localEulerAngles.y, 1f, 14f);
        Run("frames 14");
        Assert.Equal(0f, Find("obj_rot_y").transform.localEulerAngles.y, 2);
    }
}
