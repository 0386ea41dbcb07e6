using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Visuals/Game and Audio options, saved in PlayerPrefs and applied, and the music and sound
// volumes.
public class OptionsTests
{
    static string Display(string row) { return GameHost.FindByName(row).transform.GetChild(1).Find("Display").GetComponent<Text>().text; }

    // In the Town's pause menu, one step up of Sensitivity is saved and given to the player.
    [Fact]
    public void SensitivityStepIsSavedAndGivenToThePlayer()
    {
        var host = new GameHost(1);
        host.Start(1);
        host.Run("key P");
        host.Run("click Options");
        host.Run("click Visuals/Game");

        host.Run("click Sensitivity/Right");

        Assert.Equal(2.6f, PlayerPrefs.GetFloat("playerSensitivity", 0f), 3);
        Assert.Equal(2.6f, Object.FindObjectOfType<Player>().mouseSensitivity, 3);
        Assert.Equal("2.6", Display("Sensitivity"));
    }

    // On the title (no Player) the arrows still work, and Sensitivity stops at 1.
    [Fact]
    public void SensitivityOnTheTitleStopsAtOne()
    {
        var host = new GameHost(1);
        host.Start(0);
        host.Run("click Options");
        host.Run("click Visuals/Game");

        string shown = "";
        for (int i = 0; i < 17; i++) shown += host.Run("click Sensitivity/Left");

        Assert.DoesNotContain("[Exception]", shown);
        Assert.Equal(1f, PlayerPrefs.GetFloat("playerSensitivity", 0f), 3);
        Assert.Equal("1.0", Display("Sensitivity"));
    }

