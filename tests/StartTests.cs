/*
 * Checks start-up from Play.Start. The logo fades during Loading, and ModeSelection follows with
 * the session and launch events and no errors. Choosing a mode builds a 21-cell board that hides
 * that mode's own button. A first launch without TutCount enters the tutorial.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchBlinksTheLogoThenOpensModeSelection()
	{
		Play.Start();
		Material logo = GameObject.Find("Logo").renderer.material;
		Player.Wait(0.3f);
		float alpha = logo.color.a;
		Player.Wait(0.6f);
		// Alpha is sampled 0.6 s apart to show the logo is animating, not static.
		Assert.NotEqual(alpha, logo.color.a);
		Assert.Equal("Loading", Engine.Scene);
		Player.Wait(1.2f);
		Assert.Equal("ModeSelection", Engine.Scene);
		Assert.True(Play.Said("Fuse: session"));
		Assert.True(Play.Said("Fuse: event Game Launch"));
		Assert.Contains("Mode30Btn", Player.Screen());
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void ChoosingAModeDealsThatModesBoard()
	{
		Play.Game(30);
		string screen = Player.Screen();
		Assert.Equal("GamePlay", Engine.Scene);
		Assert.Equal(21, PlayGround.INST.allCells.Count);
		Assert.Contains("BANK 30", screen);
		Assert.Contains("Moderate", screen);
		Assert.Contains("Mode20Btn", screen);
		Assert.Contains("Mode40Btn", screen);
		Assert.DoesNotContain("Mode30Btn", screen);
		Assert.Equal(0, Engine.Errors);
	}

	[Fact]
	public void FirstGameWithoutPrefsIsTheTutorial()
	{
		Play.Launch();
		Player.Do("tap Mode20Btn");
		Player.Wait(1.5f);
		Assert.True(GD.tutorialMode);
		Assert.Contains("Try connecting series of 2", Player.Screen());
	}
}
