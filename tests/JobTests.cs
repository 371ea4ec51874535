using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;
using static Game;

/// <summary>
/// One test a job of the game, played through the scenes that example/ builds.
/// </summary>
public class JobTests
{
    [Fact]
    public void titleScreenFadesAndLoadsTheFarm()
    {
        Scenes.start();
        LoadLevel title = Object.FindObjectsOfType<LoadLevel>()[0];
        AudioSource music = title.GetComponent<AudioSource>();
        run(0.1f, "space");
        run(2.9f);
        Assert.InRange(title.fader1.GetComponent<SpriteRenderer>().color.a, 0.99f, 1.01f);
        run(2.0f);
        Assert.Equal(0, music.volume);
        run(1.0f);
        Assert.InRange(title.fader2.GetComponent<SpriteRenderer>().color.a, 0.99f, 1.01f);
        run(0.38f);
        Assert.Equal("TitleScreen", Engine.scene);
        run(0.2f);
        Assert.Equal("farm", Engine.scene);
    }

    [Fact]
    public void letterThenCursorOpensAPlot()
    {
        farm(1);
        Assert.True(Main.get().m_letter.activeSelf);
        Assert.Contains("Louise", Main.get().m_letterText.text);
        pressSpace();
        Assert.False(Main.get().m_letter.activeSelf);
        run(7.4f);
        Assert.Empty(enabled());
        run(1.3f);
        Field field = Assert.Single(enabled());
        Assert.NotEqual(CropType.none, field.m_wanted);
        Assert.Equal(Main.get().m_wantedSprites[(int)field.m_wanted - 1], Main.get().m_wantedImage.sprite);
        Assert.Equal(field.transform.position + new Vector3(0, 1.5f, 0), Main.get().m_wantedImage.transform.parent.position);
        run(0.3f);
        Assert.True(field.gameObject.activeInHierarchy);
        Assert.Equal(1, field.m_renderer.material.GetColor("_Color").a);
        Assert.Equal(1, Main.get().m_wantedImage.color.a);
    }
}
