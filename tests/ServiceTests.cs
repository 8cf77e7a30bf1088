/*
 * Drives the game through Play and Player and checks its services by what they log to
 * Engine.Output, what they store in PlayerPrefs and which IDs land in Swarm.unlocked. Each
 * Play.Launch or Play.Game call resets the engine and statics, so each phase of a test starts
 * fresh. Engine.Output.Clear is used instead when state must carry over and only new lines should
 * count. Player.Wait gives animations and timed steps time to finish before anything is checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void LaunchEventsTellDownloadUpdateAndLaunch()
	{
		Play.Launch();
		int download = Engine.Output.FindIndex(l => l.StartsWith("Fuse: event Game Download"));
		int launch = Engine.Output.FindIndex(l => l.StartsWith("Fuse: event Game Launch"));
		// The upper bound launch - 1 requires the download event to come before the launch event.
		// The check also fails when either line is missing: a missing download gives -1, and a
		// missing launch leaves an empty range.
		Assert.InRange(download, 0, launch - 1);
		Assert.Contains("Version=8}", Engine.Output[download]);
		Assert.Contains("Version=8}", Engine.Output[launch]);

		// A stored IsDownloaded flag marks a returning install, so only the launch event is
		// expected.
		Play.Launch(("IsDownloaded", 1));
		Assert.False(Play.Said("Game Download"));
		Assert.True(Play.Said("Fuse: event Game Launch"));
		Assert.False(Play.Said("Game Update"));

		// A stored CurrentVersion of 7 against a running 8 must log the update and then raise the
		// stored version to 8.
		Play.Launch(("IsDownloaded", 1), ("CurrentVersion", 7f));
		Assert.True(Play.Said("Update from - to=v7 - v8"));
		Assert.Equal(8f, PlayerPrefs.GetFloat("CurrentVersion"));
	}

	[Fact]
	public void SoundButtonMutesEverySourceAndCellAndHoldsOnTheNextStart()
	{
		Play.Game(20, Boards.Easy);
		// Muting is checked in four places: the saved pref, each named sound source, every cell's
		// own audio and the button swap.
		Player.Do("tap SoundOnBtn");
		Assert.Equal(1, PlayerPrefs.GetInt("IsMute"));
		Assert.True(SoundManager.INST.BgSound.mute && SoundManager.INST.BankTickSound.mute && SoundManager.INST.NoMovesSound.mute);
		Assert.All(PlayGround.INST.allCells, c => Assert.True(c.audio.mute));
		Assert.DoesNotContain("SoundOnBtn", Player.Screen());
		Player.Do("tap SoundOffBtn");
		Assert.Equal(0, PlayerPrefs.GetInt("IsMute"));
		Assert.False(SoundManager.INST.ButtonSound.mute);
		Assert.All(PlayGround.INST.allCells, c => Assert.False(c.audio.mute));

		// IsMute set before launch must carry the muted state into a new start, cell audio and the
		// off button included.
		Play.Game(20, Boards.Easy, ("IsMute", 1));
		Assert.True(SoundManager.INST.CellMergerSound.mute);
		Assert.All(PlayGround.INST.allCells, c => Assert.True(c.audio.mute));
		Assert.Contains("SoundOffBtn", Player.Screen());
	}

	[Fact]
	public void BankTickCopiesRemoveThemselvesWhenTheirClipEnds()
	{
		Play.Game(20, Boards.Easy);
		// Double-tapping the 40 at C_2_2 banks it. The bank spawns extra tick-sound copies, and
		// after their clips end only one may remain.
		Play.DoubleTap("C_2_2");
		Player.Wait(0.6f);
		Assert.True(Object.FindObjectsOfType<BankTickSound>().Length > 1);
		Player.Wait(2f);
		Assert.Single(Object.FindObjectsOfType<BankTickSound>());
	}

	[Fact]
	public void LeaderboardButtonsShowTheBestScoresSent()
	{
		Play.Game(20, Boards.Easy);
		Play.DoubleTap("C_2_2");
		Player.Wait(2.5f);
		Player.Do("tap HighScoreBtn");
		Assert.True(Play.Said("Swarm: leaderboards 18687: best 80"));

		// A stuck board in mode 30 ends the game with nothing banked, so the other leaderboard
		// button reports no scores.
		Play.Game(30, Boards.Stuck);
		Player.Wait(3.5f);
		Player.Do("tap GameCenterBtn");
		Assert.True(Play.Said("Swarm: leaderboards (no scores)"));
	}

	[Fact]
	public void ShareLogsInAsksToPublishAndPostsThroughTheDialog()
	{
		Play.Game(20, Boards.Easy);
		// The first share logs in and the second reauthorizes for publishing; Post and Cancel are
		// each reported through the dialog's result line.
		Player.Do("tap ShareBtn");
		Assert.True(Play.Said("Facebook: log in with email"));
		Assert.True(Play.Said("Facebook share: link=" + GD.APPITUNESURL + ", name=" + GD.APPNAME + ", caption=" + GD.APPNAME));
		Player.Do("press Post");
		Assert.True(Play.Said("AsuccessTrue:True"));
		Player.Do("tap ShareBtn");
		Assert.True(Play.Said("Facebook: reauthorize with publish_actions"));
		Player.Do("press Cancel");
		Assert.True(Play.Said("AsuccessFalse:True"));

		// After the log is cleared, a third share must skip both login and reauthorization, so
		// permissions granted earlier are kept.
		Engine.Output.Clear();
		Player.Do("tap ShareBtn");
		Assert.False(Play.Said("Facebook: log in") || Play.Said("Facebook: reauthorize"));
		Assert.True(Play.Said("Facebook share:"));
	}

	[Fact]
	public void RemoveAdsPurchaseAndRestoreFailWhileUnpaid()
	{
		Play.Game(20, Boards.Easy);
		Player.Do("tap NoAdsBtn");
		Player.Do("press Remove Ads for $0.99");
		Assert.True(Play.Said("Alert: Ops! Sorry: Purchase failed"));
		Assert.False(GD.IsPurchaseInProgress);
		Player.Do("press OK");
		Player.Do("tap NoAdsBtn");
		Player.Do("press Restore Purchase");
		Assert.True(Play.Said("Alert: Sorry!: There are nothing to Restore."));
		Player.Do("press Ok");
		Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
		// Joining the 4s at C_0_0 and C_0_1 leaves 8 at index 1, which shows the board still takes
		// moves after the alerts close.
		Player.Do("drag C_0_0 C_0_1");
		Player.Wait(1f);
		Assert.Equal(8, Play.Cell(1).CellVal);
	}

	[Theory]
	[InlineData("Remove Ads for $0.99", "Alert: Purchase Successful")]
	[InlineData("Restore Purchase", "Alert: Congratulation!: Restore Sucessfully.")]
	public void PaidRemoveAdsEndsInterstitials(string button, string alert)
	{
		Play.Game(20, Boards.Easy);
		// MarkPaid makes both buttons succeed; the Equal on Said checks that the purchase alert
		// appears only for the purchase button.
		Prime31.GoogleIAB.MarkPaid(GD.InappIDs[0]);
		Player.Do("tap NoAdsBtn");
		Player.Do("press " + button);
		Assert.True(Play.Said(alert));
		Assert.Equal(button == "Remove Ads for $0.99", Play.Said("Purchase Successful"));
		Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));

		Engine.Output.Clear();
		// Switching mode ends the current game, the point where an interstitial would otherwise be
		// shown.
		Player.Do("tap Mode30Btn");
		Player.Wait(2f);
		Assert.False(Play.Said("interstitial") || Play.Said("Fuse: no ad"));
	}

	[Fact]
	public void InterstitialsAlternateBetweenFuseWithFallbackAndChartboost()
	{
		Play.Game(20, Boards.Easy);
		Engine.Output.Clear();
		// The first game over finds no ad on the first network, falls back to the second, logs the
		// show and caches the next ad. The second game over then goes straight to the second
		// network.
		Player.Do("tap Mode30Btn");
		Assert.Equal(new[] { "Fuse: no ad available", "AD NOT AVAILABLE", "Chartboost: show interstitial GameOver",
			"Fuse: event Ad Show {Meditation Network=Chartboost}", "Chartboost: cache interstitial GameOver" }, Engine.Output.Take(5));
		Player.Wait(2f);
		Engine.Output.Clear();
		Player.Do("tap Mode20Btn");
		Assert.Equal(new[] { "Chartboost: show interstitial GameOver", "Fuse: event Ad Show {Meditation Network=Chartboost}",
			"Chartboost: cache interstitial GameOver" }, Engine.Output.Take(3));
	}

	[Theory]
	[InlineData("Rate", 1)]
	[InlineData("Later", 0)]
	public void EveryTenthGameOverAsksForAReview(string answer, int reviewed)
	{
		// GamePlayed 9 makes the coming game over the tenth, which asks for a review; Rate stores
		// GameReviewed 1 and Later leaves it 0.
		Play.Game(20, Boards.Stuck, ("GamePlayed", 9));
		Player.Wait(3.5f);
		Player.Do("press " + answer);
		Assert.Equal(reviewed, PlayerPrefs.GetInt("GameReviewed"));

		// GamePlayed 10 makes the next game over the eleventh, so no prompt is expected. A stored
		// GameReviewed 1 blocks the prompt even at the twentieth.
		Play.Game(20, Boards.Stuck, ("GamePlayed", 10));
		Player.Wait(3.5f);
		Assert.False(Play.Said("Review:"));
		Play.Game(20, Boards.Stuck, ("GamePlayed", 19), ("GameReviewed", 1));
		Player.Wait(3.5f);
		Assert.False(Play.Said("Review:"));
	}

	[Fact]
	public void BankingReportsItsAchievementOnce()
	{
		// Putting 20s at index 6 (C_2_0) and index 8 (C_2_2) gives two bankable tiles. Banking the
		// first unlocks one achievement, logs it both ways, shows a popup for under 3 s and sets
		// AccountOpened.
		Play.Game(20, Boards.WithTile(Boards.WithTile(Boards.Easy, 6, 20), 8, 20));
		Play.DoubleTap("C_2_2");
		Player.Wait(1.5f);
		Assert.Equal(new[] { 22531 }, Swarm.unlocked);
		Assert.True(Play.Said("Fuse: event Achievements {Bank 20+=Bank 20}"));
		Assert.True(Play.Said("Fuse: event Achievements-Vice Versa {Bank 20=Bank 20+}"));
		Assert.Contains("Wow! you have banked 20+", Player.Screen());
		Assert.Equal(1, PlayerPrefs.GetInt("AccountOpened"));
		Player.Wait(3f);
		Assert.DoesNotContain("Wow!", Player.Screen());

		// Banking the second 20 must not unlock again; the log notes that the achievement was
		// already reported.
		Play.DoubleTap("C_2_0");
		Player.Wait(2f);
		Assert.Single(Swarm.unlocked);
		Assert.True(Play.Said("Achievement bank20.openac all ready reported"));
	}

	[Fact]
	public void JoiningFiveBankableTilesAndAQuickGameOverAreReported()
	{
		Play.Game(20, Boards.WithTile(Boards.WithTile(Boards.Easy, 4, 4), 5, 4));
		// With 4s at indices 4 and 5, this path joins five 4s in one drag.
		Player.Do("drag C_0_0 C_0_1 C_0_2 C_1_2 C_1_1");
		Player.Wait(1.5f);
		Assert.Equal(new[] { 22707 }, Swarm.unlocked);

		// Indices 6, 12, 14 and 18 get 20s, so merging the first two 4s unlocks a different single
		// achievement.
		string board = Boards.Easy;
		foreach (int index in new[] { 6, 12, 14, 18 })
		{
			board = Boards.WithTile(board, index, 20);
		}
		Play.Game(20, board);
		Player.Do("drag C_0_0 C_0_1");
		Player.Wait(1.5f);
		Assert.Equal(new[] { 22743 }, Swarm.unlocked);

		// The stuck board ends at once, and with Mode20-GOMove set to 5 its game over unlocks its
		// own achievement.
		Play.Game(20, Boards.Stuck, ("Mode20-GOMove", 5));
		Player.Wait(1f);
		Assert.Equal(new[] { 22741 }, Swarm.unlocked);
	}
}
