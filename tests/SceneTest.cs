using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads scene 0 as the example does, on empty prefs, and drives it with the example's own commands. Every test
/// also checks that no script threw.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly List<string> lines = new List<string>();

    protected SceneTest() : this(1) { }

    protected SceneTest(int seed, Action beforeStart = null)
    {
        Engine.Reset();
        Engine.Output = lines.Add;
        AdManager.Instance.RewardedAvailable = true;
        // As at a fresh start of the program: the first staircase faces left (a static the rounds flip).
        SingleStaircase.currentStaircaseSide = StaircaseSide.Left;
        UnityEngine.Random.InitState(seed);
        beforeStart?.Invoke();
        Program.Start(null);
    }

    public void Dispose()
    {
        Engine.Output = Console.WriteLine;
        Assert.DoesNotContain(lines, l => l.StartsWith("[exception]"));
    }

    protected void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Run(command);
        }
    }

    /// <summary>The lines written from now on, while the commands run.</summary>
    protected List<string> LinesOf(params string[] commands)
    {
        int from = lines.Count;
        Run(commands);
        return lines.Skip(from).ToList();
    }

    protected static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Last(c => c.gameObject.name == name);
    }

    protected static bool IsActive(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.name == name);
    }

    protected static string TextOf(string name) => Find<Text>(name).text;

    protected static EnemyController Enemy => UnityEngine.Object.FindObjectsOfType<EnemyController>().Last();

    /// <summary>Chooses a team, presses play and OK on the target: the player climbs and aims.</summary>
    protected void StartMatch()
    {
        Run("press TeamCard3", "press PlayButton", "press TargetOkButton");
    }

    /// <summary>
    /// Waits for the aim sweep and taps when the ball, which leaves 0.15 s after the tap, will fly at the box
    /// of that score on the current tower; then waits for the ball to land.
    /// </summary>
    protected void HitBox(int score)
    {
        var gun = UnityEngine.Object.FindObjectsOfType<PlayerGun>().Single();
        var box = Enemy.GetComponentsInChildren<ScoreBox>().Single(b => b.myScore == score).transform;
        float last = float.NaN;
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Advance(1 / 60f);
            if (!gun.aimingLine.gameObject.activeInHierarchy)
            {
                last = float.NaN;
                continue;
            }
            float now = Angle(gun.bulletDirection.position - gun.bulletInitialPos.position);
            float target = Angle(box.position - gun.bulletInitialPos.position);
            if (!float.IsNaN(last) && Mathf.Abs(now + (now - last) * 9 - target) < 1.5f)
            {
                Run("tap", "wait 1.5");
                return;
            }
            last = now;
        }
        throw new Exception("the aim never reached the " + score + " box");
    }

    /// <summary>Steps frames until the one object of that type exists, half a second at most, and returns it.</summary>
    protected static T AwaitOne<T>() where T : Component
    {
        for (int frame = 0; frame < 30 && !UnityEngine.Object.FindObjectsOfType<T>().Any(); frame++)
            Engine.Advance(1 / 60f);
        return UnityEngine.Object.FindObjectsOfType<T>().Single();
    }

    /// <summary>The teams of a pool's matches, team A then team B of each.</summary>
    protected static int[] Teams(SinglePoolMatches pool) => pool.totalMatchesInPool.SelectMany(m => new[] { m.teamA.index, m.teamB.index }).ToArray();

    static float Angle(Vector3 v) => Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
}
