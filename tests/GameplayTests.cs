/*
 * Plays whole games through the Play and Player helpers. Each test starts a mode with a random or
 * given board and optional preset prefs, then taps, holds, drags or double-taps cells by name and
 * advances game time with Player.Wait. It then checks cell values, score, screen text, prefs and
 * logged messages. In the pairs used here, cell C_a_b is Cell(3a+b), so C_2_2 is Cell(8).
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	[Fact]
	public void DealGivesTwosFoursAndEightsOrTheSavedBoard()
	{
		Play.Game(20);
		Assert.All(PlayGround.INST.allCells.Where(c => c != PlayGround.INST.BankCell), c => Assert.Contains(c.CellVal, new[] { 2, 4, 8 }));
		Assert.Contains("Easy", Player.Screen());

		Play.Game(40, Boards.Easy);
		// A given board comes back with index 10 zeroed. Mode 40 shows its bank label, the other
		// two mode buttons, and entry 2 of the bank materials and background colours.
		Assert.Equal(Boards.WithTile(Boards.Easy, 10, 0), string.Join(",", PlayGround.INST.allCells.Select(c => c.CellVal)));
		string screen = Player.Screen();
		Assert.Contains("BANK 40", screen);
		Assert.Contains("Difficult", screen);
		Assert.Contains("Mode20Btn", screen);
		Assert.Contains("Mode30Btn", screen);
		Assert.Same(PlayGround.INST.BankCellMat[2], PlayGround.INST.BankCellBg.renderer.material);
		Assert.Equal(PlayGround.INST.BGColor[2], PlayGround.INST.mainCam.backgroundColor);
	}

	[Fact]
	public void JoinMergesTheChainIntoItsLastTile()
	{
		Play.Game(20, Boards.Easy);
		// The input manager keeps working after its object is switched off and on again.
		GameObject input = InputManager.INST.gameObject;
		input.SetActive(false);
		input.SetActive(true);
		Player.Press("C_0_0");
		Player.Hold("C_0_1");
		Player.Hold("C_0_2");
		// Easy holds 4 in cells 0 to 2, so the chain forecasts 4+4+4 = 12 on its last tile.
		Assert.Equal("12", Play.Cell(2).Forecast.text);
		Player.Release("C_0_2");
		Player.Wait(1f);
		Assert.Equal(12, Play.Cell(2).CellVal);
		// The merged-away cells no longer hold 4, and the whole merge counts as one move.
		Assert.NotEqual(4, Play.Cell(0).CellVal);
		Assert.NotEqual(4, Play.Cell(1).CellVal);
		Assert.Equal(1, Cells.movesCount);
	}

	[Fact]
	public void ChainTakesOnlyEqualNeighboursAndDraggingBackCutsIt()
	{
		Play.Game(20, Boards.Easy);
		Player.Press("C_0_0");
		Player.Hold("C_1_1");
		Player.Hold("C_1_0");
		Player.Hold("C_0_1");
		// C_1_1 (Cell(4), 8) and C_1_0 (Cell(3), 2) differ from the first tile's 4 and are
		// skipped. Only C_0_0 and C_0_1 join, for 4+4 = 8.
		Assert.Equal("8", Play.Cell(1).Forecast.text);
		Player.Hold("C_0_0");
		Player.Release("C_0_0");
		Player.Wait(1f);
		// Dragging back onto the first tile cuts the chain to one tile, so this release leaves the
		// board as dealt and counts no move.
		Assert.Equal(new[] { 4, 4, 4, 2, 8 }, PlayGround.INST.allCells.Take(5).Select(c => c.CellVal));

		Player.Do("drag C_0_1 C_0_2");
		Player.Wait(1f);
		Assert.Equal(8, Play.Cell(2).CellVal);
		Assert.Equal(1, Cells.movesCount);
	}

	[Fact]
	public void DoubleTapBanksTheTileWithItsMultiplier()
	{
		Play.Game(20, Boards.Easy);
		Play.DoubleTap("C_2_2");
		Player.Wait(0.6f);
		Assert.Matches("^[0-9]+$", PlayGround.INST.Label.text);
		Player.Wait(2f);
		Assert.Equal(80, InputManager.INST.Score);
		Assert.Equal("BANK 20", PlayGround.INST.Label.text);
		Assert.Equal("80", InputManager.INST.ScoreText.text);
		Assert.Equal(80, PlayerPrefs.GetInt("BestScore"));
		// Banking Cell(8), which holds 40 on Easy, scores 80. That score is stored as the best,
		// shows in Cell(10), and the banked cell drops below the target.
		Assert.Equal(80, Swarm.best[18687]);
		Assert.Equal(80, Play.Cell(10).CellVal);
		Assert.True(Play.Cell(8).CellVal < 20);
	}

	/// <summary>
	/// In mode 20 the score is tile × tile / 20. So 20 gives 20, 80 gives 320, 160 gives 1280 and
	/// 320 gives 5120, and Easy's 40 gives 80.
	/// </summary>
	[Theory]
	[InlineData(20, 20)]
	[InlineData(80, 320)]
	[InlineData(160, 1280)]
	[InlineData(320, 5120)]
	public void BankMultiplierTiers(int tile, int score)
	{
		Play.Game(20, Boards.WithTile(Boards.Easy, 8, tile));
		Play.DoubleTap("C_2_2");
		Player.Wait(2.5f);
		Assert.Equal(score, InputManager.INST.Score);
	}

	[Fact]
	public void OnlyAQuickDoubleTapOnATileAtTheTargetBanks()
	{
		Play.Game(20, Boards.Easy);
		// Two single taps 0.6 s apart are not a double tap. A double tap on a 4, below the target,
		// banks nothing either.
		Player.Do("tap C_2_2");
		Player.Wait(0.6f);
		Player.Do("tap C_2_2");
		Player.Wait(1f);
		Play.DoubleTap("C_0_0");
		Player.Wait(2f);
		Assert.Equal(0, InputManager.INST.Score);
		Assert.Equal(40, Play.Cell(8).CellVal);
		Assert.Equal(4, Play.Cell(0).CellVal);
	}

	[Fact]
	public void HintsBlinkAPairAfterFiveIdleSecondsAndShowTheHandUntilTheFirstBank()
	{
		Play.Game(20, Boards.Easy);
		Transform hand = GameObject.Find("HandPointer").transform;
		// After 2.5 idle seconds the hand sits on Cell(8). The glow on Cell(0) and Cell(1) is
		// still off at 3 s and must come on for both within 60 more steps.
		Player.Wait(2.5f);
		Assert.Equal(Play.Cell(8).transform.position.x, hand.position.x);
		Assert.Equal(Play.Cell(8).transform.position.y, hand.position.y);
		Player.Wait(0.5f);
		Assert.False(Play.Cell(0).Glow.renderer.enabled || Play.Cell(1).Glow.renderer.enabled);
		bool blinked = false;
		for (int i = 0; i < 60 && !blinked; i++)
		{
			Player.Wait(Engine.Step);
			blinked = Play.Cell(0).Glow.renderer.enabled && Play.Cell(1).Glow.renderer.enabled;
		}
		Assert.True(blinked);

		Play.DoubleTap("C_2_2");
		Player.Wait(2f);
		// After the first bank the hand moves off to x = -10 and DoubleClickHelper is set to 1.
		Assert.Equal(-10f, hand.position.x);
		Assert.Equal(1, PlayerPrefs.GetInt("DoubleClickHelper"));
	}

	[Fact]
	public void NoMovesLeftEndsTheGame()
	{
		// With preset prefs GamePlayed goes from 9 to 10, and the best of 50 stays since the score
		// is 0. Only the other two modes are offered, and the saved Mode20 board is cleared.
		Play.Game(20, Boards.Stuck, ("GamePlayed", 9), ("BestScore", 50));
		Assert.Contains("No Moves Left", Player.Screen());
		Player.Wait(3.5f);
		string screen = Player.Screen();
		Assert.Contains("Game Over", screen);
		Assert.Contains("Score : 0", screen);
		Assert.Contains("Best : 50", screen);
		Assert.Contains("Mode30Btn_two", screen);
		Assert.Contains("Mode40Btn_two", screen);
		Assert.DoesNotContain("Mode20Btn_two", screen);
		Assert.DoesNotContain("RestartBtn ", screen);
		Assert.Equal(string.Empty, PlayerPrefs.GetString("Mode20"));
		Assert.Equal(10, PlayerPrefs.GetInt("GamePlayed"));
		Assert.True(Play.Said("Review: "));
		Assert.True(Play.Said("Fuse: event Mode Data {Complete=Mode 20, Mode 20=Complete}"));
		Assert.True(Play.Said("Chartboost: show interstitial"));
	}

	[Fact]
	public void RestartDealsANewBoard()
	{
		Play.Game(20, Boards.Easy);
		Player.Do("tap RestartBtn");
		// The abandon event is logged at once. Two seconds later the saved board differs from Easy
		// and no reset is running.
		Assert.True(Play.Said("Fuse: event Mode Data {Mode 20=abandon, abandon=Mode 20}"));
		Player.Wait(2f);
		Assert.NotEqual(Boards.Easy, PlayerPrefs.GetString("Mode20"));
		Assert.False(InputManager.IsResetting);

		Play.Game(20, Boards.Stuck);
		Player.Wait(3.5f);
		Player.Do("tap RestartBtn2");
		Player.Wait(2.5f);
		string screen = Player.Screen();
		Assert.DoesNotContain("Game Over", screen);
		Assert.Contains("BANK 20", screen);
		Assert.Contains("RestartBtn", screen);
		Assert.False(InputManager.INST.noMovesLeft);
	}

	[Fact]
	public void SwitchingModeSavesTheBoardAndReturningRestoresItWithTheBank()
	{
		Play.Game(20, Boards.Easy);
		Play.DoubleTap("C_2_2");
		Player.Wait(2.5f);
		// These are the cell values joined by commas, the same form the Mode20 pref holds once
		// another mode is picked.
		string saved = string.Join(",", PlayGround.INST.allCells.Select(c => c.CellVal));
		Player.Do("tap Mode30Btn");
		Player.Wait(2f);
		Assert.Equal(30, Cells.TargetValue);
		Assert.Contains("BANK 30", Player.Screen());
		Assert.Equal(saved, PlayerPrefs.GetString("Mode20"));

		Player.Do("tap Mode20Btn");
		Player.Wait(2f);
		Assert.Equal(saved, string.Join(",", PlayGround.INST.allCells.Select(c => c.CellVal)));
		Assert.Equal(80, InputManager.INST.Score);
		Assert.False(InputManager.IsResetting);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void GameOverModeButtonOpensThatMode()
	{
		Play.Game(20, Boards.Stuck);
		Player.Wait(3.5f);
		Player.Do("tap Mode40Btn_two");
		Player.Wait(2f);
		string screen = Player.Screen();
		Assert.Equal(40, Cells.TargetValue);
		Assert.Contains("BANK 40", screen);
		Assert.DoesNotContain("Game Over", screen);
		Assert.False(InputManager.INST.noMovesLeft);
	}

	[Fact]
	public void TutorialLeadsStepByStepToTheFirstGame()
	{
		Play.Launch();
		Player.Do("tap Mode20Btn");
		Player.Wait(1.5f);
		Assert.Contains("Try connecting series of 2", Player.Screen());
		// This drag has no effect: Cell(0) stays 2 and the prompt stays.
		Player.Do("drag C_0_1 C_0_0");
		Player.Wait(1f);
		Assert.Equal(2, Play.Cell(0).CellVal);
		Assert.Contains("Try connecting series of 2", Player.Screen());

		foreach (string step in new[] { "C_0_1 C_0_0 C_1_0 C_2_0", "C_1_1 C_2_1", "C_3_2 C_2_2", "C_2_0 C_2_1 C_2_2" })
		{
			Player.Do("drag " + step);
			Player.Wait(1f);
		}
		Assert.Contains("Double Tap to bank", Player.Screen());
		// The scripted drags leave 24 on Cell(8), ready for the banking step.
		Assert.Equal(24, Play.Cell(8).CellVal);
		Play.DoubleTap("C_2_2");
		Player.Wait(1.5f);
		Assert.Contains("Lets play Bank 20", Player.Screen());
		Assert.False(GD.tutorialMode);
		// Finishing ends tutorial mode and counts one completion. It starts a real game with score
		// 0 and no achievement logged.
		Assert.Equal(1, PlayerPrefs.GetInt("TutCount"));
		Player.Wait(4f);
		Assert.Contains("RestartBtn", Player.Screen());
		Assert.Equal(0, InputManager.INST.Score);
		Assert.False(Play.Said("Swarm: achievement"));
	}

	[Fact]
	public void ModeChangeHelpShowsOnTheThirdMoveAfterTheTutorial()
	{
		// Two extra 8s at indexes 13 and 19 make the pairs for the later drags.
		Play.Game(20, Boards.WithTile(Boards.WithTile(Boards.Easy, 13, 8), 19, 8), ("TutStep", 5));
		foreach (string pair in new[] { "C_0_0 C_0_1", "C_0_1 C_1_1", "C_4_0 C_4_1" })
		{
			Assert.DoesNotContain("HelpOKbtn", Player.Screen());
			Player.Do("drag " + pair);
			Player.Wait(1f);
		}
		Assert.Contains("HelpOKbtn", Player.Screen());
		Assert.Equal(6, PlayerPrefs.GetInt("TutStep"));
		Player.Do("drag C_6_0 C_6_1");
		Player.Wait(1f);
		// While the help shows, the fourth drag is not counted.
		Assert.Equal(3, Cells.movesCount);
		Player.Do("tap HelpOKbtn");
		Player.Wait(1f);
		Assert.DoesNotContain("HelpOKbtn", Player.Screen());
		Assert.False(InputManager.INST.changeModeHelp);
	}
}
