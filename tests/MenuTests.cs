using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
    LogoControl MakeLogo()
    {
        var newLogo = new GameObject("NewLogo");
        var oldLogo = new GameObject("OldLogo");
        oldLogo.SetActive(false);
        return Make<LogoControl>("LogoControl", l =>
        {
            l.gameObject.AddComponent<BoxCollider2D>();
            l.OldLogo = oldLogo;
            l.NewLogo = newLogo;
        });
    }

    [Fact]
    public void Logo_PlaysIntroThenLoadsTitleAfterFade()
    {
        LogoControl logo = MakeLogo();
        StandIn.Run(1.0f);
        Assert.Equal(new[] { "fenrivex_idea", "fenrivex_aha" }, Sounds());
        StandIn.Run(3.18f);
        Assert.False(logo.OldLogo.activeSelf);
        StandIn.Run(0.04f);
        Assert.True(logo.OldLogo.activeSelf);
        Assert.Equal(new Vector3(0, -8.9f, 0), logo.NewLogo.transform.localPosition);
        StandIn.Run(3.1f);
        Assert.Equal("human_whoosh_2", Sounds().Last());
        Assert.Equal("", ActiveScene);
        StandIn.Run(1.9f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.2f);
        Assert.Equal("title", ActiveScene);
    }

    [Fact]
    public void Logo_ClickBefore35IsIgnoredLaterClickLoadsOnce()
    {
        LogoControl logo = MakeLogo();
        StandIn.Run(3.0f);
        logo.SendMessage("OnClick");
        StandIn.Run(0.2f);
        Assert.Equal("", ActiveScene);
        StandIn.Run(0.4f);
        logo.SendMessage("OnClick");
        Assert.False(logo.GetComponent<Collider2D>().enabled);
        StandIn.Frame();
        StandIn.Frame();
        Assert.Equal("title", ActiveScene);
        int sounds = Sounds().Length;
        StandIn.Run(8f);
        Assert.Equal(sounds, Sounds().Length);
    }
}
