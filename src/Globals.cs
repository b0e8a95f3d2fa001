using System.Collections.Generic;

namespace PRIVIVEX
{
	public static class Globals
	{
		//global vars
		public static bool DEBUG_OFF = true;
		/// <summary>
		/// These statics persist across scene loads for the life of the process.
		/// </summary>
		public static MISSION currentMission = MISSION.DAY;
		public static CALENDARSCENE currentScene = CALENDARSCENE.INTRO;
		public static SIMTOOLMODE currentSimToolMode = SIMTOOLMODE.SIMULATIONS;
		public static SIMULATIONMODE currentSimulationMode = SIMULATIONMODE.PLAY;
		//JITAP
		public const string JITAP_LESSON = "https://goo.gl/ARP1KT";
		//global consts
		private const bool RELEASE = true;
		public const bool DEBUG_USER_LOGIN = false;
		public const bool DEBUG_INSTANT_PLAY = false;
		
		private const bool API_DEV  = false;
		public const string JI_API_HOSTNAME = "https://app-api.example/";//production mode
		public const string JI_PORTAL_HOSTNAME = "https://portal.example/";//production mode
		public const string DEFAULT_LOGIN_JWT = "";
		public const string DEFAULT_LOGIN_USERID = "";
		public const string DEFAULT_LOGIN_DISPLAYNAME = "";
		public const string INTERNAL_SCENE_LOADER ="INTERNAL_SCENE_LOADER";       
		public const string GOOGLE_CLOUD_API_KEY = "YOUR_GOOGLE_CLOUD_API_KEY";
		//the default/constant values for the runner game
		private const int RUNNER_SCORE_STARTING_AMOUNT = 0;
		public static int runnerScore;//the actual score
		private const int RUNNER_LIVES_STARTING_AMOUNT = 3;
		/// <summary>
		/// Starts at the same value as RUNNER_LIVES_STARTING_AMOUNT, so it is valid before
		/// SetRunnerDefaults is first called.
		/// </summary>
		public static int runnerLives = RUNNER_LIVES_STARTING_AMOUNT;//using an initialized int to get a little more control over management of this varriable, prefer asking unity to run init code for this.
		//slightly less solid than JWT, but we need to keep track of time for our runner game. Launch the scene that doesn't give it's data to the UI, so the end gameover scene can look at this value for the time.
		public static float runnerStartTime;
		private const float RUNNER_START_TIME = 0.0f;
		private const float RUNNER_OBSTACLE_STARTING_DISTANCE = -1;
		public static float runnerObstacleDistance = RUNNER_OBSTACLE_STARTING_DISTANCE;
		/// <summary>
		/// Powerups that are enabled through gameplay. This is a temporary collection that resets every game, not to be confused with the totalPowerups
		/// </summary>
		/// <value>The activated powerups.</value>
		public static Dictionary<POWERUP, bool> runnerActivatedPowerups {
			// Created on first access with only four keys. GOPRO and NONE are absent, so reading
			// them through the indexer throws KeyNotFoundException.
			get {
				//lazy singleton init
				if (_runnerActivatedPowerups == null) {
					_runnerActivatedPowerups = new Dictionary<POWERUP, bool> ();
					//setup the powerups that will be used throughout the game.
					_runnerActivatedPowerups [POWERUP.FLASHLIGHT] = false;
					_runnerActivatedPowerups [POWERUP.JETPACK] = false;
					_runnerActivatedPowerups [POWERUP.SHIELD] = false;
					_runnerActivatedPowerups [POWERUP.SHOES] = false;
				}
				return _runnerActivatedPowerups;
			}
		}

		private static Dictionary<POWERUP, bool> _runnerActivatedPowerups;
		/// <summary>
		/// renamed legacy method, this will reset all game relavent variables to their default state.
		/// </summary>
		public static void SetRunnerDefaults(){
			//reset vars from last game, usually because we're about to play a new game.
			runnerStartTime = RUNNER_START_TIME;
			// Time, lives, score and obstacle distance are reset here, but the activated powerups
			// dictionary is not.
			runnerLives = RUNNER_LIVES_STARTING_AMOUNT;
			runnerScore = RUNNER_SCORE_STARTING_AMOUNT;
			runnerObstacleDistance = RUNNER_OBSTACLE_STARTING_DISTANCE;
		}
	}
}
