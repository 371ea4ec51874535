/*
 * Plays full rounds with playRound and checks the letter text that follows from the keys used to
 * send each harvested crop. It also checks that a new round clears the map and opens more plots,
 * and that a death letter goes back to the title screen. Several rounds run one after another on
 * the same seed, so each letter depends on the rounds played before it.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>
/// The round end: the letter scored from what was sent, the next round, and game over.
/// </summary>
public class RoundTests
{
    [Fact]
    public void lettersFollowWhatWasSent()
    {
        farm(21);
        pressSpace();
        // The four rounds with seed 21 build on each other, and each pressSpace closes the
        // previous letter and starts the next round.
        Assert.Contains("What would I do without you", playRound("1", "1", "1", "1", "3"));
        pressSpace();
        Assert.Contains("say hello to our new childs Junior 1 Junior 2 \n", playRound("1", "1", "1", "1", "3", "3", "3"));
        pressSpace();
        Assert.StartsWith("Walter, some guy came to the house today and took one of our childs.", playRound("1", "3", "3", "3", "3", "3", "3", "3", "3"));
        pressSpace();
        Assert.StartsWith("Walter,\nwe just lost Junior 2 \n", playRound("1", "1", "1", "1", "1", "1", "1", "1", "1", "1", "3"));

        farm(22);
        pressSpace();
        // With false, every plot gets a crop other than the one it wants: a wanted value of 1
        // gives 2, 2 gives 3 and 3 gives 1.
        Assert.EndsWith("death of your wife Louise.\n\nC. K.", playRound(false, "1", "1", "1", "1", "1"));

        farm(23);
        pressSpace();
        Assert.Contains("She appeared to have starved to death.", playRound("1", "1", "1", "1", "1"));

        // Both cases replay the same first two rounds on seed 26, so only the third round's sends
        // decide which ending letter shows.
        foreach ((string[] sends, string letter) in new[] { (new[] { "1", "3", "3" }, " starved to death. Please send 1 vegetables"), (new[] { "1" }, "Louise and your childs.") })
        {
            farm(26);
            pressSpace();
            playRound("1", "1", "1", "3", "3");
            pressSpace();
            playRound("1", "1", "1", "1", "3", "3", "3");
            pressSpace();
            Assert.Contains(letter, playRound(sends));
        }
    }

    [Fact]
    public void nextRoundResetsTheMapAndOpensTwoMorePlots()
    {
        farm(24);
        pressSpace();
        // This round sends four crops, so playRound leaves the fifth plot to rot.
        Assert.Contains("What would I do without you", playRound("1", "1", "1", "3"));
        Field dead = Assert.Single(enabled(), field => field.isFullyDead());
        Field harvested = MapData.get().m_fields.First(field => field != null && field != dead && field.gameObject.activeSelf);
        pressSpace();
        Assert.False(Main.get().m_letter.activeSelf);
        // The next round raises the plot limit from five to seven, keeps the dead plot open and
        // turns off and resets every harvested plot.
        Assert.Equal(7, MapData.get().m_maxField);
        Assert.Same(dead, Assert.Single(enabled()));
        Assert.False(harvested.gameObject.activeSelf);
        Assert.Equal(harvested.m_plantable, harvested.m_renderer.material.mainTexture);
        Assert.Equal(CropType.none, harvested.m_planted);
        Assert.Equal(dead.m_notPlantable, dead.m_renderer.material.mainTexture);
        Assert.True(waitFor(() => enabled().Length == 7, 80));
        Assert.True(dead.isFullyDead());
    }

    [Fact]
    public void deathLetterLeadsBackToTheTitleScreen()
    {
        farm(25);
        pressSpace();
        playRound("3");
        // The frame with the key press still shows the farm, and the title screen loads on the
        // next step.
        run(0.1f, "space");
        Assert.Equal("farm", Engine.scene);
        run(Scenes.Step);
        Assert.Equal("TitleScreen", Engine.scene);
        run(0.1f, "space");
        // Adding 0.1 s and 6.5 s gives 6.6 s, which is past the 6.58 s after which the title test
        // sees the farm, and the new game opens with no plots.
        run(6.5f);
        Assert.Equal("farm", Engine.scene);
        Assert.True(Main.get().m_letter.activeSelf);
        Assert.Contains("Walter Junior will arrive", Main.get().m_letterText.text);
        Assert.Empty(enabled());
    }
}
