using System.Linq;
using Http;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// One test a job, run from the player's commands.
public class JobTests : GameTest
{
    [Fact]
    public void StartRegistersLoadsTheCatalogueAndFadesIntoTheRoom()
    {
        Assert.Equal("MainRoom", SceneManager.GetActiveScene().name);
        Assert.NotNull(User);
        Assert.Equal(20, ConstantsApi._httpCatchData.result.character.Count);
        Assert.Contains("sound played: SoundManager", Output.ToString());
        Assert.Empty(Shown("FadePanel"));
        // Coming back to the title keeps the one BGM player.
        Move("Title");
        Run("wait 3");
        Assert.Single(Shown("SoundManager"));
    }

    [Fact]
    public void PushTokenIsPostedToTheServer()
    {
        Run("click NativeRecieveManager.SetDeviceToken token-123");
        Run("wait 0.2");
        Assert.Equal("token-123", User.DeviceToken);
    }

    [Fact]
    public void RoomLoadShowsUserPointsPanelsAndTutorial()
    {
        var screen = Screen();
        Assert.Contains("UserID \"ユーザーID " + User.Id + "\"", screen);
        Assert.Contains("Point \"0\"", screen);
        Assert.All(Shown("FoodPanel"), p => Assert.Equal(Color.gray, p.GetComponent<Image>().color));
        Assert.Single(Shown("TutorialConfirm"));
        Run("click RoomMainSceneManager.TutorialOK");
        Assert.Single(Shown("TutorialScroll"));
        Assert.Empty(Shown("TutorialConfirm"));
    }

    [Fact]
    public void RoomOverTimeShrinksTheMeterSproutsCharactersAndGreysThePanels()
    {
        Feed("1");
        Assert.Equal(Color.white, Shown("FoodPanel")[0].GetComponent<Image>().color);
        Run("wait 65");
        Assert.Equal(2, Shown("Chara").Length);
        Assert.Equal(1 - 65.5 / 600, Shown("MeterRate")[0].transform.localScale.y, 0.01);
        Run("wait 300");
        Assert.Equal(1 - 365.5 / 600, Shown("MeterRate")[0].transform.localScale.y, 0.01);
        Run("wait 300");
        Assert.Empty(Shown("MeterRate"));
        Assert.All(Shown("FoodPanel"), p => Assert.Equal(Color.gray, p.GetComponent<Image>().color));
    }

    [Fact]
    public void CollectAddsThePointsQueuesTheCatchAndSendsItBeforeTheNextSpawn()
    {
        Feed("1");
        Run("wait 31");
        var number = Shown("Chara")[0].GetComponent<RawImage>().texture.name.Replace("johnlenno_", "");
        Run("touch 0");
        Run("wait 3");
        var point = ConstantsApi._httpCatchData.result.character[int.Parse(number) - 1].point;
        Assert.Equal(point, Shown("Point")[0].GetComponent<Text>().text);
        Assert.Empty(Shown("Chara"));
        Assert.Single(RoomMainSceneManager.Instance.GetCharaIDList());
        Assert.Empty(User.Catches);
        Run("wait 30");
        Assert.Equal(1, User.Catches[number]);
        Assert.Equal(int.Parse(point), User.Point);
        Assert.Empty(RoomMainSceneManager.Instance.GetCharaIDList());
    }

    [Fact]
    public void FeedChecksPointsBuysTheFoodAndFillsTheMeter()
    {
        // 99 Jp from the last load and a catch in this visit are enough for the 100 Jp food.
        User.Point = 99;
        Feed("1");
        Run("wait 31");
        Run("touch 0");
        Run("wait 3");
        var point = int.Parse(Shown("Point")[0].GetComponent<Text>().text) - 100;
        Run("click FoodPanel#1.FoodButton");
        Assert.Equal("ロールケーキは\n100Jpが必要です", Shown("Price")[0].GetComponent<Text>().text);
        Run("click FoodConfirmPanel.FoodYesButton");
        Run("wait 1");
        Assert.Equal("2", User.FoodId);
        Assert.Equal(point, User.Point);
        Assert.Equal(point.ToString(), Shown("Point")[0].GetComponent<Text>().text);
        Assert.Equal(Color.white, Shown("FoodPanel")[1].GetComponent<Image>().color);
        Assert.Equal(1, Shown("MeterRate")[0].transform.localScale.y, 0.01);
        Assert.Empty(Shown("FoodConfirmPanel"));

        Run("click FoodPanel#2.FoodButton");
        Run("click FoodConfirmPanel.FoodNoButton");
        Run("wait 1");
        Assert.Empty(Shown("FoodConfirmPanel"));
        Assert.Equal("2", User.FoodId);
    }

    [Fact]
    public void FreeFoodByVideoGivesFoodOneAndSaysSo()
    {
        Run("click FoodPanel#0.FoodButton");
        Assert.Single(Shown("Special"));
        Run("click RoomMainSceneManager.MovieRewardButton");
        Run("wait 1");
        Assert.Equal("1", User.FoodId);
        Assert.Equal(0, User.Point);
        Assert.Equal(MessageConstants.REWARD_ITEMGET, Shown("Message")[0].GetComponent<Text>().text);
        Assert.Single(Shown("MeterRate"));
        // The video's own resume has passed, so the next one reloads the room.
        Run("pause");
        ResumeReloadsTheRoom();
    }

    [Fact]
    public void OfferwallOpensItsPageWithTheUserKeyOrCloses()
    {
        Run("click RoomMainSceneManager.JpPlusButton");
        Assert.Single(Shown("OfferwallConfirm"));
        Run("click RoomMainSceneManager.OfferOK");
        Assert.Contains("opened URL: http://offerwall.example/ad_redirect.php?user_key=" + User.UserKey, Output.ToString());
        Assert.Empty(Shown("OfferwallConfirm"));
        Run("click RoomMainSceneManager.JpPlusButton");
        Run("click RoomMainSceneManager.OfferCancel");
        Assert.Empty(Shown("OfferwallConfirm"));
    }

    [Fact]
    public void PauseSendsTheCatchesAndResumeReloadsTheRoom()
    {
        Feed("1");
        Run("wait 31");
        Run("touch 0");
        Run("wait 3");
        Run("pause");
        Assert.Single(User.Catches);
        ResumeReloadsTheRoom();
    }

    // A point changed on the server shows after the resume.
    static void ResumeReloadsTheRoom()
    {
        User.Point = 777;
        Run("resume");
        Run("wait 0.5");
        Assert.Equal("777", Shown("Point")[0].GetComponent<Text>().text);
    }

    [Fact]
    public void SceneChangeFadesIntoEachScene()
    {
        foreach (var scene in new[] { "Shop", "Book", "Guide", "MainRoom" })
        {
            Run("click SceneTransitionManager.SceneMove " + scene);
            Assert.Single(Shown("FadePanel"));
            Run("wait 2");
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.Empty(Shown("FadePanel"));
        }
        Assert.Single(Shown("RoomMainSceneManager"));
    }
}
