/*
 * Checks small shared helpers outside the runner loop: enum name parsing, the multi-line text
 * reverser, double storage in settings, swipe detection from mouse input, and Catmull-Rom path
 * sampling. Tests that need live game objects first reset the engine host and load an empty
 * registered scene, so any created objects have a scene to live in.
 */
using System.Linq;
using FennoTor.SwipeController;
using PRIVIVEX;
using PRIVIVEX.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RulesTests : GameTest
	{
		[Fact]
		public void SceneAndModeNamesParseCaseInsensitivelyAndUnknownIsNone()
		{
			// Mixed-case "Home" still maps to HOME, while names the parsers do not know, such as
			// "self", "cape" and "quizrunner", all come back as NONE.
			Assert.Equal(CALENDARSCENE.HOME, CalendarScene.fromString("Home"));
			Assert.Equal(CALENDARSCENE.NONE, CalendarScene.fromString("self"));
			Assert.Equal(MISSION.YEAR, Mission.fromString("YEAR"));
			Assert.Equal(POWERUP.SHIELD, Mission.getAssociatedPowerup(MISSION.YEAR));
			Assert.Equal(POWERUP.NONE, Powerup.fromString("cape"));
			Assert.Equal(SIMULATIONMODE.NONE, SimulationMode.fromString("quizrunner"));
			// NONE must stay the enum's zero value, since an unset CALENDARSCENE field reads as
			// default.
			Assert.Equal(CALENDARSCENE.NONE, default(CALENDARSCENE));
		}

		[Fact]
		public void TextIsReplacedByItsLinesReversedTheLastOneToo()
		{
			EngineHost.Reset();
			EngineHost.RegisterScene("EMPTY", () => { });
			EngineHost.LoadNow("EMPTY");
			var text = new GameObject("Text").AddComponent<UnityEngine.UI.Text>();
			text.text = "abc defgh ij";
			var reverse = text.gameObject.AddComponent<MultilineTextReverse>();
			reverse.myText = text;
			reverse.numberOfAlphabetsInSingleLine = 5;
			EngineHost.Frame();
			// With five letters per line, "abc defgh ij" is split and each line is reversed, the
			// trailing space included. The short last line is reversed as well, giving " ji".
			Assert.Equal(" hgfed cba\n ji", text.text);
		}

		[Fact]
		public void DoublesRoundTripThroughPlayerPrefs()
		{
			Settings.SetDouble("d", 0.1);
			Assert.Equal(0.1, Settings.GetDouble("d"));
			// A key never written reads back as 0, and an empty string converts to 0.0 rather than
			// throwing.
			Assert.Equal(0, Settings.GetDouble("missing"));
			Assert.Equal(0.0, Settings.StringToDouble(""));
		}

		[Fact]
		public void SwipeIsRecognisedOnlyInTheFrameItEnds()
		{
			EngineHost.Reset();
			EngineHost.RegisterScene("EMPTY", () => { });
			EngineHost.LoadNow("EMPTY");
			var swipe = SwipeController.getInstance;
			EngineHost.FeedMouse(new Vector2(100, 100), true);
			EngineHost.Frame();
			Assert.False(swipe.isLeft());
			// The drag from (100,100) to (20,110) moves 80 left and 10 up, so it counts as left
			// and not up. It is reported only in the frame where the press ends.
			EngineHost.FeedMouse(new Vector2(20, 110), false);
			EngineHost.Frame();
			Assert.True(swipe.isLeft());
			Assert.False(swipe.isUp());
			EngineHost.Frame();
			Assert.False(swipe.isLeft());
			EngineHost.FeedMouse(new Vector2(100, 100), true);
			EngineHost.Frame();
			// A 5-by-2 move from the same start is expected to yield no direction at all.
			EngineHost.FeedMouse(new Vector2(105, 102), false);
			EngineHost.Frame();
			Assert.False(swipe.isLeft() || swipe.isRight() || swipe.isUp() || swipe.isDown());
		}

		[Fact]
		public void CatmullRomPassesThroughEveryControlPoint()
		{
			var points = new[] { Vector3.zero, new Vector3(1, 2, 0), new Vector3(3, 0, 1), new Vector3(4, 4, 4) };
			var path = Interpolate.NewCatmullRom(points, 10, false).ToList();
			// Four points and 10 steps per segment give 3 segments, so 3 × 10 + 1 = 31 samples,
			// with point i at index i × 10.
			Assert.Equal(31, path.Count);
			for (int i = 0; i < points.Length; i++) Assert.True((path[i * 10] - points[i]).magnitude < 1e-4f);
			var loop = Interpolate.NewCatmullRom(points, 10, true).ToList();
			// The closed loop adds a fourth segment back to the start: 4 × 10 + 1 = 41 samples,
			// and the last one lands on points[0].
			Assert.Equal(41, loop.Count);
			Assert.True((loop[40] - points[0]).magnitude < 1e-4f);
		}
	}
}
