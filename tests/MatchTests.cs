using UnityEngine;
using Xunit;

public class MatchTests : GameTest
{
    [Fact]
    public void StartingAMatchShowsTheStartingResourcesAndPlaysRegularMusic()
    {
        Run("ui Btn_Play\nui Btn_NewGame\nwait 1.2\nframes 2");

        Assert.Equal(1, Engine.ActiveSceneIndex);
        Assert.Equal(new[] { "1000", "0", "1000", "200" }, new[] { Text("Txt_Wood"), Text("Txt_Food"), Text("Txt_Stone"), Text("Txt_Power") });
        AudioSource music = Get<AudioSource>("MusicManager");
        Assert.True(music.isPlaying);
        Assert.StartsWith("Music_", music.clip.name);
        Assert.DoesNotContain("Battle", music.clip.name);
        Assert.False(Find("BuildingScreen").activeSelf);
        Assert.False(Find("TrainingPanel").activeSelf);
    }
}
