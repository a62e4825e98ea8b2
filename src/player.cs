/*
 * Controls one player. Input axes are read under names ending in the player number, which moves
 * the rigidbody, jumps and spends stored vomit as a particle stream that hurts opponents inside
 * it. Drinking coloured fruit refills the store and mixes the player's colour through a small
 * state machine; the colours of attacker and victim set the damage. Animation and facing are
 * passed to child components by BroadcastMessage, and a death is reported to game, which counts
 * the players left.
 */
using UnityEngine;
using System;

public class player : MonoBehaviour {
	
	// external
	public int playerNumber;

	public Vector3 jumpForce;
	public Vector3 vomitForce;
	public float speed;
	public ParticleSystem vomit;
	public GameObject mouth;
	public float veloDisp;

	public Color Gray;
	public Color Red;
	public Color Yellow;
	public Color Blue;
	public Color Green;
	public Color Purple;
	public Color Orange;
	public Color Rainbow;

	public Transform spawnPoint;

	public GameObject vomitMain;
	public GameObject body;

	public TextMesh nameTag;

    public GameObject ExplosionDeath;

	public AudioClip jumpSound;
	public AudioClip drankSound;
    public AudioClip fallSound;
	public AudioClip barfSound;

	// internal
	private float health = 1000f;
	/// <summary>
	/// Vomit supply, spent at 1 per frame while vomiting and capped at 300, so three drinks fill
	/// it.
	/// </summary>
	private float storedVomit;

	private bool canJump = true;
	private bool vomitMode;
	private bool nextVomitMode;
	private bool jumpLifted = true;
	private bool vomitIsPlaying = true;

	/// <summary>
	/// Frames left of hit reaction; set to 10 on a hit and counted down only while grounded,
	/// blocking idle and walk animation meanwhile.
	/// </summary>
	private float hitTime;
	private float direction = 1;

	private State state = State.gray;
	/// <summary>
	/// Values 1 to 6 go round the colour wheel in order, so TakeDamage measures colour distance by
	/// subtracting them; rainbow and gray sit outside the wheel.
	/// </summary>
	private enum State{
		red = 1,
		purple = 2,
		blue = 3,
		green = 4,
		yellow = 5,
		orange = 6,
		rainbow = 7,
		gray = 8
	};

	private Color currentColor;

	/// <summary>
	/// Damage per frame of exposure, halved when applied to health.
	/// </summary>
	private enum Damage {
		equal = 0,
		next = 5,
		distant = 10,
		gray = 15,
		complementPrime = 25,
		rainbow = 35,
		complement = 50
	}


	void Start () {
		currentColor = Gray;
		vomit.Clear();

		// Numbers come from the shared counter, so the first player started is 1 and its inputs
		// are named like Jump1.
		playerNumber = game.GetPlayerNumber();
		gameObject.BroadcastMessage("setPlayerNumber", playerNumber);
		SetNameTag();
	}

	void SetNameTag()
	{
		if (game.over)
		{
			nameTag.text = "P" + playerNumber + " WINNER!";
		}
		else
		{
			int lifePercent = (int)(health / 10);
			nameTag.text = "P" + playerNumber + ":" + lifePercent + "%";
		}
	}

