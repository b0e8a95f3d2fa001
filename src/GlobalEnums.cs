/*
 * Turns game names into enum values: five enums cover scenes, missions, powerups and the two
 * sim-tool modes, and each has a static helper that lower-cases its input and switches on it. Text
 * that matches no case gives the enum's NONE member. Mission also maps each mission to the powerup
 * that goes with it.
 */
using System;

namespace PRIVIVEX
{
    /// <summary>
    /// In each enum NONE is listed first, so it is the default value (0) and the result every
    /// parser below returns for unmatched text.
    /// </summary>
    public enum CALENDARSCENE { NONE, SELF, INTRO, HOME, RUNNER, SIMTOOL, AVATAR, EARNED_POWERUP, INTERNAL_TESTING_ONLY }

    public enum MISSION { NONE, DAY, WEEK, MONTH, YEAR }

    public enum POWERUP { NONE, FLASHLIGHT, JETPACK, SHOES, SHIELD, GOPRO }

    public enum SIMTOOLMODE { NONE, SIMULATIONS, CALENDARTOOL }

    public enum SIMULATIONMODE { NONE, PLAY, LEARN, QUIZ, QUIZ_RUNNER }

    public static class CalendarScene
    {
        public static CALENDARSCENE fromString(string sceneName)
        {
            // ToLower runs first, so "Home" and "HOME" both give HOME, and a null sceneName throws
            // NullReferenceException here. "self" and "none" have no case, so they fall to NONE
            // like any unknown name.
            switch (sceneName.ToLower())
            {
                case "simtool":
                    return CALENDARSCENE.SIMTOOL;
                case "runner":
                    return CALENDARSCENE.RUNNER;
                case "home":
                    return CALENDARSCENE.HOME;
                case "avatar":
                    return CALENDARSCENE.AVATAR;
                case "intro":
                    return CALENDARSCENE.INTRO;
                case "earned_powerup":
                    return CALENDARSCENE.EARNED_POWERUP;
                case "internal_testing_only":
                    return CALENDARSCENE.INTERNAL_TESTING_ONLY;
                default:
                    return CALENDARSCENE.NONE;
            }
        }
    }

    public static class Mission
    {
        public static MISSION fromString(string missionName)
        {
            // The whole name must match, so "Week" gives WEEK but "weekly" gives NONE.
            switch (missionName.ToLower())
            {
                case "day":
                    return MISSION.DAY;
                case "week":
                    return MISSION.WEEK;
                case "month":
                    return MISSION.MONTH;
                case "year":
                    return MISSION.YEAR;
                default:
                    return MISSION.NONE;
            }
        }

        /// <summary>
        /// Each mission gives one powerup: DAY gives FLASHLIGHT, WEEK gives SHOES, MONTH gives
        /// JETPACK and YEAR gives SHIELD. GOPRO is never returned, and MISSION.NONE gives
        /// POWERUP.NONE.
        /// </summary>
        public static POWERUP getAssociatedPowerup(MISSION mission)
        {
            switch (mission)
            {
                case MISSION.DAY:
                    return POWERUP.FLASHLIGHT;
                case MISSION.WEEK:
                    return POWERUP.SHOES;
                case MISSION.MONTH:
                    return POWERUP.JETPACK;
                case MISSION.YEAR:
                    return POWERUP.SHIELD;
                default:
                    return POWERUP.NONE;
            }
        }
    }

    public static class Powerup
    {
        public static POWERUP fromString(string powerupName)
        {
            // The variable starts at NONE and only a matching case overwrites it, so the switch
            // needs no default; "none" or unknown text returns NONE.
            var powerup = POWERUP.NONE;
            switch (powerupName.ToLower())
            {
                case "flashlight":
                    powerup = POWERUP.FLASHLIGHT;
                    break;
                case "jetpack":
                    powerup = POWERUP.JETPACK;
                    break;
                case "shoes":
                    powerup = POWERUP.SHOES;
                    break;
                case "shield":
                    powerup = POWERUP.SHIELD;
                    break;
                case "gopro":
                    powerup = POWERUP.GOPRO;
                    break;
            }
            return powerup;
        }
    }

    public static class SimToolMode
    {
        public static SIMTOOLMODE fromString(string missionName)
        {
            switch (missionName.ToLower())
            {
                case "simulations":
                    return SIMTOOLMODE.SIMULATIONS;
                case "calendartool":
                    return SIMTOOLMODE.CALENDARTOOL;
                default:
                    return SIMTOOLMODE.NONE;
            }
        }
    }

    public static class SimulationMode
    {
        public static SIMULATIONMODE fromString(string modeName)
        {
            // Names match exactly after lower-casing, so "Quiz_Runner" gives QUIZ_RUNNER but "quiz
            // runner" gives NONE.
            switch (modeName.ToLower())
            {
                case "play":
                    return SIMULATIONMODE.PLAY;
                case "learn":
                    return SIMULATIONMODE.LEARN;
                case "quiz":
                    return SIMULATIONMODE.QUIZ;
                case "quiz_runner":
                    return SIMULATIONMODE.QUIZ_RUNNER;
                default:
                    return SIMULATIONMODE.NONE;
            }
        }
    }
}
