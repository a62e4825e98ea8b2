// The start: plays one short scripted round of level 0 as the host would. It presses the inputs,
// delivers the contacts as the engine's physics would, and prints what the scripts change.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Drives level 0 frame by frame and prints what changes; the tests reuse Run, Player, Zone and
/// Land.
/// </summary>
public static class round
{
	/// <summary>
	/// Text, texture and vomit state from the previous frame, keyed by name; Run prints only values
	/// that differ from it. Being static, it carries over between rounds and tests.
	/// </summary>
	static Dictionary<string, string> seen = new Dictionary<string, string>();
	/// <summary>
	/// Root objects that were live after the previous frame, used to print arrivals and departures.
	/// </summary>
	static List<GameObject> shown = new List<GameObject>();

	public static void Main()
	{
		// A fixed seed makes the crates drop red, blue, yellow, then red.
		UnityEngine.Random.seed = 3;
		// Must be set before LoadLevel, which calls the builder.
		Application.levelBuilder = level.Build;

		Say("1. Round start");
		Application.LoadLevel(0);
		// One frame lets every behaviour run Start; Player below matches on playerNumber.
		Run(1);
		player p1 = Player(1), p2 = Player(2);
		Say("P1 body " + p1.body.renderer.material.color + ", P2 body " + p2.body.renderer.material.color);

		Say("2, 3. P1 walks right, jumps, holds jump, steers left in the air, lands");
		Input.Set("Horizontal1", 1);
		Run(11);
		Say("P1 velocity " + p1.rigidbody.velocity);
		Input.Set("Jump1", 1);
		Run(3);
		Say("P1 velocity " + p1.rigidbody.velocity);
		Input.Set("Horizontal1", -1);
		Run(1);
		Say("P1 velocity " + p1.rigidbody.velocity);
		Run(10);
		Input.Set("Jump1", 0);
		Input.Set("Horizontal1", 0);
		Land(p1);
		Run(1);

		Say("4. Booze drops every 5 s");
		while (Object.FindObjectsOfType<boozePackage>().Length < 2)
			Run(1);
		Say("5, 6. The crates burst, P1 drinks both");
		Burst(p1);
		Say("the third crate, P1 drinks it too");
		Wait();
		Burst(p1);
		for (int i = 0; i < 3; i++)
		{
			Run(1);
			Say("P1 body " + p1.body.renderer.material.color);
		}

		Say("7. P1 sprays on the ground, then jumps and jets");
		Input.Set("Vomit1", 1);
		Run(5);
		Say("P1 velocity " + p1.rigidbody.velocity + ", mouth at " + p1.mouth.transform.localPosition + " turned " + p1.mouth.transform.eulerAngles);
		Input.Set("Vomit1", 0);
		Input.Set("Jump1", 1);
		Run(2);
		Input.Set("Jump1", 0);
		Input.Set("Vomit1", 1);
		Run(5);
		Say("P1 velocity " + p1.rigidbody.velocity + ", mouth at " + p1.mouth.transform.localPosition + " turned " + p1.mouth.transform.eulerAngles);
		Input.Set("Vomit1", 0);
		Land(p1);
		Run(1);
		Say("the fourth crate, P2 drinks it and vomits it all");
		Wait();
		Burst(p2);
		Input.Set("Vomit2", 1);
		Run(50);
		Say("P2 body " + p2.body.renderer.material.color);
		while (p2.vomit.isPlaying)
			Run(1);
		Say("P2 body " + p2.body.renderer.material.color);
		Input.Set("Vomit2", 0);

		Say("8. P2 stands in P1's vomit");
		Input.Set("Vomit1", 1);
		for (int i = 0; i < 5; i++)
		{
			Run(1);
			// Physics is not simulated, so the contact with P1's damage zone is sent by hand after
			// each frame.
			p2.gameObject.SendMessage("OnTriggerStay", Zone(p1));
		}
		Say("P2 velocity " + p2.rigidbody.velocity);
		Input.Set("Vomit1", 0);
		Run(1);

		Say("9. P2 falls out");
		p2.gameObject.SendMessage("OnTriggerEnter", level.killzone.GetComponent<Collider>());
		Say("P2 at " + p2.transform.position + ", velocity " + p2.rigidbody.velocity + ", body " + p2.body.renderer.material.color);
		Run(1);

		Say("10. P1 vomits on P2 until P2 dies");
		Input.Set("Vomit1", 1);
		while (p2.gameObject.live)
		{
			Run(1);
			p2.gameObject.SendMessage("OnTriggerStay", Zone(p1));
		}
		Input.Set("Vomit1", 0);
		// 300 frames of 0.02 s make 6 s, more than the 5 s between drops.
		Run(300);
		Say("no crate dropped in 6 s: " + Object.FindObjectsOfType<boozePackage>().Length + " crates");

		Say("11. R is pressed and let go");
		Input.Set("Restart", 1);
		Run(1);
		Input.Set("Restart", 0);
		Run(2);
	}