	void Update () {
		if (Input.GetButton("Jump" + playerNumber))
		{
			Jump();
		}
		else
		{
			jumpLifted = true;
		}

		float horizontal = Input.GetAxis("Horizontal" + playerNumber);

		if (horizontal > 0)
		{
			direction = 1;
		}
		else if (horizontal < 0)
		{
			direction = -1;
		}

		if (canJump)
		{
			if (hitTime <= 0)
			{
				// While vomiting, the vomit or jetvomit animation set elsewhere is left in place.
				if (Mathf.Abs(horizontal) < .1 && !vomitIsPlaying)
				{
					setAnimationState ("idle");
				}
				else if (!vomitIsPlaying)
				{
					setAnimationState("walk");
				}
			}
			else
			{
				hitTime--;
			}
		}

		if (!vomitIsPlaying)
		{
			gameObject.BroadcastMessage("setDirection", direction);
		}

		Vector3 velocity = rigidbody.velocity;
		float y = Mathf.Clamp(velocity.y, -30, 30);

		float x = horizontal * speed;

		if (vomitIsPlaying && !vomitMode)
		{
			// Ground vomiting pushes the player back 10 units against the facing direction.
			x += -10 * direction;
		}

		if (canJump)
		{
			rigidbody.velocity = new Vector3(x, y, 0);
		}
		else
		{
			// In the air the input only nudges speed: with x of 10 and current 0, the new x is (10
			// + 0) / 20 = 0.5.
			rigidbody.velocity = new Vector3((x + velocity.x*19)/20, y, 0);
		}

		if (Input.GetAxis("Vomit" + playerNumber) > 0)
		{
			Vomit();
		}
		else
		{
			// This runs every frame the button is up, and is the only place vomitMode picks up
			// nextVomitMode, so the mode is fixed for as long as the button stays held.
			StopVomit();
		}
		veloDisp = rigidbody.velocity.y;

		if (state == State.rainbow)
		{
			Color rainbowColor = ColorFromHSV(
			                                  Mathf.Repeat(Time.time * 200, 360), 1, 1);
			float storage = Mathf.Clamp(storedVomit, 0, 100) / 100;
			currentColor = Color.Lerp(Gray,	rainbowColor, storage);
			body.renderer.material.color = currentColor;
			vomitMain.renderer.material.color = rainbowColor;
		}

		if (game.over)
		{
			SetNameTag();
		}
	}

	void Jump()
	{
		if (canJump && jumpLifted)
		{
			rigidbody.AddForce(jumpForce);
			canJump = false;
			jumpLifted = false;
			// Vomiting after a jump, once the button is released and pressed again, becomes jet
			// vomit that pushes the body.
			nextVomitMode = true;
			setAnimationState("jump");
			audio.PlayOneShot(jumpSound);
		}
	}

	void Vomit()
	{
		if (storedVomit > 0)
		{
			if (!vomitIsPlaying)
			{
				vomit.Play();
				vomitIsPlaying = true;
				audio.PlayOneShot(barfSound, .1f);
			}

			if (vomitMode)
			{
				rigidbody.AddForce(vomitForce);
				setAnimationState("jetvomit");
			}
			else
			{
				setAnimationState("vomit");
			}
			
			storedVomit -= 1;

			float storage = Mathf.Clamp(storedVomit, 0, 100)/100;
			// Below 100 stored vomit the body fades toward Gray: at 50 it is halfway.
			body.renderer.material.color = Color.Lerp(Gray, currentColor, storage);
		}
		else
		{
			StopVomit();
			// Running dry drops the colour, so the next drink starts from gray.
			currentColor = Gray;
			state = State.gray;
		}
	}

	void StopVomit()
	{
		if (vomitIsPlaying)
		{
			vomit.Stop();
			vomitIsPlaying = false;

			if (canJump)
			{
				setAnimationState("idle");
			}
			else
			{
				setAnimationState("fall");
			}
		}

		vomitMode = nextVomitMode;

		if (vomitMode)
		{
			// Jet mode puts the mouth on the centre line pointing up; otherwise it sits at the
			// side, turned 90 degrees toward the facing.
			mouth.transform.localPosition = new Vector3(0, .3408294f, 0);
			mouth.transform.eulerAngles = new Vector3(0, 0, 0);
		}
		else
		{
			mouth.transform.localPosition = new Vector3(.47f * direction, 1, 0);
			mouth.transform.eulerAngles = new Vector3(0, 0, 90 * direction);
		}
	}