    // Clicking a multiple-options row steps forward and wraps; its arrows stop at the ends.
    [Fact]
    public void MultipleOptionsRowWrapsButArrowsStopAtTheEnds()
    {
        var host = new GameHost(1);
        host.Start(0);
        host.Run("click Options");
        host.Run("click Visuals/Game");
        Assert.Equal("Medium", Display("Skin Tone"));

        host.Run("click Skin_Tone");
        host.Run("click Skin_Tone");
        Assert.Equal("Light", Display("Skin Tone"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerSkinID", -1));
        host.Run("click Skin_Tone/Left");
        Assert.Equal("Light", Display("Skin Tone"));

        host.Run("click Quality/Right");
        Assert.Equal("Ultra", Display("Quality"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        host.Run("click Quality/Left");
        Assert.Equal("Very High", Display("Quality"));
        Assert.Equal(4, QualitySettings.GetQualityLevel());
    }

    // Toggles switched off on the title are saved and applied again when the Town loads; Waterfall
    // Walls is saved even where no walls stand.
    [Fact]
    public void TogglesSavedOnTheTitleAreAppliedInTheTown()
    {
        var host = new GameHost(1);
        host.Start(0);
        host.Run("click Options");
        host.Run("click Visuals/Game");
        host.Run("click VisualsMenu/Cursor");
        host.Run("click Hand_Rendering/Checkbox");
        Assert.Equal(0, PlayerPrefs.GetInt("Cursor", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Hand Rendering", 1));
        Object.Destroy(GameHost.FindByName("MapOptions"));
        Object.Destroy(GameHost.FindByName("EveryWallMesh"));
        host.Run("wait 1");
        Assert.DoesNotContain("[Exception]", host.Run("click Waterfall_Walls"));
        Assert.Equal(0, PlayerPrefs.GetInt("Waterfall Walls", 1));
        host.Run("click Back_to_Options");
        host.Run("click Back_to_top_menu");

        host.Run("click Play");
        host.Run("wait 10");

        Transform visuals = GameHost.FindByName("VisualsMenu").transform;
        Assert.False(visuals.Find("Cursor/Checkbox").GetComponent<Toggle>().isOn);
        Assert.False(visuals.Find("Hand Rendering/Checkbox").GetComponent<Toggle>().isOn);
        Assert.False(visuals.Find("Waterfall Walls/Checkbox").GetComponent<Toggle>().isOn);
        Assert.False(GameHost.FindByName("Canvas").transform.Find("Cursor").GetComponent<Image>().enabled);
        WeaponDatabase wd = Object.FindObjectOfType<WeaponDatabase>();
        Assert.NotEmpty(wd.weaponHands);
        Assert.All(wd.weaponHands, hand => Assert.False(hand.activeSelf));
        Assert.False(GameHost.FindByName("LadderHandL").transform.GetChild(0).gameObject.activeSelf);
    }

    // In the dream: Waterfall Walls off stops every merged wall section's scroll and on starts it
    // again; Hand Rendering off hides the weapon hands; Dark skin tone colours the hand material.
    [Fact]
    public void VisualOptionsApplyToTheDreamWallsAndHands()
    {
        var host = new GameHost(1);
        host.Start(2);
        host.Run("wait 120");
        GenerateMap gm = Object.FindObjectOfType<GenerateMap>();
        Assert.NotEmpty(gm.allWallSectionParents);
        host.Run("key P");
        host.Run("click Options");
        host.Run("click Visuals/Game");

        host.Run("click Waterfall_Walls");
        Assert.All(gm.allWallSectionParents, s => Assert.Equal(0f, s.GetComponent<textureManipulation>().yMove));
        host.Run("click Waterfall_Walls");
        Assert.All(gm.allWallSectionParents, s => Assert.Equal(2f, s.GetComponent<textureManipulation>().yMove));

        host.Run("click Hand_Rendering");
        WeaponDatabase wd = Object.FindObjectOfType<WeaponDatabase>();
        Assert.All(wd.weaponHands, hand => Assert.False(hand.activeSelf));

        host.Run("click Skin_Tone");
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerSkinID", -1));
        Renderer index = wd.weaponHands[0].transform.GetChild(0).Find("Index").GetComponent<Renderer>();
        Assert.Equal(Color.HSVToRGB(0.08235294f, 0.40392157f, 0.42745098f), index.sharedMaterial.color);
    }

    // The volumes stay within 0..1 (Right at 1 then Left gives 0.9) and set the
    // sounds played: a hover at 0.9, and the Town's music at the title's music volume times 0.3.
    [Fact]
    public void VolumesStayWithinOneAndSetTheSoundsPlayed()
    {
        var host = new GameHost(1);
        host.Start(0);
        host.Run("click Options");
        host.Run("click Audio");

        host.Run("click SFX_Volume/Right");
        host.Run("click SFX_Volume/Left");
        Assert.Equal("0.9", Display("SFX Volume"));
        for (int i = 0; i < 5; i++) host.Run("click Music_Volume/Left");
        Assert.Equal("0.5", Display("Music Volume"));
        host.Run("wait 10");
        host.Run("hover Back_to_Options");
        AudioSource hover = Object.FindObjectOfType<AudioManagerScript>().GetComponents<AudioSource>()[1];
        Assert.Equal("Menu Hover", hover.clip.name);
        Assert.Equal(0.9f, hover.volume, 3);

        host.Run("click Back_to_Options");
        host.Run("click Back_to_top_menu");
        host.Run("click Play");
        host.Run("wait 5");

        AudioSource music = Object.FindObjectOfType<AudioManagerScript>().GetComponents<AudioSource>()[0];
        Assert.Equal("Town Music", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.Equal(0.15f, music.volume, 3);
    }

    // Walking on the ground plays a footstep every 0.4 s; standing still plays none.
    [Fact]
    public void WalkingPlaysFootsteps()
    {
        var host = new GameHost(1);
        host.Start(1);
        AudioSource feet = GameHost.FindByName("Player").GetComponent<AudioSource>();

        host.Run("key W 20");
        Assert.False(feet.isPlaying);
        host.Run("key W 10");
        Assert.True(feet.isPlaying);
        host.Run("wait 60");
        Assert.False(feet.isPlaying);
    }
}
