/*
 * Plays level 0 under xUnit through round.Run, pressing inputs with Input.Set and delivering
 * contacts with SendMessage, then checks velocities, textures, colours, name tags and captured
 * console output. The constructor clears every input, loads the level, ends and restarts the
 * round, and keeps the fresh players in p1 and p2. Engine.live, Input and the console writer are
 * static, so the assembly attribute stops tests from running at the same time. Drink, Drinks and
 * Spray are the shared steps the colour and damage tables also use.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public partial class jobs
{
	/// <summary>
	/// Each test gets a new writer as the console, so sound and log lines can be checked with
	/// Contains.
	/// </summary>
	StringWriter output = new StringWriter();
	player p1, p2;

	// game's statics outlive a level, so each test ends the round and restarts it as the game does.
	public jobs()
	{
		Console.SetOut(output);
		// Inputs are static, and a previous test may have left one held.
		foreach (string input in "Horizontal1 Jump1 Vomit1 Horizontal2 Jump2 Vomit2".Split(' '))
			Input.Set(input, 0);
		Application.levelBuilder = level.Build;
		Application.LoadLevel(0);
		game.over = true;
		Input.Set("Restart", 1);
		// Restart is held for one frame, then released; the restart test shows the old round lives
		// on while R is held and is replaced after the release.
		round.Run(1);
		Input.Set("Restart", 0);
		round.Run(2);
		// Looked up only after the restart, since players found earlier are no longer live.
		p1 = round.Player(1);
		p2 = round.Player(2);
	}

	GameObject Drink(player p, string colour)
	{
		// Copies the booze template of that colour from the spawner's crates to the origin, then
		// delivers it to the player as a trigger contact, as touching it would.
		GameObject booze = (GameObject)Object.Instantiate(Object.FindObjectsOfType<booze_spawn>()[0].boozeObjects
			.Select(crate => crate.GetComponent<boozePackage>().booze).First(b => b.tag == "fruit_" + colour), Vector3.zero, Quaternion.identity);
		p.gameObject.SendMessage("OnTriggerEnter", booze.GetComponent<Collider>());
		return booze;
	}

	void Drinks(player p, string colours)
	{
		// Empty entries are dropped, so "" means no drink.
		foreach (string colour in colours.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			Drink(p, colour);
	}

	// P2 stands in P1's damage zone while P1 vomits.
	void Spray(int frames)
	{
		Input.Set("Vomit1", 1);
		// Stops once P2 has died; Vomit1 stays held afterwards.
		for (int i = 0; i < frames && p2.gameObject.live; i++)
		{
			round.Run(1);
			p2.gameObject.SendMessage("OnTriggerStay", round.Zone(p1));
		}
	}

	static string Texture(player p)
	{
		return p.body.renderer.material.mainTexture.name;
	}

	[Fact]
	public void RoundStartNumbersThePlayersInStartOrder()
	{
		Assert.Equal("player 1", p1.name);
		Assert.Equal("P1:100%", p1.nameTag.text);
		Assert.Equal("P2:100%", p2.nameTag.text);
		Assert.Equal(2, p2.body.GetComponent<animatePlayer>().playerNumber);
		Assert.Equal(p1.Gray, p1.body.renderer.material.color);
	}

	[Fact]
	public void MoveAndJump()
	{
		Input.Set("Horizontal1", 1);
		round.Run(1);
		Assert.Equal(8, p1.rigidbody.velocity.x);
		Input.Set("Jump1", 1);
		round.Run(2);
		// One push of 500 × 0.02 gives 10.
		Assert.Equal(10, p1.rigidbody.velocity.y, 3);
		Input.Set("Horizontal1", 0);
		round.Run(1);
		// 8 × 19 / 20 = 7.6 after one frame without sideways input.
		Assert.Equal(8 * 19 / 20f, p1.rigidbody.velocity.x, 3);
		p1.rigidbody.velocity = new Vector3(0, 50, 0);
		round.Run(1);
		Assert.Equal(30, p1.rigidbody.velocity.y);
	}

	[Fact]
	public void WalkTexturesCycleEveryTenthOfASecond()
	{
		Input.Set("Horizontal1", 1);
		round.Run(1);
		// walk1 after one frame, walk2 after five and walk1 again after ten: a change every tenth
		// of a second at 0.02 s a frame.
		Assert.Equal("walk1", Texture(p1));
		round.Run(4);
		Assert.Equal("walk2", Texture(p1));
		Assert.Equal(-1, p1.body.renderer.material.mainTextureScale.x);
		round.Run(5);
		Assert.Equal("walk1", Texture(p1));
	}

	[Fact]
	public void BoozeDropsEveryFiveSecondsUntilTheRoundIsOver()
	{
		// The constructor's frames have already dropped the first crate.
		boozePackage crate = Object.FindObjectsOfType<boozePackage>().Single();
		Assert.InRange(crate.transform.position.x, -8, 8);
		Assert.Equal(15, crate.transform.position.y);
		Assert.Equal(180, crate.transform.eulerAngles.z);
		// 250 frames of 0.02 s make 5 s, enough for one more drop.
		round.Run(250);
		Assert.Equal(2, Object.FindObjectsOfType<boozePackage>().Length);
	}

	[Fact]
	public void CrateBurstsIntoExplosionAndBooze()
	{
		round.Run(1);
		boozePackage crate = Object.FindObjectsOfType<boozePackage>().Single();
		Assert.Equal(crate.parachuteColor, crate.transform.GetChild(0).GetChild(0).renderer.material.color);
		crate.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = level.ground.GetComponent<Collider>() });
		Assert.False(crate.gameObject.live);
		Assert.Equal(crate.transform.position, Engine.live.Single(g => g.name == crate.booze.name).transform.position);
		Assert.Equal(crate.transform.position, Engine.live.Single(g => g.name == "explosion").transform.position);
	}

	[Fact]
	public void DrinkingColoursBodyAndVomit()
	{
		GameObject booze = Drink(p1, "red");
		Assert.False(booze.live);
		Assert.Equal(p1.Red, p1.body.renderer.material.color);
		Assert.Equal(p1.Red, p1.vomitMain.renderer.material.color);
		Assert.Contains("player 1 plays drank sound", output.ToString());
	}

	[Fact]
	public void VomitJetsAfterAJumpSpraysOnTheGroundAndRunsOut()
	{
		Drink(p1, "red");
		Input.Set("Jump1", 1);
		round.Run(1);
		Input.Set("Jump1", 0);
		Input.Set("Vomit1", 1);
		round.Run(1);
		// 10 from the jump push plus 60 × 0.02 = 1.2 from one frame of vomiting in the air.
		Assert.Equal(11.2f, p1.rigidbody.velocity.y, 3);
		Assert.Equal(.3408294f, p1.mouth.transform.localPosition.y);
		Assert.Equal("jetvomit1", Texture(p1));
		Input.Set("Vomit1", 0);
		round.Land(p1);
		round.Run(1);
		Input.Set("Vomit1", 1);
		round.Run(2);
		Assert.True(p1.vomit.isPlaying);
		Assert.Equal(-10, p1.rigidbody.velocity.x);
		Assert.Equal(new Vector3(.47f, 1, 0), p1.mouth.transform.localPosition);
		Assert.Contains("player 1 plays barf sound", output.ToString());
		// After 100 frames of holding on the ground, one red drink is used up and the body is gray
		// again.
		round.Run(98);
		Assert.False(p1.vomit.isPlaying);
		Assert.Equal(p1.Gray, p1.body.renderer.material.color);
	}

	[Fact]
	public void VomitHurtsAndKnocksBackTheOther()
	{
		Drink(p1, "red");
		Spray(1);
		// One frame of spray costs 1 percent.
		Assert.Equal("P2:99%", p2.nameTag.text);
		Assert.True(p2.rigidbody.velocity.x > 0);
		Assert.Equal("hit1", Texture(p2));
	}

	[Fact]
	public void KillzoneRespawns()
	{
		Drink(p2, "blue");
		p2.transform.position = new Vector3(2, -19, 0);
		p2.rigidbody.velocity = new Vector3(3, -5, 0);
		p2.gameObject.SendMessage("OnTriggerEnter", level.killzone.GetComponent<Collider>());
		Assert.Equal(p2.spawnPoint.position, p2.transform.position);
		Assert.Equal(Vector3.zero, p2.rigidbody.velocity);
		Assert.Equal(p2.Gray, p2.body.renderer.material.color);
		Assert.Equal("fall1", Texture(p2));
		Assert.Contains("player 2 plays fall sound", output.ToString());
		Input.Set("Vomit2", 1);
		round.Run(1);
		// Falling out also empties the stored drink, so vomiting afterwards plays nothing.
		Assert.False(p2.vomit.isPlaying);
	}

	[Fact]
	public void DeathLeavesTheWinner()
	{
		Drinks(p1, "red blue yellow");
		Spray(100);
		// A contact after death must not add a second death explosion, as the Single check below
		// shows.
		p2.gameObject.SendMessage("OnTriggerStay", round.Zone(p1));
		Assert.False(p2.gameObject.live);
		Assert.Single(Engine.live, g => g.name == "death explosion");
		round.Run(1);
		Assert.Contains("Winner!", output.ToString());
		Assert.Equal("Press R to Restart", Object.FindObjectsOfType<game>()[0].GetComponent<TextMesh>().text);
		Assert.Equal("P1 WINNER!", p1.nameTag.text);
		round.Run(250);
		Assert.Single(Object.FindObjectsOfType<boozePackage>());
	}

	[Fact]
	public void RestartAfterTheRoundIsOverStartsAFreshRound()
	{
		Drinks(p1, "red blue yellow");
		Spray(100);
		Input.Set("Restart", 1);
		// The round restarts on the release, not the press.
		round.Run(1);
		Assert.True(p1.gameObject.live);
		Input.Set("Restart", 0);
		round.Run(2);
		Assert.False(p1.gameObject.live);
		Assert.False(game.over);
		Assert.Equal("P1:100%", round.Player(1).nameTag.text);
		Assert.Equal("P2:100%", round.Player(2).nameTag.text);
	}
}