	void OnCollisionEnter(Collision c)
	{
        // Counts as landing only when the other collider's nearest point lies below the player's
        // pivot, so hitting a wall or ceiling does not restore the jump.
        if (c.collider.ClosestPointOnBounds(transform.position).y < transform.position.y)
        {            
            canJump = true;
			nextVomitMode = false;
			setAnimationState("idle");
        }
	}

	void OnTriggerStay(Collider c)
	{
		GameObject other = c.gameObject;
		if (other.CompareTag("damagezone"))
		{
			// The damage zone is expected two levels below the attacking player's root object.
			player enemy =
				other.transform.parent.parent.GetComponent<player>();

			// The player's own stream is skipped, and damage repeats every physics step while
			// standing in an active stream.
			if (health > 0 && enemy != this && enemy.isVomiting())
			{
				TakeDamage(enemy);
			}
		}
	}

    void OnTriggerEnter(Collider c)
    {
        GameObject other = c.gameObject;

		if (other.CompareTag("fruit_yellow"))
		{
			Destroy (other);
			AddYellow ();
		}
		else if (other.CompareTag("fruit_red"))
		{
			Destroy (other);
			AddRed ();
		}
		else if (other.CompareTag("fruit_blue"))
		{
			Destroy (other);
			AddBlue ();
		}
        else if (other.CompareTag("killzone"))
        {
            Respawn();
         }
    }

	private void AddYellow()
	{
		// Below 45 stored, the old colour is dropped so the drink gives a pure colour; above it,
		// colours mix. Pairs not listed, such as yellow on yellow, keep the state but still add
		// vomit.
		if (storedVomit < 45)
		{
			state = State.gray;
		}

		switch(state)
		{
		case State.gray:
			state = State.yellow;
			currentColor = Yellow;
			break;
		case State.blue:
			state = State.green;
			currentColor = Green;
			break;
		case State.red:
			state = State.orange;
			currentColor = Orange;
			break;
		case State.purple:
			state = State.rainbow;
			currentColor = Rainbow;
			break;
		}

		AddVomit(100);
		setColor();
	}

	private void AddRed()
	{
		if (storedVomit < 45)
		{
			state = State.gray;
		}
		
		switch(state)
		{
		case State.gray:
			state = State.red;
			currentColor = Red;
			break;
		case State.yellow:
			state = State.orange;
			currentColor = Orange;
			break;
		case State.blue:
			state = State.purple;
			currentColor = Purple;
			break;
		case State.green:
			state = State.rainbow;
			currentColor = Rainbow;
			break;
		}
		
		AddVomit(100);
		setColor();
	}

	private void AddBlue()
	{
		if (storedVomit < 45)
		{
			state = State.gray;
		}
		
		switch(state)
		{
		case State.gray:
			state = State.blue;
			currentColor = Blue;
			break;
		case State.yellow:
			state = State.green;
			currentColor = Green;
			break;
		case State.red:
			state = State.purple;
			currentColor = Purple;
			break;
		case State.orange:
			state = State.rainbow;
			currentColor = Rainbow;
			break;
		}

		AddVomit(100);
		setColor();
	}

	private void AddVomit(float amount)
	{
		audio.PlayOneShot(drankSound);

		// Clamped at 300, so a drink at 250 adds only 50.
		storedVomit = Mathf.Clamp(storedVomit + amount, 0, 300);
	}

	private bool isVomiting()
	{
		return vomitIsPlaying;
	}

	private State GetState()
	{
		return state;
	}

