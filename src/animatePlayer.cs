using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class animatePlayer : MonoBehaviour
{
	private Material mat;
	private int frame;
	public Texture[] walk;
	public Texture[] idle;
	public Texture[] vomit;
	public Texture[] jetvomit;
	public Texture[] jump;
	public Texture[] fall;
	public Texture[] hit;
	public int playerNumber;
	private string state;
	private object frames;
	private object states;
	/// <summary>
	/// Facing sign; a magnitude at or below 0.1 counts as no facing and leaves the texture
	/// unmirrored.
	/// </summary>
	private float direction = 1;

	public virtual void Start()
	{
		mat = gameObject.renderer.material;
		frame = 0;
		state = "walk";
		frames = walk;
		// Maps each state name to its texture array, so setState can switch animations by name.
		states = new Boo.Lang.Hash
		{
			{
				"walk",
				walk
			},
			{
				"idle",
				idle
			},
			{
				"vomit",
				vomit
			},
			{
				"jetvomit",
				jetvomit
			},
			{
				"jump",
				jump
			},
			{
				"fall",
				fall
			},
			{
				"hit",
				hit
			}
		};
		// Starts the looping animation, which advances one frame every 0.1 seconds for the
		// object's life.
		StartCoroutine_Auto(nextFrame(false));
	}

	public virtual void setDirection(float dir)
	{
		direction = dir;
	}

	public virtual IEnumerator nextFrame(object quickUpdate)
	{
		bool animate = true;
		while (animate)
		{
			// The x scale is the negated sign of direction: for example, 0.5 gives -1 (mirrored)
			// and -2 gives 1.
			if (Mathf.Abs(direction) <= 0.1f)
				mat.mainTextureScale = new Vector2(1f, 1f);
			else
				mat.mainTextureScale = new Vector2(-(direction / Mathf.Abs(direction)), 1f);
			mat.mainTexture = (Texture)RuntimeServices.Coerce(RuntimeServices.GetSlice(this, "frames", new object[1] { RuntimeServices.InvokeBinaryOperator("op_Modulus", frame, UnityRuntimeServices.GetProperty(frames, "Length")) }), typeof(Texture));
			// After the last jump frame is shown, the animation moves into the fall frames
			// automatically.
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThanOrEqual", frame + 1, UnityRuntimeServices.GetProperty(frames, "Length"))) && state == "jump")
			{
				state = "fall";
				frames = fall;
				frame = 0;
			}
			// The frame wraps, so with 5 frames, frame 4 advances to 0.
			frame = RuntimeServices.UnboxInt32(RuntimeServices.InvokeBinaryOperator("op_Modulus", frame + 1, UnityRuntimeServices.GetProperty(frames, "Length")));
			// A quick update does one pass with no wait, so the new state's first frame shows at
			// once.
			if (RuntimeServices.ToBool(quickUpdate))
			{
				animate = false;
				continue;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	public virtual void setPlayerNumber(int number)
	{
		playerNumber = number;
	}

	public virtual void setState(object newState)
	{
		// Setting the current state again does nothing, so the animation doesn't restart.
		if (!RuntimeServices.EqualityOperator(state, newState))
		{
			state = (string)RuntimeServices.Coerce(newState, typeof(string));
			frame = 0;
			frames = RuntimeServices.GetSlice(this, "states", new object[1] { state });
			StartCoroutine_Auto(nextFrame(true));
		}
	}

	public virtual void Main()
	{
	}
}
