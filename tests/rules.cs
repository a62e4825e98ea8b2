/*
 * Table-driven tests in the same class: colour mixing of drinks, damage by colour, landing, jump
 * frames and the HSV helper, each starting from the fresh round the constructor builds.
 */
using UnityEngine;
using Xunit;

public partial class jobs
{
	/// <summary>
	/// In this table the order of the drinks does not change the mix, and a repeated colour stays
	/// as it is.
	/// </summary>
	[Theory]
	[InlineData("red", "Red")]
	[InlineData("yellow", "Yellow")]
	[InlineData("blue", "Blue")]
	[InlineData("blue yellow", "Green")]
	[InlineData("red yellow", "Orange")]
	[InlineData("red blue yellow", "Rainbow")]
	[InlineData("yellow red", "Orange")]
	[InlineData("blue red", "Purple")]
	[InlineData("blue yellow red", "Rainbow")]
	[InlineData("yellow blue", "Green")]
	[InlineData("red blue", "Purple")]
	[InlineData("red yellow blue", "Rainbow")]
	[InlineData("red red", "Red")]
	public void DrinksMixLikePaint(string drinks, string colour)
	{
		Drinks(p1, drinks);
		// Read before the frame, because the rainbow colour uses the time it is drawn at: hue is
		// time × 200 wrapped to 360, so at 1.9 s it is 20.
		float time = Time.time;
		round.Run(1);
		Color expected = colour == "Rainbow" ? player.ColorFromHSV(Mathf.Repeat(time * 200, 360), 1, 1) : (Color)typeof(player).GetField(colour).GetValue(p1);
		Assert.Equal(expected, p1.vomitMain.renderer.material.color);
	}

	[Fact]
	public void UnderFortyFiveStoredADrinkStartsFromGrayAndStoringStopsAtThreeHundred()
	{
		Drink(p1, "red");
		Input.Set("Vomit1", 1);
		// After 56 frames of spraying, the blues that follow mix from gray rather than with red,
		// and four of them last exactly 300 more frames.
		round.Run(56);
		Drinks(p1, "blue blue blue blue");
		Assert.Equal(p1.Blue, p1.vomitMain.renderer.material.color);
		round.Run(300);
		Assert.True(p1.vomit.isPlaying);
		round.Run(1);
		Assert.False(p1.vomit.isPlaying);
	}

	[Theory]
	[InlineData("red blue", "red", "P2:99%")]
	[InlineData("blue", "red", "P2:98%")]
	[InlineData("red", "blue yellow", "P2:95%")]
	[InlineData("blue yellow", "red", "P2:90%")]
	[InlineData("red", "", "P2:97%")]
	[InlineData("red blue yellow", "red", "P2:93%")]
	[InlineData("red", "red", "P2:100%")]
	[InlineData("red yellow", "red", "P2:99%")]
	[InlineData("yellow", "red", "P2:98%")]
	[InlineData("red blue yellow", "red blue yellow", "P2:93%")]
	public void DamageFollowsTheColourTable(string attacker, string victim, string nameTag)
	{
		Drinks(p1, attacker);
		Drinks(p2, victim);
		// Four frames of spray; for example, red against no drink costs 3 percent and equal
		// colours cost nothing.
		Spray(4);
		Assert.Equal(nameTag, p2.nameTag.text);
	}

	[Theory]
	[InlineData(true, 20)]
	[InlineData(false, 10)]
	public void OnlyAContactFromBelowLands(bool fromBelow, float speed)
	{
		Input.Set("Jump1", 1);
		round.Run(1);
		Input.Set("Jump1", 0);
		round.Run(1);
		// The second jump adds another 10 only after a contact from the ground; P2's collider does
		// not count.
		p1.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = (fromBelow ? level.ground : p2.gameObject).GetComponent<Collider>() });
		Input.Set("Jump1", 1);
		round.Run(1);
		Assert.Equal(speed, p1.rigidbody.velocity.y, 3);
	}

	[Fact]
	public void JumpTurnsToFallAfterItsLastFrameAndFacingLeftKeepsTheScale()
	{
		Input.Set("Horizontal1", -1);
		Input.Set("Jump1", 1);
		round.Run(1);
		Assert.Equal("jump1", Texture(p1));
		round.Run(4);
		Assert.Equal("jump2", Texture(p1));
		Assert.Equal(1, p1.body.renderer.material.mainTextureScale.x);
		round.Run(5);
		Assert.Equal("fall1", Texture(p1));
	}

	[Theory]
	[InlineData(30, 1, .5f, 0)]
	[InlineData(90, .5f, 1, 0)]
	[InlineData(150, 0, 1, .5f)]
	[InlineData(210, 0, .5f, 1)]
	[InlineData(270, .5f, 0, 1)]
	[InlineData(330, 1, 0, .5f)]
	public void ColorFromHSVTakesTheHuesSector(float hue, float r, float g, float b)
	{
		// Each 60° sector of hue sets its two channels; hue 30 gives red 1 and green 0.5.
		Assert.Equal(new Color(r, g, b, 1), player.ColorFromHSV(hue, 1, 1));
	}
}