	public static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			// Time is read before the frame, so each printed line carries the time at which that
			// frame began.
			string time = Time.time.ToString("0.00") + "s ";
			Engine.Frame();
			Dictionary<string, string> now = new Dictionary<string, string>();
			foreach (TextMesh text in Object.FindObjectsOfType<TextMesh>())
				now[(text.transform.parent == null ? "" : text.transform.parent.gameObject.name + " ") + text.gameObject.name] = "\"" + text.text + "\"";
			foreach (player p in Object.FindObjectsOfType<player>())
			{
				Material art = p.body.renderer.material;
				// The texture may still be null, hence the ?.; the sign of the scale shows which
				// way the body faces.
				now[p.name + " shows"] = art.mainTexture?.name + " at scale " + art.mainTextureScale.x;
				now[p.name + " vomit"] = p.vomit.isPlaying ? "playing" : "stopped";
			}
			// Only new or changed keys print; a key that disappears prints nothing.
			foreach (KeyValuePair<string, string> change in now.Where(c => !seen.ContainsKey(c.Key) || seen[c.Key] != c.Value))
				Console.WriteLine(time + change.Key + ": " + change.Value);
			seen = now;
			// Objects that left print with "-" before arrivals with "+", each compared by
			// reference against the last frame.
			List<GameObject> roots = Engine.live.Where(g => g.transform.parent == null).ToList();
			foreach (GameObject g in shown.Except(roots))
				Console.WriteLine(time + "- " + g.name);
			foreach (GameObject g in roots.Except(shown))
				Console.WriteLine(time + "+ " + g.name + " at " + g.transform.position + " turned " + g.transform.eulerAngles);
			shown = roots;
		}
	}

	static void Say(string line)
	{
		Console.WriteLine("== " + line);
	}

	public static player Player(int number)
	{
		// First throws if no live player has that number.
		return Object.FindObjectsOfType<player>().First(p => p.playerNumber == number);
	}

	public static Collider Zone(player p)
	{
		// Child 1 of the mouth is the damage zone, since level adds the vomit child first.
		return p.mouth.transform.GetChild(1).GetComponent<Collider>();
	}

	// The ground stops the fall and reports the contact from below.
	public static void Land(player p)
	{
		// Only the vertical speed is zeroed, so sideways motion carries on after landing.
		p.rigidbody.velocity = new Vector3(p.rigidbody.velocity.x, 0, 0);
		p.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = level.ground.GetComponent<Collider>() });
	}

	static void Wait()
	{
		while (Object.FindObjectsOfType<boozePackage>().Length == 0)
			Run(1);
	}

	// Every crate lands and bursts; the player then drinks each booze.
	static void Burst(player drinker)
	{
		// One frame first lets newly dropped crates run Start before the contact.
		Run(1);
		foreach (boozePackage crate in Object.FindObjectsOfType<boozePackage>())
		{
			Say(crate.name + " has its parachute " + crate.transform.GetChild(0).GetChild(0).renderer.material.color);
			crate.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = level.ground.GetComponent<Collider>() });
		}
		Run(1);
		// Copied with ToList because drinking takes the booze out of Engine.live while the loop
		// runs.
		foreach (GameObject booze in Engine.live.Where(g => g.tag.StartsWith("fruit_")).ToList())
		{
			drinker.gameObject.SendMessage("OnTriggerEnter", booze.GetComponent<Collider>());
			Say(drinker.name + " drank " + booze.name + ": body " + drinker.body.renderer.material.color + ", vomit " + drinker.vomitMain.renderer.material.color);
		}
	}
}
