/*
 * Drives the game's scenes through the GameTest helpers and checks both what they display and what
 * they write back to the user's state. Each test first sets User fields, then enters a scene with
 * Move, sends click and wait commands through Run, and reads results back through Shown, Has,
 * Message, Output and User. Wait steps sit between clicks and checks wherever a purchase, a panel
 * animation or a share has to finish first.
 */
using System;
using System.IO;
using System.Linq;
using Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of the shop, book and guide scenes, the share buttons, the banner and the scriptable singleton.
public class SceneJobTests : GameTest
{
    /// <summary>
    /// Returns the Text of the first direct child with the given name; First throws when no child
    /// matches, so a missing child fails the test instead of reading as empty.
    /// </summary>
    static string TextOf(GameObject gameObject, string child) =>
        gameObject.transform.children.First(c => c.gameObject.name == child).GetComponent<Text>().text;

    [Fact]
    public void ShopPanelsShowEachKindsIcons()
    {
        Move("Shop");
        var icons = Shown("ShopIcon");
        // The default tab lists four pieces priced 0, 500, 1000 and 3000; only the free first one
        // starts owned and in use, and every other one is locked.
        Assert.Equal(new[] { "0", "500", "1000", "3000" }, icons.Select(i => TextOf(i, "Price")));
        Assert.Equal("bed_2", Shown("Icon")[1].GetComponent<Image>().sprite.name);
        Assert.True(Has(icons[0], "InUse") && Has(icons[0], "Owned") && !Has(icons[0], "Locked"));
        Assert.All(icons.Skip(1), i => Assert.True(Has(i, "Locked") && !Has(i, "Owned")));
        Assert.Single(Shown("TutorialConfirm"));

        // Tab 4 switches to the item kind: five icons on a toybox frame, none locked or owned, and
        // only the first can be had free by video.
        Run("click ShopSceneManager.TabButton 4");
        icons = Shown("ShopIcon");
        Assert.Equal(5, icons.Length);
        Assert.Equal("frame_toybox", Shown("Background")[0].GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { true, false, false, false, false }, icons.Select(i => Has(i, "FreeByVideo")));
        Assert.All(icons, i => Assert.False(Has(i, "Locked") || Has(i, "Owned")));
    }

    [Fact]
    public void ShopIconTapShowsTheConditionDoesNothingInUseOrOpensTheConfirmPopup()
    {
        User.Items.Add(("5", Now, Now + 60));
        Move("Shop");
        // Icon 1 is locked because No.5 was never caught, so the tap shows that condition as a
        // message rather than a confirm panel.
        Run("click ShopIcon#1.Buy");
        Assert.Equal("No.5を捕まえると買えます", Message);
        Run("click CommonPopupManager.Close");
        // Icon 0 is already in use, so tapping it opens no confirm panel.
        Run("click ShopIcon#0.Buy");
        Assert.Empty(Shown("BuyConfirmPanel"));

        Run("click ShopSceneManager.TabButton 4");
        Run("click ShopIcon#2.Buy");
        Assert.Single(Shown("Normal"));
        Assert.StartsWith("ジョンレノの好物がなくなっても\n12時間", Shown("Description")[0].GetComponent<Text>().text);
        Run("click BuyConfirmPanel.Cancel");
        // Gives the cancelled panel time to close before icon 4 opens the Special form in its
        // place.
        Run("wait 0.5");
        Run("click ShopIcon#4.Buy");
        Assert.Single(Shown("Special"));
        Assert.Empty(Shown("Normal"));
    }

    [Fact]
    public void BuyMakesThePieceOwned()
    {
        // With 600 points and one No.5 catch, buying bed 2 for 500 leaves 100; the piece becomes
        // owned (false) but not in use.
        User.Point = 600;
        User.Catches["5"] = 1;
        Move("Shop");
        Run("click ShopIcon#1.Buy");
        Run("click BuyConfirmPanel.BuyOK");
        Run("wait 1");
        Assert.False(User.Furniture["bed"]["2"]);
        Assert.Equal(100, User.Point);
        Assert.True(Has(Shown("ShopIcon")[1], "Owned"));
        Assert.Empty(Shown("BuyConfirmPanel"));
    }

