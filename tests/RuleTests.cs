using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Http;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Panel = ShopPanelObjectManager.BACK_PANEL_ID;

// The rules that the jobs rest on.
public class RuleTests : GameTest
{
    static GetUserEntity.UserData Data => GetUserApi._httpCatchData.result;

    static object Call(string method, params object[] arguments) => typeof(RoomMainSceneManager)
        .GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(RoomMainSceneManager.Instance, arguments);

    static void InUse(string bed = "1", string light = "1", string humidifier = "1", string heater = "1")
    {
        Data.bed = new List<GetUserEntity.BedState> { new GetUserEntity.BedState { bed_id = bed, is_use = "1" } };
        Data.light = new List<GetUserEntity.LightState> { new GetUserEntity.LightState { light_id = light, is_use = "1" } };
        Data.humidifier = new List<GetUserEntity.HumidifierState> { new GetUserEntity.HumidifierState { humidifier_id = humidifier, is_use = "1" } };
        Data.heater = new List<GetUserEntity.HeaterState> { new GetUserEntity.HeaterState { heater_id = heater, is_use = "1" } };
    }

    static void Items(params (string id, string start)[] items) =>
        Data.item = items.Select(i => new GetUserEntity.Item { item_id = i.id, start_timestamp = i.start }).ToList();

    static IEnumerable<string> Slots() => Enumerable.Range(0, 40)
        .Select(i => PlayerPrefs.GetString(PlayerPrefsConstants.CHARA_NUMBER + i, null)).Where(s => s != null);

    [Fact]
    public void SpawnIntervalIsShortenedByHumidifierBedAndTheNewestItem()
    {
        Data.user.food_id = "1";
        bool Due(long seconds) => (bool)Call("SetCharaPrefs", seconds, true);
        Assert.True(Due(30) && !Due(29));
        // 3 + 10 = 13 %: 30 - (int)3.9 = 27 s.
        InUse(bed: "4", humidifier: "2");
        Assert.True(Due(27) && !Due(26));
        // Item 1 is the newest: 13 + 20 = 33 %: 30 - (int)9.9 = 21 s.
        Items(("2", "100"), ("1", "200"));
        Assert.True(Due(21) && !Due(20));
        InUse();
        Items();
        Data.user.food_id = "5";
        Assert.True(Due(300) && !Due(299));
    }