	private void TakeDamage(player opponent)
	{
		State oppState = opponent.GetState();
		// Same colours do no harm to each other, unless both are rainbow.
		if (state == State.rainbow || state != oppState)
		{
			//calculate damage
			//equals			= 0
			//(next)			= 5
			//(distant)			= 10
			//(gray)			= 15
			//(complementPrime)	= 25
			//(rainbow)			= 35
			//(complement)		= 50

			//Determine player types
			int oppType = (int)oppState;
			int playerType = (int)state;

			Damage damage = Damage.equal;
			//Standard damage
			if (oppState < State.rainbow && state < State.rainbow)
			{
				// The six colours form a wheel, so red and orange are next.
				int apart = Math.Min(Math.Abs(oppType - playerType), 6 - Math.Abs(oppType - playerType));
				if (apart == 1)
				{
					damage = Damage.next;
				}
				else if (apart == 2)
				{
					damage = Damage.distant;
				}
				else if (oppState == State.red || oppState == State.blue || oppState == State.yellow)
				{
					damage = Damage.complementPrime;
				}
				else
				{
					damage = Damage.complement;
				}
			}
			else if (oppState != State.rainbow && state == State.gray)
			{
				damage = Damage.gray;
			}
			else
			{
				// Any pairing that involves rainbow, or a gray attacker against a coloured victim,
				// lands here.
				damage = Damage.rainbow;
			}

			// Health starts at 1000, so a complement hit of 50 takes 25 per frame, showing 97%
			// after one frame.
			health -= (int)damage/2f;

			if (health <= 0)
			{
                Die();
			}
			else
			{
				if (!vomitIsPlaying)
				{
					setAnimationState("hit");
				}

				Vector3 contact = opponent.collider.ClosestPointOnBounds(transform.position);
				Vector3 force = (contact - transform.position).normalized;
            
				// The force points from the player toward the attacker's nearest point; the
				// negative factor knocks the player away, harder for stronger colours.
				rigidbody.AddForce(force * (int)damage * -30);

				hitTime = 10;

				// The player turns to face the side the hit came from.
				if (force.x > 0)
				{
					direction = 1;
				}
				else
				{
					direction = -1;
				}

				SetNameTag();
			}
		}
	}

	private void setAnimationState(string state)
	{
		gameObject.BroadcastMessage("setState", state);
	}

	private void setColor()
	{	
		// Rainbow colours are written every frame by Update instead.
		if (state != State.rainbow)
		{
			body.renderer.material.color = currentColor;
			vomitMain.renderer.material.color = currentColor;
		}
	}

	/// <summary>
	/// Falling into a killzone costs the colour and all stored vomit but no health.
	/// </summary>
	private void Respawn()
	{
		state = State.gray;
		currentColor = Gray;
		transform.position = spawnPoint.position;
		storedVomit = 0;
		rigidbody.velocity = Vector3.zero;
		setColor();
		setAnimationState("fall");
		SetNameTag();
        audio.PlayOneShot(fallSound);
	}

    private void Die()
    {
        GameObject.Instantiate(ExplosionDeath, transform.position, Quaternion.identity);
        Destroy(gameObject);
        // Called after Destroy, which takes effect only at the end of the frame, so the count
        // still drops while this code runs.
        game.CountDeath();
    }

    /// <summary>
    /// Converts hue in degrees with saturation and value from 0 to 1 into RGB. For hue 90 with both
    /// at 1, sector is 1 and fractional 0.5, giving (0.5, 1, 0).
    /// </summary>
    public static Color ColorFromHSV(float hue, float saturation, float value)
	{
		int sector = Convert.ToInt32(Math.Floor(hue / 60)) % 6;
		float fractional = hue / 60f - Mathf.Floor(hue / 60f);
		
		float min = value * (1f - saturation);
		float rising = value * (1f - (1f - fractional) * saturation);
		float falling = value * (1f - fractional * saturation);
		
		if (sector == 0)
			return new Color(value, rising, min, 1);
		else if (sector == 1)
			return new Color(falling, value, min ,1);
		else if (sector == 2)
			return new Color(min, value, rising ,1);
		else if (sector == 3)
			return new Color(min, falling, value ,1);
		else if (sector == 4)
			return new Color(rising, min, value ,1);
		else
			return new Color(value, min, falling ,1);
	}
}
