/*
 * Tests the popup controller on a bare MainController built in each test. The cases cover prompts
 * queued and shown one at a time, gift and rate prompts that leave the queue alone, the spinner,
 * event notification counts kept in PlayerPrefs, and the rules for asking for a rating. Popups
 * adds the callback synchroniser, adds MainController and loads strings before returning the
 * controller. Visible runs 0.2 seconds of frames before it looks up the prompt, so that show and
 * hide steps have played out.
 */
using System.Linq;
using Popups;
using Rennelor.Tools.Net;
using UnityEngine;
using Xunit;

public class PromptTests
{
    private static PopupController Popups()
    {
        EngineSetup.Fresh();
        var main = new GameObject("MainController");
        main.AddComponent<CallbackSynchroniser>();
        var controller = main.AddComponent<MainController>();
        LocalisedStrings.LoadStrings(controller, strings => { });
        return controller.PopupController;
    }

    private static Prompt Visible()
    {
        EngineHost.RunFor(0.2f);
        return Object.FindObjectOfType<Prompt>();
    }

    [Fact]
    public void PromptsAskedForInARowShowOneAtATime()
    {
        var popups = Popups();
        bool confirmed = false;
        // Both prompts are asked for in the same frame. The second waits until the first is
        // confirmed, and the grey-out stays up through the change.
        popups.ShowPrompt("first", "OK", () => confirmed = true);
        popups.ShowPrompt("second", "OK", null, "Cancel");

        var first = Visible();
        Assert.Equal("first", first.MessageText.text);
        Assert.True(popups.IsGreyOutVisible());

        first.ConfirmButton.Click();
        Assert.True(confirmed);
        var second = Visible();
        Assert.Equal("second", second.MessageText.text);
        Assert.Equal("Cancel", second.CancelLabel.text);
        // Assert.False holds for a destroyed Unity object because such an object compares as
        // false.
        Assert.False(first);
        Assert.True(popups.IsGreyOutVisible());
    }

    [Fact]
    public void AGiftOrRatePromptClosingLeavesTheVisiblePromptCurrentAndTheQueueWaitingForIt()
    {
        var popups = Popups();
        popups.ShowPrompt("first", "OK");
        popups.ShowPrompt("second", "OK");
        popups.ShowPrompt("third", "OK");
        var first = Visible();
        // Gift and rate prompts are shown and hidden over the first queued prompt. The first must
        // stay current, so confirming it still moves the queue on to second and then to third.
        popups.ShowCreatedPromptGift(new GameObject("Gift").AddComponent<PromptGift>());
        popups.ShowCreatedPromptRate(new GameObject("Rate").AddComponent<PromptRate>());
        EngineHost.RunFor(0.2f);
        popups.HidePromptGift();
        popups.HidePromptRate();
        EngineHost.RunFor(0.2f);

        first.ConfirmButton.Click();
        var second = Visible();
        Assert.False(first);
        Assert.Equal("second", second.MessageText.text);
        EngineHost.RunFor(0.2f);
        second.ConfirmButton.Click();
        Assert.Equal("third", Visible().MessageText.text);
        Assert.False(second);
    }

    [Fact]
    public void TheSpinnerShowsItsConnectionMessageAndHides()
    {
        var popups = Popups();
        var spinner = Object.FindObjectOfType<Spinner>();
        // Single requires that the controller's children, inactive ones included, hold exactly one
        // TextMeshPro, which is the spinner message.
        var message = popups.GetComponentsInChildren<TMPro.TextMeshPro>(true).Single();

        // The spinner is not showing straight after the call, and is showing 0.2 seconds later.
        popups.ShowSpinner(true);
        Assert.False(spinner.IsShowing);
        EngineHost.RunFor(0.2f);
        Assert.True(spinner.IsShowing);
        Assert.True(message.gameObject.activeSelf);
        Assert.Equal(LocalisedStrings.FindStringForKey("timeout_error_message"), message.text);

        popups.HideSpinner();
        Assert.False(spinner.IsShowing);
        Assert.False(message.gameObject.activeSelf);
    }

    [Fact]
    public void AnEventIsNotifiedOnceAfterItIsPrepared()
    {
        var popups = Popups();
        // Showing before preparing stores nothing. Preparing sets the count to 1, showing raises
        // it to 2, and preparing again leaves it at 2.
        popups.ShowNotificationForEvent("levelup");
        Assert.False(PlayerPrefs.HasKey("notification_levelup"));

        popups.PrepareNotificationForEvent("levelup");
        Assert.Equal(1, PlayerPrefs.GetInt("notification_levelup"));
        popups.ShowNotificationForEvent("levelup");
        Assert.Equal(2, PlayerPrefs.GetInt("notification_levelup"));
        popups.PrepareNotificationForEvent("levelup");
        Assert.Equal(2, PlayerPrefs.GetInt("notification_levelup"));
    }

    [Fact]
    public void RatingIsAskedForByVersionDaysAndAnswer()
    {
        var popups = Popups();
        // Loads the shipped cms_data.json into the core state so that the rate settings, the
        // version among them, are available.
        var content = new CMS.CMSData((System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(
            System.IO.File.ReadAllText(System.IO.Path.Combine(EngineSetup.Root, "src", "StreamingAssets", "cms_data.json"))));
        MainController.Instance.CoreState.CMSData = content;
        Assert.True(popups.GetCanUserRate());

        // RATED stops the asking. LATER also stops it, until UserRatedTime is set to "0", which
        // allows asking again.
        popups.OnUserRate(PopupController.RateState.RATED);
        Assert.False(popups.GetCanUserRate());

        popups.OnUserRate(PopupController.RateState.LATER);
        Assert.False(popups.GetCanUserRate());
        PlayerPrefs.SetString("UserRatedTime", "0");
        Assert.True(popups.GetCanUserRate());

        // NEVER_RATE keeps asking off even though the stored version is one below the content's.
        // The version is written again after the call, since OnUserRate may change it.
        PlayerPrefs.SetInt("UserRatedVersion", content.RateMyAppSettings.Version - 1);
        popups.OnUserRate(PopupController.RateState.NEVER_RATE);
        PlayerPrefs.SetInt("UserRatedVersion", content.RateMyAppSettings.Version - 1);
        Assert.False(popups.GetCanUserRate());
    }
}
