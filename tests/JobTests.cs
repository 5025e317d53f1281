using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, run from the start as a player would.</summary>
public class JobTests : Play
{
    [Fact]
    public void StartShowsTheStartPageWithItemZeroOwnedAndMusic()
    {
        Start();
        Do("wait 0.5");
        Assert.Equal(18, Game.Instance.itemList.Count);
        Assert.Equal("0", Saver.GetItem().Keys.Single().ToString());
        Assert.True(Shown("UI/StartPage/btn_start"));
        Assert.False(Shown("UI/InGamePage"));
        Assert.NotEqual(1f, Object("UI/StartPage/btn_start").transform.localScale.x);
        Assert.NotEqual(Vector2.zero, Object("UI/StartPage/bg").GetComponent<UnityEngine.UI.Image>().material.offset);
        Assert.Equal("bgm", Object("Game").GetComponents<AudioSource>()[1].clip.name);
    }
}
