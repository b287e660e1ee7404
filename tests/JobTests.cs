/*
 * Drives Scene through its own command strings and checks what it prints. run swaps Console.Out
 * for a StringWriter, so lines the scripts write, such as "sound:" and "particles:", land in one
 * string among the returned status lines. values and last read a named value from each status line
 * in order, so an array holds one entry per frames command. count tallies regex matches in the
 * output. The assertions compare those sequences and final values with positions worked out from
 * the box layout in Scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

//the engine stand-in and the scripts keep static state: one scene at a time
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/**
 * One test for each thing the character does, through the start's own scene and frame loop,
 * then the rules and branches it rests on
 */

public class JobTests {
	/// <summary>
	/// The stick reads zero on the frame of the press, so a frame passes before the drag. The drag
	/// of 200 is far past the 50 clamping position, so the stick is held at full length straight
	/// up.
	/// </summary>
	private const string _holdStickUp = "touch; frames 1; drag 0 200; frames 1; ";

	/** runs the commands, split at ';', on a fresh scene and returns all that it printed */
	private static string run (string commands) {
		// Everything printed while the scene runs goes into output, interleaved in order with the
		// status lines that run appends.
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			Scene scene = new Scene ();
			// Commands must be separated by a semicolon and a space, exactly "; ".
			foreach (string command in commands.Split ("; ")) {
				string line = scene.run (command);
				if (line != null) {
					output.WriteLine (line);
				}
			}
		} finally {
			// The real console is restored in finally even if building the scene throws.
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	/** the value printed for that name on each status line */
	private static string[] values (string output, string name) {
		// The lookbehind requires the start of a line, or a digit, 'e' or ')' followed by a space:
		// the endings of a number, True/False or a vector. This keeps Climb from matching inside
		// "Ladder Climb". A value is either a parenthesised vector, such as "(0.00, -0.39, 0.00)",
		// or one run of non-spaces.
		return Regex.Matches (output, "(?<=^|[\\de)] )" + name + "=(\\([^)]*\\)|\\S+)", RegexOptions.Multiline)
			.Select (match => match.Groups [1].Value).ToArray ();
	}

	/// <summary>
	/// Only for scalar names: a vector value would fail float.Parse.
	/// </summary>
	private static float last (string output, string name) {
		return float.Parse (values (output, name).Last ());
	}

	/// <summary>
	/// The second argument is a regex pattern and not a literal line.
	/// </summary>
	private static int count (string output, string line) {
		return Regex.Matches (output, line).Count;
	}

	[Fact]
	public void stickSkipsThePressFrameThenFollowsTheFingerAndResetsOnRelease () {
		// The first frame prints zero even though a 30 drag came before it, the same drag prints
		// 0.42 on the next frame, and release prints zero again.
		string output = run ("touch; drag 30 0; frames 1; drag 30 0; frames 1; release; frames 1");
		Assert.Equal (new[] { "(0.00, 0.00)", "(0.42, 0.00)", "(0.00, 0.00)" }, values (output, "stick"));
	}

	[Fact]
	public void stickIsClampedAtTheRingKeepingItsDirection () {
		// A drag of 300 by 400 has length 500 and direction (0.6, 0.8), which is kept at length 1.
		Assert.Equal ("(0.60, 0.80)", values (run ("touch; frames 1; drag 300 400; frames 1"), "stick").Last ());
	}

	[Fact]
	public void everyParameterHasItsOwnHash () {
		// The scene is built first, so Start has reached AnimatorHashes before its fields are
		// read.
		new Scene ();
		// Every public static field must unbox as an int. Equal counts before and after Distinct
		// mean no two hashes are alike.
		int[] hashes = typeof (AnimatorHashes).GetFields (BindingFlags.Public | BindingFlags.Static).Select (field => (int)field.GetValue (null)).ToArray ();
		Assert.Equal (hashes.Length, hashes.Distinct ().Count ());
		Assert.All (Scene._floatParameters.Concat (Scene._boolParameters), name => Assert.Contains (Animator.StringToHash (name), hashes));
	}

	[Fact]
	public void locomotionSetsSpeedAndDirectionAndTurnsTowardTheStick () {
		string output = run ("touch; frames 1; drag 30 0; frames 5");
		// The precision argument rounds both values to two decimals before comparing.
		Assert.Equal (0.18f, last (output, "Speed"), 2);
		Assert.True (last (output, "Direction") > 0);
		// Between 1 and 89 degrees means the player has turned right but not all the way to the
		// side.
		Assert.InRange (last (output, "yaw"), 1, 89);
	}

	[Fact]
	public void directionIsNegativeToTheLeftAndNoneStraightAhead () {
		Assert.True (last (run ("touch; frames 1; drag -30 0; frames 5"), "Direction") < 0);
		Assert.Equal (0, last (run ("touch; frames 1; drag 0 30; frames 5"), "Direction"), 2);
	}

	[Fact]
	public void groundCheckAndExtraGravityOnlyInTheAir () {
		// At y 3 the ground distance is 3.50, and at y 0 it is 0.50. The velocity stays at -0.39
		// on the grounded frame, so that frame gains no speed.
		string output = run ("goto 0 3 0; frames 2; goto 0 0 0; frames 1");
		Assert.Equal (new[] { "False", "True" }, values (output, "Grounded"));
		Assert.Equal (new[] { "3.50", "0.50" }, values (output, "Ground Distance"));
		Assert.Equal (new[] { "(0.00, -0.39, 0.00)", "(0.00, -0.39, 0.00)" }, values (output, "velocity"));
		//the same time at twice the frame rate gains the same speed
		Assert.Equal ("(0.00, -0.39, 0.00)", values (run ("rate 100; goto 0 3 0; frames 4"), "velocity").Last ());
	}

	[Fact]
	public void crouchTogglesTheColliders () {
		// Each single-frame C press flips crouching, and the two colliders swap with it.
		string output = run ("key C; frames 1; key C; frames 1");
		Assert.Equal (new[] { "True", "False" }, values (output, "Crouch"));
		Assert.Equal (new[] { "True", "False" }, values (output, "crouching"));
		Assert.Equal (new[] { "False", "True" }, values (output, "standing"));
	}

	[Fact]
	public void crouchCannotStandUpInsideThePipeDomain () {
		// The Pipe Domain spans x 38 to 42, y -0.5 to 7.5 and z -2 to 2, so (41.5, 0, 1.5) is
		// inside and the second C keeps Crouch. After the move to the origin, a frame sends the
		// exit, and only then does C stand.
		string output = run ("goto 41.5 0 1.5; key C; frames 1; key C; frames 1; goto 0 0 0; frames 1; key C; frames 1");
		Assert.Equal (new[] { "True", "True", "True", "False" }, values (output, "Crouch"));
	}

	[Fact]
	public void jumpRisesThenMovesForward () {
		// Jump is False for the two frames of the stick hold. The player rises 0.06 in Jump and
		// then moves 0.16 along z in Jump Move.
		string output = run (_holdStickUp + "key Space; play Jump 0.5; frames 1; play \"Jump Move\" 0.9; frames 1");
		Assert.Equal (new[] { "False", "False", "True", "True" }, values (output, "Jump"));
		Assert.Equal (new[] { "(0.00, 0.00, 0.00)", "(0.00, 0.00, 0.00)", "(0.00, 0.06, 0.00)", "(0.00, 0.06, 0.16)" }, values (output, "position"));
		// The printed velocity equals the _jumpForce of 3 that Scene sets.
		Assert.Equal ("(0.00, 3.00, 0.00)", values (output, "velocity").Last ());
		//the same time at twice the frame rate rises and travels as far
		string doubled = run ("rate 100; " + _holdStickUp + "key Space; play Jump 0.5; frames 2; play \"Jump Move\" 0.9; frames 2");
		Assert.Equal ("(0.00, 0.06, 0.16)", values (doubled, "position").Last ());
	}

	[Fact]
	public void vaultPlaysItsSoundAndMatchesTheBoxTop () {
		// Two frames let the player register inside the Vault Border trigger before F. The box top
		// is at y 1 and its near face at z 1, which gives the final (10, 1, 1).
		string output = run ("goto 10 0 0; frames 2; key F; frames 1; play Vaulting.Vault 0.2; frames 1; play Vaulting.Vault 0.95; frames 1; event vaultDone; frames 1");
		Assert.Equal (1, count (output, "sound: vault"));
		Assert.Equal (new[] { "False", "True", "True", "True", "False" }, values (output, "Vault"));
		Assert.Equal (new[] { "False", "False", "True", "False", "False" }, values (output, "kinematic"));
		Assert.Equal ("(10.00, 1.00, 1.00)", values (output, "position").Last ());
	}

	[Fact]
	public void vaultOutOfRangeDoesNothing () {
		// From z -0.8 the box face at z 1 is 1.8 away, against 1.0 from z 0, which does vault.
		string output = run ("goto 10 0 -0.8; frames 2; key F; frames 1");
		Assert.Equal (0, count (output, "sound:"));
		Assert.Equal ("False", values (output, "Vault").Last ());
	}

	[Fact]
	public void climbPlaysItsSoundAndMatchesTheBoxTop () {
		// The Climb Box spans y 0 to 2 and z 1 to 3, so the match lands on (20, 2, 1).
		string output = run ("goto 20 0 0; frames 2; key F; frames 1; play \"Climbing.Climb Up\" 0.95; frames 1; event climbJumpDone; frames 1");
		Assert.Equal (1, count (output, "sound: vault"));
		Assert.Equal (new[] { "False", "True", "True", "False" }, values (output, "Climb"));
		Assert.Equal ("(20.00, 2.00, 1.00)", values (output, "position").Last ());
	}

	[Fact]
	public void ladderMountsClimbsAndDismountsAtTheTop () {
		string output = run ("goto 30 0 0; frames 1; key F; frames 1; play \"Ladder Climbing.Ladder Mount\" 0.9; frames 1; play \"Ladder Climbing.Climb\" 0; "
			+ _holdStickUp + "frames 1; goto 30 4.5 0; frames 1; play \"Ladder Climbing.Exit Ladder Top\" 0.95; frames 1; event exitLadder; frames 1");
		Assert.Equal (1, count (output, "sound: vault"));
		Assert.Equal (new[] { "False", "True", "True", "True", "True", "True", "False", "False", "False" }, values (output, "Mount Ladder"));
		// The bottom trigger's first point, at local (0, 0, 0.5) from (30, 0.5, 0), is at (30,
		// 0.5, 0.5).
		Assert.Equal ("(30.00, 0.50, 0.50)", values (output, "position") [2]);
		Assert.Equal ("1.00", values (output, "Ladder Climb") [5]);
		Assert.Equal (new[] { "True", "True", "False" }, values (output, "Dismount Ladder").Skip (6));
		// The top trigger's point, at local (0, 0.5, 1) from (30, 4.5, 0), is at (30, 5, 1).
		Assert.Equal ("(30.00, 5.00, 1.00)", values (output, "position").Last ());
		Assert.Equal ("0.00", values (output, "Ladder Climb").Last ());
	}

	[Fact]
	public void ladderClimbNeedsHalfTheStickAndAutoDismountsNearTheGround () {
		string output = run ("goto 30 0 0; frames 1; key F; frames 1; goto 30 0.5 0; touch; frames 1; drag 0 -30; frames 2; drag 0 -200; frames 2; "
			+ "goto 30 0.1 0; frames 1; play \"Ladder Climbing.Exit Ladder Bottom\" 0.95; release; frames 1; event mountStatus; frames 1");
		// A drag of -30 leaves Ladder Climb at 0, while -200 gives -1.
		Assert.Equal (new[] { "0.00", "0.00", "0.00", "0.00", "-1.00", "-1.00", "0.00", "0.00" }, values (output, "Ladder Climb"));
		Assert.Equal (new[] { "False", "False", "False", "False", "False", "True", "False", "False" }, values (output, "Auto Dismount"));
		// The bottom exit point is (30, 0.5, 0) plus (0, -0.5, -1).
		Assert.Equal (new[] { "(30.00, 0.00, -1.00)", "(30.00, 0.00, -1.00)" }, values (output, "position").Skip (6));
		Assert.Equal (new[] { "True", "False" }, values (output, "kinematic").Skip (6));
	}

	[Fact]
	public void pipeMountsSwitchesAndDismounts () {
		string output = run ("goto 40 0 0; frames 1; key F; frames 1; play \"Pipe Climbing.Pipe Mount\" 0.95; frames 1; event mountedOnPipe; "
			+ "play \"Pipe Climbing.Climb\" 0; goto 40 5 0; frames 1; play \"Switch Horizontal\" 0.9; event SwitchToHorizontal; frames 1; "
			+ "play \"Switch Vertical\" 0.9; frames 1; event SwitchToVertical; play \"Pipe Climbing.Climb\" 0; touch; frames 1; drag 0 -200; frames 1; "
			+ "goto 40 0.5 0; frames 1; play \"Pipe Bottom Dismount\" 0.95; frames 1; event PipeDismounted; frames 1");
		Assert.Equal (new[] { "False", "True", "True", "False" }, values (output, "Pipe Mount").Take (4));
		Assert.Equal (new[] { "False", "False", "False", "True" }, values (output, "SwitchHorizontal").Take (4));
		Assert.Equal (new[] { "False", "False", "False", "False", "True" }, values (output, "SwitchVertical").Take (5));
		Assert.Equal (new[] { "False", "True" }, values (output, "Pipe Dismount").Skip (7).Take (2));
		// The points come from the mount at (40, 0.5, 0) + (0, 0.5, 0.5) and the top at (40, 5, 0)
		// + (0, 0, 0.5) and + (0, 1.5, 0.5). The second entry is the goto.
		Assert.Equal (new[] { "(40.00, 1.00, 0.50)", "(40.00, 5.00, 0.00)", "(40.00, 5.00, 0.50)", "(40.00, 6.50, 0.50)" },
			values (output, "position").Skip (2).Take (4));
		// The mount's second point, at (40, 0.5, 0) + (0, -0.5, -1.5).
		Assert.Equal ("(40.00, 0.00, -1.50)", values (output, "position").Last ());
		Assert.Equal ("False", values (output, "kinematic").Last ());
	}

	[Fact]
	public void footstepsFollowTheStepRuleSlowerWhenCrouched () {
		// Thirty frames with the stick held give 9 steps at a step length of 0.05, and 6 when
		// crouched at 0.08.
		Assert.Equal (9, count (run (_holdStickUp + "frames 30"), "sound: footstep"));
		Assert.Equal (6, count (run ("key C; " + _holdStickUp + "frames 30"), "sound: footstep"));
	}

	[Fact]
	public void noFootstepsWhileStillActingSwimmingOrAirborne () {
		// One case each: no stick, a vault begun, the pool at x 50, and y 3 in the air.
		Assert.Equal (0, count (run ("frames 30"), "footstep"));
		Assert.Equal (0, count (run ("goto 10 0 0; frames 2; key F; " + _holdStickUp + "frames 30"), "footstep"));
		Assert.Equal (0, count (run ("goto 50 0 0; " + _holdStickUp + "frames 30"), "footstep"));
		Assert.Equal (0, count (run ("goto 0 3 0; " + _holdStickUp + "frames 30"), "footstep"));
	}

	[Fact]
	public void swimStrokesSplashAndClimbingOutEndsSwimming () {
		// (50, 0, 2.2) lies inside both the Pool, which spans z -3 to 3, and the Pool Border,
		// which spans z 2 to 3.
		string output = run ("goto 50 0 2.2; frames 2; event OnSwimLeft; event OnSwimRight; key F; frames 1; "
			+ "play \"Climbing.Climb Up\" 0.95; frames 1; event climbJumpDone; play Idle 0; frames 1");
		// Each swim event prints its splash and then the swim sound, left before right.
		Assert.Contains ("particles: Splash Left\nsound: swim\nparticles: Splash Right\nsound: swim\n", output);
		Assert.Equal (new[] { "True", "True", "True", "False" }, values (output, "Swim"));
		Assert.Equal (new[] { "True", "True", "True", "False" }, values (output, "swimming"));
		Assert.Equal ("True", values (output, "Climb") [1]);
	}

	[Fact]
	public void cameraEasesBehindAndAboveTheTarget () {
		// After one frame the camera has barely left (0, 5, -8). After 300 more it rests at the
		// follow point's y of 1.5 plus _distanceUp 2, which is 3.5, and _distanceAway 4 behind,
		// which is z -4.
		Assert.Equal (new[] { "(0.00, 4.99, -7.97)", "(0.00, 3.50, -4.00)" }, values (run ("frames 1; frames 300"), "camera"));
	}
}
