/*
 * Plays whole games through Game.Run command strings and checks score, combo and ball texts,
 * columns, balls, sounds, paddle position and light. Features.Start builds a fresh Game, whose
 * Engine.Load drops the last test's scene, routines and sounds, then runs comma-separated
 * commands; the helpers read the manager's state back. Rules reuses Features' helpers and command
 * strings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Features {
	/// <summary>
	/// Sixty frames let the columns and a waiting ball appear, space launches it, and five more
	/// frames pass.
	/// </summary>
	internal const string Launch = "wait 60, space, wait 5, ";
	/// <summary>
	/// Five ground hits with a launch between each, taking the ball count from 5 to 0.
	/// </summary>
	internal const string LoseAll = "hit ground, space, hit ground, space, hit ground, space, hit ground, space, hit ground";

	// A new game that has run the commands, separated by commas.
	internal static Game Start(string commands = "")
	{
		Game game = new Game();
		foreach (string command in commands.Split(", "))
			game.Run(command);
		return game;
	}

	internal static string[] Texts(Game game) => new[] { game.manager.scoreText.text, game.manager.comboText.text, game.manager.ballsText.text };
	internal static int Columns(Game game) => game.manager.columns.Count(c => c.activeSelf);
	internal static GameObject[] Waiting(Game game) => game.manager.ballsInPlay.Where(b => b && b.transform.parent != null).ToArray();
	internal static Vector3 Velocity(Game game) => game.manager.ballsInPlay[0].rigidbody.velocity;

	[Fact]
	public void StartShowsTheColumnsApartThenAWaitingBall()
	{
		// Frames are 0.02 s: one column by frame 9, two at frame 10, five by frame 50 (1 s), and
		// the waiting ball one frame later.
		Game game = Start("wait 9");
		Assert.Equal(new[] { "spawnBricks" }, Engine.sounds);
		Assert.Equal(1, Columns(game));
		game.Run("wait 1");
		Assert.Equal(2, Columns(game));
		game.Run("wait 40");
		Assert.Equal(5, Columns(game));
		Assert.Empty(game.manager.ballsInPlay);
		game.Run("wait 1");
		Assert.Single(Waiting(game));
	}

	[Fact]
	public void ArrowsMoveThePaddleAndASideStopLocksThatWay()
	{
		// Five right frames give x = 2, so 0.4 per frame; after the right stop five more leave it
		// at 2, while left 5 and right 1 end at 0.4, so moving left lifts the lock.
		Game game = Start("right 5, stop right, right 5");
		Assert.Equal(2f, game.paddle.transform.position.x, 3);
		game.Run("left 5");
		game.Run("right 1");
		Assert.Equal(0.4f, game.paddle.transform.position.x, 3);
	}

	[Fact]
	public void ATouchOnAColliderSelectsThePaddleAndDragsIt()
	{
		Game game = Start();
		// Pixel (400, 92) gives a ray from z = -20 that meets z = 0 at y ≈ -8.0, inside the
		// paddle's box from -8.5 to -7.5.
		Assert.StartsWith("Paddle selected", game.Run("touch began 400 92"));
		game.Run("touch moved 700 0");
		Assert.Equal(8f, game.paddle.transform.position.x, 3);
		game.Run("touch ended 700 0");
		game.Run("touch moved 400 0");
		Assert.Equal(8f, game.paddle.transform.position.x, 3);
	}

	[Fact]
	public void SpaceOrATapLaunchesTheBallTiltedByTheArrowHeld()
	{
		Game game = Start(Launch);
		Assert.Empty(Waiting(game));
		Assert.Equal(new Vector3(0f, 10f, 0f), Velocity(game));
		// A tap anywhere, here at pixel (0, 0), launches the waiting ball too.
		Assert.Empty(Waiting(Start("wait 60, touch began 0 0")));
		game = Start("wait 60");
		// Space and the left arrow must be held in the same frame, which no single Run command can
		// do, so the frame is run directly.
		Input.keys = new[] { KeyCode.Space, KeyCode.LeftArrow };
		Engine.Frame();
		game.Run("wait 5");
		Assert.True(Velocity(game).x < 0f);
	}

	[Fact]
	public void EachContactSpeedsTheBallUp()
	{
		// Launch speed is 10; one wall contact brings it to 21.
		Assert.Equal(21f, Vector3.Magnitude(Velocity(Start(Launch + "hit wall"))), 3);
	}

	[Fact]
	public void ABrickHitScoresTimesTheComboThrowsColouredGibsAndTheBrickGoes()
	{
		// Brick 0 at x1 and brick 1 at x2 give 10 + 20 = 30.
		Game game = Start(Launch + "hit brick 0, hit paddle, hit brick 1");
		GameObject brick = game.manager.bricks[1];
		Assert.Equal("Score: 30", game.manager.scoreText.text);
		Assert.Equal("brickCollision", Engine.sounds.Last());
		Assert.False(brick.renderer.enabled || brick.collider.enabled);
		ParticleSystem gibs = brick.transform.GetChild(0).GetComponent<ParticleSystem>();
		Assert.True(gibs.IsAlive());
		Assert.NotEqual(game.manager.bricks[0].transform.GetChild(0).GetComponent<ParticleSystem>().startColor, gibs.startColor);
	}

	[Fact]
	public void PaddleHitsAfterABrickRaiseTheComboAndAddBallsAtTenAndTwenty()
	{
		Game game = Start(Launch + "hit brick 0, hit paddle");
		Assert.Equal("Combo: x2", game.manager.comboText.text);
		Assert.Equal("paddleCollision", Engine.sounds.Last());
		// Combo is x2 after the first paddle hit; eight more reach x10, which adds a ball launched
		// at once.
		for (int combo = 3; combo <= 10; combo++)
			game.Run("hit paddle");
		Assert.Equal(2, game.manager.ballsInPlay.Count);
		Assert.Empty(Waiting(game));
		Assert.Equal("extraBall", Engine.sounds.Last());
		for (int combo = 11; combo <= 20; combo++)
			game.Run("hit paddle");
		Assert.Equal(3, game.manager.ballsInPlay.Count);
		// With a second ball in play, losing the first keeps Balls at 5, and after a new brick,
		// climbing back to x10 plays extraBall again.
		game = Start(Launch + "hit brick 0, " + string.Concat(Enumerable.Repeat("hit paddle, ", 9)) + "hit ground, hit brick 1");
		Assert.Equal("Balls: 5", game.manager.ballsText.text);
		for (int combo = 2; combo <= 10; combo++)
			game.Run("hit paddle");
		Assert.Equal("extraBall", Engine.sounds.Last());
	}

	[Fact]
	public void AWallHitPlaysTheWallSound()
	{
		Start(Launch + "hit wall");
		Assert.Equal("wallCollision", Engine.sounds.Last());
	}

	[Fact]
	public void ALostBallExplodesGoesAndCostsABallAndTheLastShowsPlayAgain()
	{
		Game game = Start(Launch + "hit brick 0, hit paddle");
		GameObject lost = game.manager.ballsInPlay[0];
		game.Run("hit ground");
		Assert.True(lost.transform.Find("Explosion").gameObject.activeSelf);
		Assert.Equal("ballExplosion", Engine.sounds.Last());
		// Losing a ball keeps the score, resets the combo and costs one of five balls.
		Assert.Equal(new[] { "Score: 10", "Combo: x1", "Balls: 4" }, Texts(game));
		Assert.Single(Waiting(game));
		game.Run("wait 50");
		Assert.False(lost);
		Assert.False(game.manager.playAgain.gameObject.activeSelf);
		foreach (string command in LoseAll.Split(", ").Skip(1))
			game.Run(command);
		game.Run("wait 60");
		Assert.Equal("Balls: 0", game.manager.ballsText.text);
		Assert.DoesNotContain(game.manager.ballsInPlay, b => b);
		Assert.True(game.manager.playAgain.gameObject.activeSelf);
	}

	[Fact]
	public void HittingAllBricksBringsThemBack()
	{
		Game game = Start(Launch + string.Join(", ", Enumerable.Range(0, 10).Select(i => "hit brick " + i)));
		Assert.All(game.manager.bricks.Take(9), b => Assert.True(b.renderer.enabled && b.collider.enabled));
		Assert.Equal("spawnBricks", Engine.sounds.Last());
	}

	[Fact]
	public void PlayAgainResetsAllTextsAndBringsTheColumnsAndABall()
	{
		Game game = Start(Launch + "hit brick 0, " + LoseAll + ", playagain");
		Assert.Equal(new[] { "Score: 0", "Combo: x1", "Balls: 5" }, Texts(game));
		Assert.Equal(1, Columns(game));
		game.Run("wait 60");
		Assert.Equal(5, Columns(game));
		Assert.Single(Waiting(game));
	}

	[Fact]
	public void TheLightFadesToANewRandomColour()
	{
		// After 100 frames (2 s) the red channel lies within 0.1 to 0.9; after 300 the three
		// channels are not all equal.
		Game game = Start("wait 100");
		Assert.InRange(game.light.color.r, 0.1f, 0.9f);
		game.Run("wait 200");
		Color color = game.light.color;
		Assert.False(color.r == color.g && color.g == color.b);
	}
}

public class Rules {
	[Fact]
	public void SpeedIsCutToTheMaximumAfterContacts()
	{
		Game game = Features.Start(Features.Launch + "hit wall, hit wall, wait 1");
		// Two wall contacts would pass 25, so the next frame cuts the speed to it.
		Assert.Equal(25f, Vector3.Magnitude(Features.Velocity(game)), 3);
	}

	[Fact]
	public void APaddleHitWithNoBrickSinceTheLastLostBallLeavesTheCombo()
	{
		// The lost ball resets the combo, and a paddle hit with no brick since leaves it at x1.
		Game game = Features.Start(Features.Launch + "hit brick 0, hit paddle, hit ground, space, hit paddle");
		Assert.Equal("Combo: x1", game.manager.comboText.text);
	}

	[Fact]
	public void ASecondSpaceLaunchesNothing()
	{
		Game game = Features.Start(Features.Launch + "space, wait 1");
		// The extra space finds no waiting ball, so the speed stays at the launch 10.
		Assert.Equal(10f, Vector3.Magnitude(Features.Velocity(game)), 3);
	}

	[Fact]
	public void ATouchThatMeetsNothingSelectsNothing()
	{
		Game game = Features.Start();
		// Pixel (0, 0) meets z = 0 near (-15.4, -11.5), past the walls and ground, so no collider
		// is hit.
		Assert.DoesNotContain("Paddle selected", game.Run("touch began 0 0"));
		game.Run("touch moved 700 0");
		Assert.Equal(0f, game.paddle.transform.position.x);
	}

	[Fact]
	public void TheLeftArrowMovesThePaddleAtTheStart()
	{
		// Five left frames at 0.4 each give -2.
		Assert.Equal(-2f, Features.Start("left 5").paddle.transform.position.x, 3);
	}
}
