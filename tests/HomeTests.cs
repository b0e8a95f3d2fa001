/*
 * Runs the home scene against the services set up in the constructor and checks the side menu,
 * instant play, sign-in, reset and highscores. Tests act by clicking named objects and calling
 * controller methods, then read texts, globals and stored settings. Waits for service answers use
 * RunUntil, while animation waits use Run for a fixed time.
 */
using System.Linq;
using PRIVIVEX;
using PRIVIVEX.Api;
using PRIVIVEX.Highscores;
using PRIVIVEX.Home;
using PRIVIVEX.Home.Location;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using GeoSerialized = PRIVIVEX.Settings_Helper.Location.GeoSerialized;

namespace Tests
{
	public class HomeTests : GameTest
	{
		/// <summary>
		/// Every test here reaches the services, so the constructor points the game at them before
		/// each one.
		/// </summary>
		public HomeTests() { UseServices(); }

		static void StoreJerusalem()
		{
			// A stored location marked as in Israel, which several tests set before starting HOME.
			Settings.Location.SetGeo(new GeoSerialized { latitude = 31.78, longitude = 35.22, elevation = 754, tzId = "Asia/Jerusalem", inIsrael = true, countryCode = "IL", countryName = "Israel" });
		}

		static void SignIn()
		{
			Do("click LoginButton");
			// Waits until the service has answered the sign-in.
			RunUntil(() => Active("LoginFinished"));
		}

		[Fact]
		public void MenuShowsOneOverlayAtATimeAndStartsTheOtherScenes()
		{
			StoreJerusalem();
			StartHome();
			Assert.True(Active("LoginInitial"));
			Do("click MenuButton");
			var panel = (RectTransform)Find("SideMenuPanel").transform;
			// The side panel slides in from the left: its x is negative right after the click and
			// reaches 0 within 2.1 seconds.
			Assert.True(panel.anchoredPosition.x < 0);
			Run(2.1f);
			Assert.Equal(0f, panel.anchoredPosition.x, 1);
			Do("click CREDITS_Button");
			// Opening Credits closes Login and opening About closes Credits, so only one overlay
			// shows at a time; the credits text has scrolled upward after half a second.
			Assert.True(Active("CreditsOverlay"));
			Assert.False(Active("LoginOverlay"));
			Assert.StartsWith("Credits", TextOf("CreditsText"));
			Run(0.5f);
			Assert.True(((RectTransform)Find("CreditsText").transform).anchoredPosition.y > 0);
			Do("click ABOUT_JI_Button");
			Assert.True(Active("AboutJiOverlay"));
			Assert.False(Active("CreditsOverlay"));
			Do("click MenuButton");
			Run(2.1f);
			Assert.False(Active("SideMenuPanel"));
			// Starting a mission sets the mission and scene globals and hands over to the internal
			// loader scene.
			Do("click WeekButton");
			Assert.Equal(MISSION.WEEK, Globals.currentMission);
			Assert.Equal(CALENDARSCENE.RUNNER, Globals.currentScene);
			Assert.Equal(Globals.INTERNAL_SCENE_LOADER, EngineHost.SceneName);

			StartHome();
			Do("click MenuButton");
			// Quitting is only recorded on the host, so the test can read QuitRequested
			// afterwards.
			Do("click QuitButton");
			Assert.True(EngineHost.QuitRequested);
		}

		[Fact]
		public void InstantPlayUsesATemporaryAvatarAndAnswersApiCallsAtOnce()
		{
			StartHome();
			Do("click InstantPlayButton");
			// Instant play uses a temporary avatar name, and with no stored location the location
			// overlay opens.
			Assert.Equal("TEMPORARY AVATAR", TextOf("AvatarName"));
			Assert.True(Settings.InstantPlay);
			Assert.True(Active("LocationOverlay"));
			Settings.Avatar.SetStyle(PRIVIVEX.Settings_Helper.Avatar.STYLE.SUIT, 2);
			Find<HomeController>().showSettingsWindow("RESET_GAME");
			// Confirming a reset in instant play closes the overlay at once and sets the suit
			// style back to 0.
			Do("click ResetConfirm");
			Assert.False(Active("ResetOverlay"));
			Assert.Equal(0, Settings.Avatar.GetStyle(PRIVIVEX.Settings_Helper.Avatar.STYLE.SUIT));

			StoreJerusalem();
			int answered = 0;
			// In instant play both API calls invoke their callbacks synchronously, so the count is
			// 2 without running any frames.
			Find<SimpleApiWindow>().GetAllPreferences(_ => answered++);
			Find<SimpleApiWindow>().GetCountryCode(_ => answered++);
			Assert.Equal(2, answered);
		}

