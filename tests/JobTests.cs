/*
 * Drives the game through whole scenes with the helpers from Game and checks what each job leaves
 * on screen: sprite and material states, button alphas, animator flags, cursor lock, camera
 * position and the clips recorded in Engine.played. Each test starts from a seeded farm or from
 * the title screen, moves time forward with run or Scenes.play, and asserts on the state after a
 * fixed span of seconds. Game.cs turns off test parallelization, so the tests share the engine one
 * at a time and each one reloads its scene at the start.
 */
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
        // The timings add up from the key press: 0.1 + 2.9 puts fader1 at full alpha at 3.0 s, the
        // music is silent at 5.0 s, fader2 is full at 6.0 s, the title scene is still loaded at
        // 6.38 s and the farm is loaded at 6.58 s.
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
        // Once the letter is gone, no plot is open after 7.4 s but one is open after 8.7 s.
        run(7.4f);
        Assert.Empty(enabled());
        run(1.3f);
        Field field = Assert.Single(enabled());
        Assert.NotEqual(CropType.none, field.m_wanted);
        // The crop value minus one indexes m_wantedSprites, so crop value 1 picks index 0; the
        // hint sits 1.5 units above the plot.
        Assert.Equal(Main.get().m_wantedSprites[(int)field.m_wanted - 1], Main.get().m_wantedImage.sprite);
        Assert.Equal(field.transform.position + new Vector3(0, 1.5f, 0), Main.get().m_wantedImage.transform.parent.position);
        run(0.3f);
        Assert.True(field.gameObject.activeInHierarchy);
        Assert.Equal(1, field.m_renderer.material.GetColor("_Color").a);
        Assert.Equal(1, Main.get().m_wantedImage.color.a);
    }

    [Fact]
    public void cursorVisitsRipePlotsFirstThenPolls()
    {
        farm(2);
        Field first = openPlot();
        plant(first, CropType.Turnip);
        // A turnip planted with no delay is expected to ripen within 10.1 s.
        Assert.True(waitFor(first.isReadyToHarvest, 10.1f));
        int opened = enabled().Length;
        Assert.True(waitFor(() => first.m_flaged));
        // The cursor flags the ripe plot before it opens another one, so the count of open plots
        // stays the same.
        Assert.Equal(opened, enabled().Length);
        run(0.3f);
        Assert.Equal(1, first.m_basketButton.m_image.color.a);
        // Five open plots fill the map in this first round, so hasFreeField must turn false.
        Assert.True(waitFor(() => enabled().Length == 5, 60));
        Assert.False(MapData.get().hasFreeField());
        // With no free field left, the wanted hint fades out instead of pointing at a new plot.
        Assert.True(waitFor(() => Main.get().m_wantedImage.color.a == 0, 15));
        Field last = enabled().First(field => field.m_planted == CropType.none);
        plant(last, CropType.Carrot);
        Assert.True(waitFor(() => last.m_flaged, 15));
    }

    [Fact]
    public void playerWalksRelativeToTheCameraAndStopsAtTheEdge()
    {
        farm(3);
        Vector3 rigOffset = Main.get().m_player.m_cameraRig.transform.position - player.transform.position;
        // One second of "w" moves z to -1 and "d" moves x to 3, so each key moves along one axis
        // at the starting camera angle.
        run(1, "w");
        Assert.Equal(-1, player.transform.position.z, 0.01f);
        Assert.True(player.m_animator.GetBool("moving"));
        Assert.True(player.m_audio.isPlaying);
        run(1, "d");
        Assert.Equal(3, player.transform.position.x, 0.01f);
        Assert.True(player.transform.forward.x > 0.9f);
        // The rig keeps the same offset from the player that it had at load.
        Assert.Equal(player.transform.position + rigOffset, player.m_cameraRig.transform.position);
        // A single step without a key is enough to stop the walk animation and the footstep audio.
        run(Scenes.Step);
        Assert.False(player.m_animator.GetBool("moving"));
        Assert.False(player.m_audio.isPlaying);
        // Ten seconds of "s" would go further than the map, so z must stop between -25 and -24.9
        // while x stays at 3.
        run(10, "s");
        Assert.InRange(player.transform.position.z, -25, -24.9f);
        Assert.Equal(3, player.transform.position.x, 0.01f);
    }

    [Fact]
    public void mouseTurnsAndPitchesTheCameraWithinItsBand()
    {
        farm(4);
        CameraRig rig = player.m_cameraRig;
        // Scenes.play takes two values after the duration that run always leaves at zero. Half a
        // second with 1.8 in the first one turns the rig until forward.x is sqrt(0.5), which is 45
        // degrees.
        Scenes.play(0.5f, 1.8f, 0);
        Assert.Equal(Mathf.Sqrt(0.5f), rig.transform.forward.x, 0.01f);
        // A large pitch either way must still leave the camera height inside [m_minHeight,
        // m_maxHeight].
        Scenes.play(1, 0, 5);
        Assert.InRange(rig.m_camera.position.y, rig.m_minHeight, rig.m_minHeight + 1);
        Scenes.play(2, 0, -5);
        Assert.InRange(rig.m_camera.position.y, rig.m_maxHeight - 1, rig.m_maxHeight);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        run(0.1f, "p");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        // Pressing "i" and "j" on the same frame is expected to leave the speeds at 1.25 and 0.75.
        run(0.1f, "i", "j");
        Assert.Equal(1.25f, rig.m_ySpeed);
        Assert.Equal(0.75f, rig.m_xSpeed);
    }

    [Fact]
    public void plantedCropsGrowToTheirLastSprite()
    {
        farm(5);
        Field field = openPlot();
        // Standing 3.9 units in front of the plot is still close enough to show the interact
        // button.
        goTo(field.transform.position + new Vector3(0, 0, -3.9f));
        run(0.3f);
        Assert.Equal(1, Main.get().m_showHideInteractButton.m_image.color.a);
        // The list of played clips is cleared here so that the single-clip check counts only the
        // planting.
        Engine.played.Clear();
        // Key "2" plants a carrot because plant() sends the crop's number as the key.
        run(Scenes.Step, "2");
        Assert.Equal(CropType.Carrot, field.m_planted);
        Assert.Equal("plant", Assert.Single(Engine.played).name);
        Assert.All(field.m_crops, crop => Assert.Equal(field.m_carrot[0], crop.m_renderer.sprite));
        run(4.9f);
        // At 4.9 s the plot has not reached its last sprite, but it has by 10.1 s, which is the
        // same 10.1 s that ripePlot waits.
        Assert.All(field.m_crops, crop => Assert.NotEqual(field.m_carrot[3], crop.m_renderer.sprite));
        run(5.2f);
        Assert.All(field.m_crops, crop => Assert.Equal(field.m_carrot[3], crop.m_renderer.sprite));
        Assert.True(field.isReadyToHarvest());
    }

    [Fact]
    public void harvestingCarriesTheCrop()
    {
        farm(6);
        Field field = ripePlot(CropType.Strawberry);
        goTo(field.transform.position + new Vector3(0, 0, -2));
        run(0.3f);
        Assert.Equal(1, Main.get().m_harvestButton.m_image.color.a);
        Engine.played.Clear();
        run(Scenes.Step, "e");
        Assert.Contains(Engine.played, clip => clip.name == "pop");
        Assert.All(field.m_crops, crop => Assert.False(crop.gameObject.activeSelf));
        Assert.Equal(field.m_notPlantable, field.m_renderer.material.mainTexture);
        // Strawberry gets index 2 of m_wantedSprites, the same crop-minus-one index the hint uses.
        Assert.Equal(Main.get().m_wantedSprites[2], Main.get().m_carryButton.m_image.sprite);
        Assert.True(player.m_animator.GetBool("carrying"));
        run(0.3f);
        Assert.Equal(1, Main.get().m_carryButton.m_image.color.a);
    }

    [Fact]
    public void deliveringSendsTheCropHome()
    {
        farm(7);
        Field field = ripePlot(CropType.Turnip);
        harvest(field);
        // Pressing "3" at (3, 0, 3) is expected to send the crop: only "bite" plays and every
        // carry, drop and send button fades out.
        goTo(new Vector3(3, 0, 3));
        run(0.3f);
        Assert.Equal(1, Main.get().m_send.m_image.color.a);
        Engine.played.Clear();
        run(Scenes.Step, "3");
        Assert.Equal("bite", Assert.Single(Engine.played).name);
        Assert.True(Main.get().m_letterBox.isPlaying);
        Assert.False(player.m_animator.GetBool("carrying"));
        run(0.3f);
        Assert.Equal(0, Main.get().m_carryButton.m_image.color.a);
        Assert.Equal(0, Main.get().m_dropButton.m_image.color.a);
        Assert.Equal(0, Main.get().m_send.m_image.color.a);
    }

    [Fact]
    public void ripePlotClickedByTheCursorRotsAndDies()
    {
        farm(8);
        Field field = openPlot();
        plant(field, CropType.Carrot);
        // With no harvest, the cursor should flag the carrot within 25 s, and 0.1 s later the
        // first rotting sprite shows.
        Assert.True(waitFor(() => field.m_flaged, 25));
        run(0.1f);
        Assert.Equal(field.m_carrotRotting[0], field.m_crops[0].m_renderer.sprite);
        Sprite basket = field.m_basketButton.m_image.sprite;
        run(0.06f);
        Assert.NotEqual(basket, field.m_basketButton.m_image.sprite);
        // About 10 s after the flag the plot is still not dead, and it becomes fully dead within
        // another 10.2 s.
        run(9.8f);
        Assert.False(field.isFullyDead());
        Assert.True(waitFor(field.isFullyDead, 10.2f));
        run(0.3f);
        Assert.Equal(field.m_notPlantable, field.m_renderer.material.mainTexture);
        Assert.Equal(0, field.m_basketButton.m_image.color.a);
        // Harvesting a dead plot leaves its crop visible and gives the player nothing to carry.
        harvest(field);
        Assert.True(field.m_crops[0].gameObject.activeSelf);
        Assert.False(player.m_animator.GetBool("carrying"));
    }

    [Fact]
    public void soundsShareAPoolOfTwentySources()
    {
        farm(9);
        AudioClip cash = Audio.get().cash;
        Audio.setSfxVolume(0.5f);
        // The first play passes true as its third argument and keeps its source. Of the 21 plays
        // after it, 19 are recorded and 2 are dropped, which leaves 20 sources in all and none
        // free.
        Audio.play(cash, 0.8f, true);
        Engine.played.Clear();
        for (int i = 0; i < 21; i++)
        {
            Audio.play(cash, 0.8f);
        }
        Assert.Equal(19, Engine.played.Count);
        Assert.Null(Audio.getSource());
        AudioSource[] sources = Audio.get().gameObject.GetComponents<AudioSource>();
        // Every source ends up at 0.5 × 0.8 = 0.4.
        Assert.All(sources, source => Assert.Equal(0.4f, source.volume));
        Audio.setSfxVolume(0.25f);
        // After the volume change, the first source (the one started with true) keeps 0.4, while
        // the second takes the new value 0.25.
        Assert.Equal(0.4f, sources[0].volume);
        Assert.Equal(0.25f, sources[1].volume);
        run(1);
        // After one second the one-shot clips have ended, so the second source is the first free
        // one again.
        Assert.Same(sources[1], Audio.getSource());
    }

    [Fact]
    public void buttonsFadeAndIconsFaceTheCamera()
    {
        farm(10);
        ShowHideButton carry = Main.get().m_carryButton;
        carry.show();
        run(0.1f);
        // A shown button is at alpha 0.4 after 0.1 s. hide() first sets alpha to 1, then it drops
        // to 0.6 after 0.1 s and to 0 by 0.3 s.
        Assert.Equal(0.4f, carry.m_image.color.a, 0.01f);
        carry.hide();
        Assert.Equal(1, carry.m_image.color.a);
        run(0.1f);
        Assert.Equal(0.6f, carry.m_image.color.a, 0.01f);
        run(0.2f);
        Assert.Equal(0, carry.m_image.color.a);
        Transform hint = Main.get().m_wantedImage.transform.parent;
        hint.position = new Vector3(10, 1.5f, 0);
        run(Scenes.Step);
        Vector3 toHint = hint.position - Main.get().m_camera.transform.position;
        toHint.y = 0;
        // Only the horizontal direction counts, so the hint faces the camera from the side even
        // when it sits at another height.
        Assert.Equal(1, Vector3.Dot(hint.forward, toHint.normalized), 0.001f);
        Renderer house = Object.FindObjectsOfType<EnableCastShadow>()[0].GetComponent<Renderer>();
        Assert.Equal(ShadowCastingMode.On, house.shadowCastingMode);
        Assert.True(house.receiveShadows);
    }
}