    [Fact]
    public void SelectPutsTheOwnedPieceInUseAndCancelCloses()
    {
        // A false entry means owned but not in use, so the panel offers UseButton instead of a
        // purchase.
        User.Furniture["bed"]["2"] = false;
        User.Catches["5"] = 1;
        Move("Shop");
        Run("click ShopIcon#1.Buy");
        Assert.Single(Shown("UseButton"));
        Run("click BuyConfirmPanel.UseOK");
        Run("wait 1");
        // Using bed 2 sets its flag and clears bed 1's, so only one bed is in use at a time.
        Assert.True(User.Furniture["bed"]["2"]);
        Assert.False(User.Furniture["bed"]["1"]);
        Assert.True(Has(Shown("ShopIcon")[1], "InUse"));

        // Cancelling on another icon leaves the current choice untouched.
        Run("click ShopIcon#0.Buy");
        Run("click BuyConfirmPanel.Cancel");
        Run("wait 1");
        Assert.Empty(Shown("BuyConfirmPanel"));
        Assert.True(User.Furniture["bed"]["2"]);
    }

    [Fact]
    public void FreeItemByVideoGivesItemOne()
    {
        Move("Shop");
        Run("click ShopSceneManager.TabButton 4");
        Run("click ShopIcon#0.Buy");
        // The video path gives item "1" as the user's only item and shows the REWARD_ITEMBUY
        // message.
        Run("click BuyConfirmPanel.MovieReward");
        Run("wait 1");
        Assert.Equal("1", Assert.Single(User.Items).ItemId);
        Assert.Equal(MessageConstants.REWARD_ITEMBUY, Message);
        Assert.True(Has(Shown("ShopIcon")[0], "InUse"));
    }

    [Fact]
    public void BookShowsPagesCompletionSilhouettesNewMarksAndDetails()
    {
        User.Catches["1"] = 2;
        User.Catches["3"] = 1;
        Move("Book");
        Assert.Equal(new[] { "1", "4", "10" }, new[] { "NowPage", "MaxPage", "Complete" }.Select(n => Shown(n)[0].GetComponent<Text>().text));
        var panels = Shown("JohnLenoBookPanel");
        // Uncaught slots show ??? and draw their image in opaque black as a silhouette; the caught
        // kinds 1 and 3 show their numbers.
        Assert.Equal(new[] { "No.1", "???", "No.3", "???", "???", "???" }, panels.Select(p => TextOf(p, "No")));
        Assert.Equal("ふつう", TextOf(panels[0], "Name"));
        Assert.True(Has(panels[0], "New") && !Has(panels[1], "New"));
        Assert.Equal(new Color(0, 0, 0, 1), panels[1].transform.children[0].GetComponent<RawImage>().color);
        Assert.Single(Shown("TutorialConfirm"));

        // The detail panel scales up from 0 to 1 over time, hence the wait; it shows the catch
        // count 2 taken from User.Catches.
        Run("click JohnLenoBookPanel#0.Tap");
        Run("wait 0.3");
        Assert.Equal(1, Shown("DetailPanel")[0].transform.localScale.x);
        Assert.Equal("2", Shown("getCount")[0].GetComponent<Text>().text);
        Assert.Equal("ふつう", Shown("charaName")[0].GetComponent<Text>().text);
        Run("click BookSceneManager.CloseDetailPanel");
        Run("wait 0.3");
        Assert.Equal(0, Shown("DetailPanel")[0].transform.localScale.x);

        // The right button turns to page 2, whose first slot is uncaught.
        Run("click BookSceneManager.RightButton");
        Assert.Equal("2", Shown("NowPage")[0].GetComponent<Text>().text);
        Assert.Equal("???", TextOf(Shown("JohnLenoBookPanel")[0], "No"));
    }

