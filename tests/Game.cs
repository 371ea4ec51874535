using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes that example/ builds, frame by frame, as its start does.
/// </summary>
static class Game
{
    public static void farm(int seed)
    {
        UnityEngine.Random.InitState(seed);
        Scenes.start();
        SceneManager.LoadScene("farm");
        run(Scenes.Step);
    }

    public static void run(float seconds, params string[] keys) => Scenes.play(seconds, 0, 0, keys);

    public static bool waitFor(Func<bool> condition, float seconds = 30)
    {
        for (float t = 0; t < seconds && !condition(); t += Scenes.Step)
        {
            run(Scenes.Step);
        }
        return condition();
    }

    // Space, then its release on the next frame.
    public static void pressSpace()
    {
        run(0.1f, "space");
        run(Scenes.Step);
    }

    public static Field[] enabled() => MapData.get().m_fields.Where((field, i) => field != null && MapData.get().m_enabledFields[i]).ToArray();

    public static Field openPlot()
    {
        pressSpace();
        Assert.True(waitFor(() => enabled().Length > 0));
        return enabled()[0];
    }

    // An open plot planted with this crop, after its longest growth.
    public static Field ripePlot(CropType crop)
    {
        Field field = openPlot();
        plant(field, crop);
        run(10.1f);
        return field;
    }

    public static Player player => Main.get().m_player;

    public static void goTo(Vector3 position) => player.transform.position = position;

    public static void plant(Field field, CropType crop)
    {
        goTo(field.transform.position + new Vector3(0, 0, -2));
        run(Scenes.Step, ((int)crop).ToString());
    }

    public static void harvest(Field field)
    {
        goTo(field.transform.position + new Vector3(0, 0, -2));
        run(Scenes.Step, "e");
    }

    public static void send(string key)
    {
        goTo(new Vector3(0, 0, -3));
        run(Scenes.Step, key);
    }

    public static string playRound(params string[] sends) => playRound(true, sends);

    /// <summary>
    /// Plants every plot that the cursor opens with its wanted crop or another, harvests ripe ones
    /// and sends them with the next of these keys; once the keys are used up the rest rot. Returns
    /// the letter.
    /// </summary>
    public static string playRound(bool wanted, params string[] sends)
    {
        int sent = 0;
        GameObject letter = Main.get().m_letter;
        for (float t = 0; t < 300 && !letter.activeInHierarchy; t += 0.2f)
        {
            foreach (Field field in enabled())
            {
                if (field.m_planted == CropType.none)
                {
                    plant(field, wanted ? field.m_wanted : (CropType)((int)field.m_wanted % 3 + 1));
                }
                else if (sent < sends.Length && field.isReadyToHarvest() && !field.isFullyDead())
                {
                    harvest(field);
                    send(sends[sent++]);
                }
            }
            run(0.2f);
        }
        Assert.Equal(sends.Length, sent);
        Assert.True(letter.activeInHierarchy);
        return Main.get().m_letterText.text;
    }
}