    [Fact]
    public void TimeAwayCountsOnlyUntilTheFoodEndsAndFillsAtMostThirtySlots()
    {
        Data.user.food_id = "1";
        Data.user.food_start_timestamp = "1000";
        Data.user.food_end_timestamp = "1600";
        Data.current_timestamp = "10000";
        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_CHECK_TIME, "1200");
        Call("CheckCharaTime");
        Assert.Equal(13, Slots().Count());
        Assert.Empty(Shown("MeterRate"));
        Call("SetCharaData", 40);
        Assert.Equal(30, Slots().Count());
    }

    [Fact]
    public void OneCharacterWithersEveryTenMinutesBeyondTheAllowedTime()
    {
        int Withered(long away)
        {
            for (var i = 0; i < 10; i++) PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_NUMBER + i, "1");
            Data.current_timestamp = "100000";
            PlayerPrefs.SetString(PlayerPrefsConstants.LAST_ACCESS_TIME, (100000 - away).ToString());
            Call("CheckWither");
            return Slots().Count(s => s == "2");
        }
        Assert.Equal(3, Withered(9000));
        Assert.Equal(0, Withered(7200));
        // Heater 3 and bed 2: 10200 + 1800.
        InUse(bed: "2", heater: "3");
        Assert.Equal(2, Withered(13200));
        // Bed 3: 7200 - 1800.
        InUse(bed: "3");
        Assert.Equal(6, Withered(9000));
        // The newest item, 3, allows 12 hours more.
        InUse();
        Items(("4", "100"), ("3", "200"));
        Assert.Equal(1, Withered(51000));
        // Any other newest item allows nothing more.
        Items(("3", "100"), ("1", Now.ToString()));
        Assert.Equal(3, Withered(9000));
    }

    [Fact]
    public void LowestFurnitureGradeOneOnlySproutsCommonCharacters()
    {
        Data.user.food_id = "1";
        InUse(bed: "3", light: "4");
        var rolls = Enumerable.Range(0, 3000).Select(_ => (int)Call("CreateRareCheck")).ToList();
        Assert.All(rolls, r => Assert.Contains(r, new[] { 1, 3, 4, 5 }));
        Assert.Contains(rolls, r => r != 1);
        InUse("4", "4", "4", "4");
        rolls = Enumerable.Range(0, 10000).Select(_ => (int)Call("CreateRareCheck")).ToList();
        Assert.Contains(rolls, r => r > 5);
        Assert.Contains(20, rolls);
    }

    [Fact]
    public void ShopIconsUnlockByTheirCaughtCharacter()
    {
        Move("Shop");
        var icon = Shown("ShopIcon")[0].GetComponent<ShopIcon>();
        Assert.False(icon.CheckLock(Panel.LIGHT, "1"));
        Assert.True(icon.CheckLock(Panel.BED, "2"));
        Data.character.Add(new GetUserEntity.CharacterState { character_id = "5" });
        Assert.False(icon.CheckLock(Panel.BED, "2"));
        Assert.True(icon.CheckLock(Panel.HEATER, "4"));
        Data.character.Add(new GetUserEntity.CharacterState { character_id = "11" });
        Assert.False(icon.CheckLock(Panel.HEATER, "4") || icon.CheckLock(Panel.MIST, "4"));
        Assert.True(icon.CheckLock(Panel.TOYBOX, "1"));
    }

    [Fact]
    public void ToyBoxInUseMarksLeaveOutTheEarlierRivalAndItemFiveAlone()
    {
        Move("Shop");
        Items(("1", "100"), ("2", "200"), ("3", "300"), ("5", "400"));
        Run("click ShopSceneManager.TabButton 4");
        Assert.Equal(new[] { false, true, true, false, false }, Shown("ShopIcon").Select(i => Has(i, "InUse")));
    }

    [Fact]
    public void BuyOkNeedsAWitheredCharacterForItemFiveAndAThousandJpForItemOne()
    {
        User.Point = 999;
        Move("Shop");
        Run("click ShopSceneManager.TabButton 4");
        Run("click ShopIcon#4.Buy");
        Run("click BuyConfirmPanel.BuyOK");
        Assert.Equal(MessageConstants.NO_NEED_WITHER, Message);
        Assert.Single(Shown("BuyConfirmPanel"));
        PlayerPrefs.SetString(PlayerPrefsConstants.CHARA_NUMBER + "3", "2");
        Run("click BuyConfirmPanel.BuyOK");
        Run("wait 1");
        Assert.Equal("5", Assert.Single(User.Items).ItemId);
        Assert.Equal(499, User.Point);

        Run("click CommonPopupManager.Close");
        Run("click ShopIcon#0.Buy");
        Run("click BuyConfirmPanel.BuyOK");
        Assert.Equal(MessageConstants.JP_SHORTAGE, Message);
        Assert.Single(Shown("BuyConfirmPanel"));
        Assert.Single(User.Items);
    }

    [Fact]
    public void PurchaseBeyondTheUsersPointsIsRefusedBeforeTheServerIsAsked()
    {
        User.Point = 400;
        User.Catches["5"] = 1;
        Move("Shop");
        Run("click ShopIcon#1.Buy");
        Run("click BuyConfirmPanel.BuyOK");
        Run("wait 1");
        Assert.Equal(MessageConstants.JP_SHORTAGE, Message);
        Assert.Empty(Shown("Loading"));
        Assert.False(User.Furniture["bed"].ContainsKey("2"));
    }

    [Fact]
    public void FoodConfirmShowsEachFoodsPriceOrTheFreeViewAndRefusesShortPoints()
    {
        var names = new[] { "ロールケーキ", "カップケーキ", "ショートケーキ", "ドーナツ" };
        for (var i = 1; i <= 4; i++)
        {
            Run("click FoodPanel#" + i + ".FoodButton");
            Assert.Empty(Shown("Special"));
            Assert.Equal(names[i - 1] + "は\n" + ConstantsApi._httpCatchData.result.food[i].point + MessageConstants.NEED_JP, Shown("Price")[0].GetComponent<Text>().text);
        }
        Run("click FoodPanel#0.FoodButton");
        Assert.Single(Shown("Special"));
        Assert.Empty(Shown("Normal"));

        Run("click FoodPanel#2.FoodButton");
        Run("click FoodConfirmPanel.FoodYesButton");
        Run("wait 1");
        Assert.Equal(MessageConstants.JP_SHORTAGE, Message);
        Assert.Empty(Shown("Loading"));
        Assert.Equal(string.Empty, User.FoodId);
    }

    [Fact]
    public void BookRoundsPagesUpTruncatesCompletionShowsNewOnceAndStopsAtBothEnds()
    {
        foreach (var number in new[] { "1", "2", "3" }) User.Catches[number] = 1;
        ConstantsApi._httpCatchData.result.character.RemoveRange(13, 7);
        Move("Book");
        string Page() => Shown("NowPage")[0].GetComponent<Text>().text;
        Assert.Equal("3", Shown("MaxPage")[0].GetComponent<Text>().text);
        Assert.Equal("23", Shown("Complete")[0].GetComponent<Text>().text);
        Assert.Equal(3, Shown("New").Length);
        Run("click BookSceneManager.LeftButton");
        Assert.Equal("1", Page());
        for (var i = 0; i < 3; i++) Run("click BookSceneManager.RightButton");
        Assert.Equal("3", Page());
        Run("click BookSceneManager.LeftButton");
        Run("click BookSceneManager.LeftButton");
        Assert.Equal("1", Page());
        Assert.Empty(Shown("New"));
    }

    [Fact]
    public void AnErrorReplyOrNoServerOpensItsMessageAndLeavesSuccessFalse()
    {
        new BuyBedApi("4");
        Run("wait 0.2");
        Assert.False(BuyBedApi._success);
        Assert.Equal("Jpが足りません", Message);

        var url = DomainData._baseUrl;
        DomainData._baseUrl = ClosedPortUrl();
        try
        {
            new ConstantsApi();
            Run("wait 0.2");
        }
        finally
        {
            DomainData._baseUrl = url;
        }
        Assert.False(ConstantsApi._success);
        Assert.Equal(MessageConstants.NETWORK_ERROR, Message);
    }

    [Fact]
    public void DuplicateManagerIsRemovedAndTheInstanceIsRenewedAfterASceneChange()
    {
        var loading = LoadingManager.Instance;
        var duplicate = new GameObject("Duplicate") { tag = "GameController" };
        duplicate.AddComponent<LoadingManager>();
        Assert.Null(duplicate.GetComponent<LoadingManager>());
        Assert.Same(loading, LoadingManager.Instance);

        var room = RoomMainSceneManager.Instance;
        Move("Book");
        Move("MainRoom");
        Assert.True(room == null);
        Assert.NotNull(RoomMainSceneManager.Instance);
        Assert.NotSame(room, RoomMainSceneManager.Instance);
    }

    [Fact]
    public void LeavingTheRoomSendsTheQueuedCatchesBeforeTheNextSceneLoads()
    {
        Feed("1");
        Run("wait 31");
        Run("touch 0");
        Run("wait 0.5");
        // Caught in flight, as leaving does; the end of the flight adds nothing more.
        Run("click RoomMainSceneManager.GetCharaInstantly");
        Run("wait 3");
        Assert.Single(RoomMainSceneManager.Instance.GetCharaIDList());
        var caughtAtLoad = -1;
        UnityAction<Scene, LoadSceneMode> check = (scene, mode) => caughtAtLoad = User.Catches.Count;
        SceneManager.sceneLoaded += check;
        try
        {
            Move("Shop");
        }
        finally
        {
            SceneManager.sceneLoaded -= check;
        }
        Assert.Equal(1, caughtAtLoad);
        Assert.Empty(Slots());
    }
}
