using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The scene and the scripts' static fields are shared, so one test runs at a time, each on a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene built by the start's own code, driven by its commands.</summary>
public abstract class Scene
{
    protected readonly Game game = new Game();

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
            game.Command(command);
    }

    /// <summary>Bots hold their fire away at (6, 3), and the bullets in flight are gone.</summary>
    protected void Quiet()
    {
        foreach (Bot bot in All<Bot>())
            bot.bulletDelay = 1e6f;
        foreach (Bullet bullet in All<Bullet>())
            Object.Destroy(bullet.gameObject);
        Do("run 1");
        foreach (Bot bot in All<Bot>())
            bot.transform.position = new Vector3(6, 3, 0);
    }

    /// <summary>Every bot of the wave is killed, so the base is open.</summary>
    protected void ClearWave()
    {
        Do("run 1");
        foreach (Bot bot in All<Bot>())
            bot.takeDamage(1000, 0);
        Quiet();
    }

    protected static string Text(string name)
    {
        return Object.FindObjectsOfType<TMP_Text>().Where(t => t.name == name && t.enabled).Select(t => t.text).FirstOrDefault();
    }

    protected static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
}