		[Fact]
		public void SignInFetchesThePreferencesGreetsThePlayerAndFliesToTheLocation()
		{
			StartHome();
			// Sign-in goes through a waiting state to a greeting with the player's name and id;
			// the rocket rises and the login overlay closes, leaving the location overlay.
			Do("click LoginButton");
			Assert.True(Active("LoginWaiting"));
			RunUntil(() => Active("LoginFinished"));
			Assert.Equal("Hi Player One,", TextOf("LoginFinishedText"));
			Assert.Equal("Player One", TextOf("AvatarName"));
			Assert.Equal("1", Settings.UserInfo.Id);
			Do("click StartRocket");
			Run(1f);
			Assert.True(((RectTransform)Find("Rocket").transform).anchoredPosition.y > -200);
			RunUntil(() => !Active("LoginOverlay"), 3f);
			Assert.True(Active("LocationOverlay"));

			// Opening the LOGIN window again signs out, clearing the user id and the stored token.
			Find<HomeController>().showSettingsWindow("LOGIN");
			Assert.Equal(string.Empty, Settings.UserInfo.Id);
			Assert.Equal(string.Empty, Settings.Api.loginJwt);
			Assert.True(Active("LoginInitial"));
		}

		[Fact]
		public void AJwtTheServiceDidNotIssueLogsOutAndClosingGoesHome()
		{
			StartHome();
			// Hands the login controller a callback path whose token the service does not accept;
			// the status then reports logged out and no token is kept.
			Find<LoginController>().OnWebServerResponse("/login/eyJhbGciOiJIUzI1NiJ9.eyJ1aWQiOiIxIn0.Zm9yZ2Vk");
			RunUntil(() => TextOf("ApiStatus") == "You are not logged in!");
			Assert.Equal(string.Empty, Settings.Api.loginJwt);
			// Closing the API window sends the game back to HOME through the loader scene.
			Do("click ApiCloseButton");
			Assert.Equal(CALENDARSCENE.HOME, Globals.currentScene);
			Assert.Equal(Globals.INTERNAL_SCENE_LOADER, EngineHost.SceneName);
		}

		[Fact]
		public void ResetClearsTheProgressAndClosesWhenTheServiceAnswers()
		{
			StoreJerusalem();
			StartHome();
			SignIn();
			Settings.Powerups.UnlockPowerup(POWERUP.SHOES);
			Globals.runnerLives = 1;
			var home = Find<HomeController>();
			home.showSettingsWindow("RESET_GAME");
			// Cancel keeps the unlocked power-up; confirm locks it again and sets runner lives
			// back to 3 at once, while the overlay only closes once the service answers.
			Do("click ResetCancel");
			Assert.False(Active("ResetOverlay"));
			Assert.False(Settings.Powerups.IsLocked(POWERUP.SHOES));
			home.showSettingsWindow("RESET_GAME");
			Do("click ResetConfirm");
			Assert.True(Settings.Powerups.IsLocked(POWERUP.SHOES));
			Assert.Equal(3, Globals.runnerLives);
			RunUntil(() => !Active("ResetOverlay"));
		}

		[Fact]
		public void HighscoresListPagesAndMarkThePlayersNewScore()
		{
			StoreJerusalem();
			StartHome();
			SignIn();
			var scores = Find<HomeController>().highscores;
			// Submits twelve scores, 1000 to 1011, and waits for each request's container to
			// disappear before sending the next.
			for (int i = 0; i < 12; i++)
			{
				Globals.runnerScore = 1000 + i;
				scores.gameObject.SetActive(true);
				scores.SendAndLoadSiblings();
				RunUntil(() => !Find("ApiContainer"));
			}
			// The newest score, 1011, is drawn in the highlight colour with the player's name and
			// country.
			var mine = scores.GetComponentsInChildren<ScoresLine>().First(l => l.score.text == "1011");
			Assert.Equal((Color)new Color32(255, 200, 0, 255), mine.displayName.color);
			Assert.EndsWith(". Player One", mine.displayName.text);
			Assert.Equal("Israel", mine.country.text);

			Find<HomeController>().showSettingsWindow("HIGHSCORES");
			RunUntil(() => scores.GetComponentsInChildren<ScoresLine>().Length > 0);
			var first = scores.GetComponentsInChildren<ScoresLine>().OrderByDescending(l => l.rectTransform.anchoredPosition.y).First();
			Assert.StartsWith("1. ", first.displayName.text);
			var content = (RectTransform)Find("ScoresContainer").transform;
			// Before the drag the content is exactly 11 line heights; dragging the list loads
			// more, so the content grows and a line ranked 11 appears.
			Assert.Equal(11 * Host.Scenes.Home.ScoreLineHeight, content.sizeDelta.y);
			Do("drag ScoresView 0 1000");
			RunUntil(() => content.sizeDelta.y > 11 * Host.Scenes.Home.ScoreLineHeight);
			Assert.Contains(scores.GetComponentsInChildren<ScoresLine>(), l => l.displayName.text.StartsWith("11. "));
		}
	}
}
