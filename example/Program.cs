// The start: reads lines of "seconds keys... [mouse=DX,DY]" from standard input, plays that long
// with those keys held, then prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Sets up the scenes once, then for each input line runs a batch of fixed frames and prints a
// report. The report lists only objects active at that moment and empties Engine.played, so its
// sounds line covers just the frames since the previous report.
Scenes.start();
string line;
while ((line = Console.ReadLine()) != null)
{
    // Blank lines give no words and are skipped; the first word is the seconds, and the rest are
    // key names or a mouse= setting.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    float[] mouse = { 0, 0 };
    List<string> keys = new List<string>();
    foreach (string word in words.Skip(1))
    {
        if (word.StartsWith("mouse="))
        {
            // Drops the six characters of "mouse=" and parses in the invariant culture, so
            // "mouse=3,-1.5" gives {3, -1.5} in any locale; at least two numbers are needed, and a
            // later mouse= word replaces an earlier one.
            mouse = word.Substring(6).Split(',').Select(axis => float.Parse(axis, CultureInfo.InvariantCulture)).ToArray();
        }
        else
        {
            keys.Add(word);
        }
    }
    // "1" plays 50 frames of 0.02 s, each with the same keys and mouse deltas.
    Scenes.play(float.Parse(words[0], CultureInfo.InvariantCulture), mouse[0], mouse[1], keys.ToArray());
    print();
}

static string at(Component component) => FormattableString.Invariant($"at ({component.transform.position.x:F1}, {component.transform.position.z:F1})");

static void print()
{
    Console.WriteLine(FormattableString.Invariant($"== {Time.time:F2} s, scene {Engine.scene}"));
    foreach (Text text in Object.FindObjectsOfType<Text>())
    {
        // Continuation lines are indented six spaces, the width of "text: ".
        Console.WriteLine("text: " + text.text.Replace("\n", "\n      "));
    }
    foreach (Player player in Object.FindObjectsOfType<Player>())
    {
        // Names the animator bools that are true, each with a leading space, e.g. " moving
        // carrying".
        string bools = string.Concat(new[] { "moving", "carrying" }.Where(player.m_animator.GetBool).Select(name => " " + name));
        Console.WriteLine($"player {player.transform.position}{bools}");
        Console.WriteLine($"camera {player.m_camera.position}, cursor {Cursor.lockState}{(Cursor.visible ? " visible" : "")}");
    }
    foreach (SourisBehaviour mouse in Object.FindObjectsOfType<SourisBehaviour>())
    {
        Console.WriteLine($"mouse cursor {mouse.transform.position}");
    }
    foreach (Image image in Object.FindObjectsOfType<Image>().Where(image => image.color.a > 0))
    {
        Console.WriteLine(FormattableString.Invariant($"image {image.name}: {image.sprite?.name} {at(image)} alpha {image.color.a:F2}"));
    }
    foreach (SpriteRenderer sprite in Object.FindObjectsOfType<SpriteRenderer>().Where(sprite => sprite.color.a > 0))
    {
        Console.WriteLine(FormattableString.Invariant($"sprite {sprite.name}: {sprite.sprite?.name} {at(sprite)} alpha {sprite.color.a:F2}"));
    }
    foreach (Field field in Object.FindObjectsOfType<Field>())
    {
        Material material = field.m_renderer.material;
        Console.WriteLine(FormattableString.Invariant($"plot {at(field)}: {material.mainTexture.name} alpha {material.GetColor("_Color").a:F2}"));
    }
    // Looping, playing sources count as music; one-shot clips show on the sounds line instead.
    foreach (AudioSource music in Object.FindObjectsOfType<AudioSource>().Where(source => source.loop && source.isPlaying))
    {
        Console.WriteLine(FormattableString.Invariant($"music {music.clip.name} volume {music.volume:F2}"));
    }
    foreach (Animation animation in Object.FindObjectsOfType<Animation>().Where(animation => animation.isPlaying))
    {
        Console.WriteLine($"playing {animation.clip.name}");
    }
    if (Engine.played.Count > 0)
    {
        // Repeats collapse by clip name: three plays of pop print "pop x3".
        Console.WriteLine("sounds: " + string.Join(", ", Engine.played.GroupBy(clip => clip.name).Select(group => group.Count() > 1 ? $"{group.Key} x{group.Count()}" : group.Key)));
        Engine.played.Clear();
    }
}