    [Fact]
    public void GuideShowsHowToPanelsLinksAndBackButtons()
    {
        Move("Guide");
        Run("click GuideSceneManager.HowtoPlayButton");
        Assert.Empty(Shown("MainSelect"));
        Run("click GuideSceneManager.HowtoBookButton");
        // The book how-to uses the treasure frame and keeps TreasureDescription as its only active
        // text.
        Assert.Equal("frame_treasure", Shown("Background")[0].GetComponent<Image>().sprite.name);
        Assert.Equal(new[] { "TreasureDescription" }, Shown("DescriptionScroll")[0].transform.children
            .Where(c => c.gameObject.activeSelf && c.GetComponent<Text>() != null).Select(c => c.gameObject.name));
        Run("click GuideSceneManager.HowtoScrollBackButton");
        Run("click GuideSceneManager.HowtoBackButton");
        Run("click GuideSceneManager.LinkButton");
        // The opened link is checked through its line in Output.
        Run("click GuideSceneManager.Link2");
        Assert.Contains("opened URL: https://twitter.com/example_account_one", Output.ToString());
        Run("click GuideSceneManager.LinksBackButton");
        Run("click GuideSceneManager.BackupButton");
        Run("click GuideSceneManager.BackupBackButton");
        // After every back button, only the main selection is visible again.
        Assert.Single(Shown("MainSelect"));
        Assert.Empty(Shown("HowtoPlay").Concat(Shown("Links")).Concat(Shown("Backup")));
    }

    [Fact]
    public void ShareTakesAScreenshotAndSharesTheCataloguesText()
    {
        var image = Path.Combine(Application.persistentDataPath, "screenshot.png");
        // The screenshot is saved under persistentDataPath, and both Tweet and the SNS button
        // share it with the catalogue's tweet text and an empty url, so the line appears exactly
        // twice.
        Run("click SocialConnectManager.TakePicture");
        Assert.True(File.Exists(image));
        var shared = "shared: text \"" + ConstantsApi._httpCatchData.result.tweet + "\", url \"\", image " + image;
        Run("click SocialConnectManager.Tweet");
        Run("click SocialConnectManager.SNSShareButton");
        Run("wait 1.5");
        Assert.Equal(2, Output.ToString().Split('\n').Count(l => l == shared));
    }

    [Fact]
    public void BannerIsShownAndHiddenOnAlternateVisits()
    {
        // The last banner line reflects the most recent show or hide.
        string Banner() => Output.ToString().Split('\n').Last(l => l.StartsWith("banner"));
        Move("Book");
        var first = Banner();
        Move("Guide");
        Move("Book");
        // Entering Book, then Guide, then Book again produces a different banner line, since the
        // banner alternates between shown and hidden.
        Assert.NotEqual(first, Banner());
    }

    class Settings : SingletonScriptableObject<Settings>
    {
        public int volume;
    }

    [Fact]
    public void ScriptableSingletonStaysAbsentUntilSetThenKeepsTheValue()
    {
        // No instance exists until its asset is present; the JSON volume of 7 becomes the loaded
        // instance's field.
        Assert.Null(Settings.Instance);
        var asset = Path.Combine(AppContext.BaseDirectory, "Resources", "_AssetSettings.asset");
        File.WriteAllText(asset, "{\"volume\": 7}");
        try
        {
            Assert.Equal(7, Settings.Instance.volume);
        }
        finally
        {
            // Deleting the asset in finally keeps it from leaking into other tests even if the
            // check fails.
            File.Delete(asset);
        }
        var settings = new Settings();
        // An assigned instance is then returned as that same object.
        Settings.Instance = settings;
        Assert.Same(settings, Settings.Instance);
    }
}
