// The host's part: builds level 0 the way the scene would. Art and sound are blank placeholders
// named for what they stand for.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates every object of the round from code, in the order their scripts later start: ground and
/// killzone, the two players with their spawn points, the text object, then the spawner.
/// </summary>
public static class level
{
	/// <summary>
	/// Kept so round and the tests can hand these colliders to a player as contacts; each Build
	/// replaces them.
	/// </summary>
	public static GameObject ground, killzone;

	public static void Build(int index)
	{
		// The ground is 1 high and centred at y -1.5, so its top face is at y -1.
		ground = Box("ground", new Vector3(0, -1.5f, 0), new Vector3(40, 1, 1));
		killzone = Box("killzone", new Vector3(0, -20, 0), new Vector3(100, 1, 1));
		killzone.tag = "killzone";
		// The number only names the objects; the tests expect playerNumber to follow start order,
		// which is this order of creation.
		Player(1, -2);
		Player(2, 2);

		GameObject text = new GameObject("game text");
		text.AddComponent<TextMesh>();
		text.AddComponent<game>();
		Engine.Add(text);

		GameObject spawner = new GameObject("spawner");
		spawner.transform.position = new Vector3(0, 15, 0);
		booze_spawn spawn = spawner.AddComponent<booze_spawn>();
		spawn.leftBound = -8;
		spawn.rightBound = 8;
		// These crates are templates and are never passed to Engine.Add, so FindObjectsOfType does
		// not see them and only copies made by Instantiate enter the round.
		spawn.boozeObjects = new List<GameObject> { Crate("red", new Color(1, 0, 0, 1)), Crate("yellow", new Color(1, 1, 0, 1)), Crate("blue", new Color(0, 0, 1, 1)) };
		Engine.Add(spawner);
	}

	static GameObject Box(string name, Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject(name);
		box.transform.position = position;
		box.AddComponent<Collider>().size = size;
		Engine.Add(box);
		return box;
	}

	/// <summary>
	/// The child is not added to Engine.live itself; Engine.Add on the root adds the whole tree, so
	/// children must be attached before the root is added.
	/// </summary>
	static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Crate(string colour, Color parachute)
	{
		GameObject crate = new GameObject(colour + " crate");
		crate.AddComponent<Collider>();
		crate.AddComponent<Rigidbody>();
		// The booze and explosion made below stay out of the scene and unparented, as templates
		// for copies; the booze tag beginning "fruit_" is how round.Burst finds those copies.
		boozePackage package = crate.AddComponent<boozePackage>();
		package.parachuteColor = parachute;
		package.booze = new GameObject(colour + " booze");
		package.booze.tag = "fruit_" + colour;
		package.booze.AddComponent<Collider>();
		package.explosion = new GameObject("explosion");
		// The parachute renderer is the crate's grandchild, which round and the tests reach as
		// GetChild(0).GetChild(0).
		Child("parachute", Child("parachute rig", crate)).AddComponent<Renderer>();
		return crate;
	}

	/// <summary>
	/// Frames are numbered from 1: Art("walk", 2) gives walk1 and walk2, the names the tests
	/// compare.
	/// </summary>
	static Texture[] Art(string state, int frames)
	{
		Texture[] art = new Texture[frames];
		for (int i = 0; i < frames; i++)
			art[i] = new Texture { name = state + (i + 1) };
		return art;
	}

	static void Player(int number, float x)
	{
		GameObject p = new GameObject("player " + number);
		p.transform.position = new Vector3(x, 0, 0);
		p.AddComponent<Rigidbody>();
		p.AddComponent<Collider>().size = new Vector3(1, 2, 1);
		p.AddComponent<AudioSource>();
		player script = p.AddComponent<player>();
		script.jumpForce = new Vector3(0, 500, 0);
		script.vomitForce = new Vector3(0, 60, 0);
		script.speed = 8;
		script.Gray = new Color(.5f, .5f, .5f, 1);
		script.Red = new Color(1, 0, 0, 1);
		script.Yellow = new Color(1, 1, 0, 1);
		script.Blue = new Color(0, 0, 1, 1);
		script.Green = new Color(0, 1, 0, 1);
		script.Purple = new Color(.5f, 0, .5f, 1);
		script.Orange = new Color(1, .5f, 0, 1);
		script.Rainbow = new Color(1, 1, 1, 1);
		script.jumpSound = new AudioClip { name = "jump sound" };
		script.drankSound = new AudioClip { name = "drank sound" };
		script.fallSound = new AudioClip { name = "fall sound" };
		script.barfSound = new AudioClip { name = "barf sound" };
		script.ExplosionDeath = new GameObject("death explosion");

		script.body = Child("body", p);
		script.body.AddComponent<Renderer>().material.color = script.Gray;
		animatePlayer art = script.body.AddComponent<animatePlayer>();
		art.walk = Art("walk", 2);
		art.idle = Art("idle", 1);
		art.vomit = Art("vomit", 1);
		art.jetvomit = Art("jetvomit", 1);
		art.jump = Art("jump", 2);
		art.fall = Art("fall", 1);
		art.hit = Art("hit", 1);

		script.mouth = Child("mouth", p);
		script.vomit = script.mouth.AddComponent<ParticleSystem>();
		// The vomit child goes first, so the damage zone below is child 1 of the mouth, which
		// round.Zone relies on.
		script.vomitMain = Child("vomit", script.mouth);
		script.vomitMain.AddComponent<Renderer>();
		GameObject zone = Child("damage zone", script.mouth);
		zone.tag = "damagezone";
		zone.AddComponent<Collider>().size = new Vector3(3, 1, 1);
		script.nameTag = Child("name tag", p).AddComponent<TextMesh>();
		GameObject spawnPoint = new GameObject("spawn point " + number);
		spawnPoint.transform.position = new Vector3(x, 5, 0);
		Engine.Add(spawnPoint);
		script.spawnPoint = spawnPoint.transform;
		// Added last so body, mouth and name tag join the live list in one pass; the spawn point
		// is a separate root.
		Engine.Add(p);
	}
}
