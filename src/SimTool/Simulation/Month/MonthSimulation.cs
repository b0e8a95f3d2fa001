/*
 * ShowPhase runs the base first; on the first showing it shows the moon and markers, enables
 * dragging and reads today's Hebrew month length from the Zmanim JewishCalendar. It then places
 * the moon at today's angle before building the phase for the current index. For the quiz index it
 * rewrites one question's correct and wrong day ranges to match today's date. Update sends getDay
 * to the window every frame, and the phases read the same value to check gates and answers.
 * daysInMonth is set only during the first-time branch.
 */
using PRIVIVEX.SimTool.Simulation.Month;
using PRIVIVEX.SimTool.Simulation.Quiz;
using System;
using UnityEngine;
using Zmanim.JewishCalendar;

namespace PRIVIVEX.SimTool.Simulation.Month
{
    /// <summary>
    /// Month lesson: the day is the Moon's orbit angle scaled to the days of today's Hebrew month.
    /// </summary>
    public class MonthSimulation : BaseSimulation
    {
        [Serializable]
        public class InitSettings
        {
            public string windowCounterLabel;
            public string windowImageLabel;
        }
        public InitSettings initSettings;
        [Serializable]
        public class PhaseSettings
        {
            public MonthPhase0.PhaseSettings phase0;
            public MonthPhase1.PhaseSettings phase1;
            public MonthPhase2.PhaseSettings phase2;
            public MonthPhase3.PhaseSettings phase3;
            public MonthQuestionsPhase.PhaseSettings questionsPhase;
        }

        public PhaseSettings phaseSettings;
        /// <summary>
        /// Stays 0 until ShowPhase runs with asFirstTime, and getDay returns 1 while it is 0.
        /// </summary>
        private int daysInMonth;
        private int currentDay = 1;

        public override void ShowPhase(int _currentPhaseIndex, bool asFirstTime)
        {
            base.ShowPhase(_currentPhaseIndex, asFirstTime);
            if (asFirstTime)
            {
                simulationsController.MoonObject.SetActive(true);
                simulationsController.EarthAxisMarker.SetActive(true);
                simulationsController.MoonOrbitMarker.SetActive(true);

                simulationsController.monthOrbit.allowTouch = true;
                simulationsController.monthOrbit.enabled = true;

                simulationsController.window.counterLabel.text = initSettings.windowCounterLabel;
                simulationsController.window.imageLabel.sprite = null;

                JewishCalendar jCal = new JewishCalendar();
                // Each call reads DateTime.Now separately, in local time.
                JewishCalendar.JewishMonth currentMonth = jCal.GetJewishMonth(DateTime.Now);
                daysInMonth = jCal.GetJewishDaysInMonth(jCal.GetYear(DateTime.Now),currentMonth);

                int todayDayOfMonth = jCal.GetDayOfMonth(DateTime.Now);
                // Example: day 15 of a 30-day month gives 180 degrees, and day 30 gives 360, the
                // same point as 0.
                float startAngle = ((float)todayDayOfMonth/(float)daysInMonth)*360;

                simulationsController.monthOrbit.RotateToAngle(startAngle);
            }
            // The switch reads the inherited currentPhaseIndex rather than the argument; an index
            // outside 0 to 4 leaves currentPhase unchanged.
            switch (currentPhaseIndex)
            {
                case 0:
                    {
                        currentPhase = new MonthPhase0(phaseSettings.phase0, this);
                        break;
                    }
                case 1:
                    {
                        currentPhase = new MonthPhase1(phaseSettings.phase1, this);
                        break;
                    }
                case 2:
                    {
                        currentPhase = new MonthPhase2(phaseSettings.phase2, this);
                        break;
                    }
                case 3:
                    {
                        currentPhase = new MonthPhase3(phaseSettings.phase3, this);
                        break;
                    }
                case 4:
                    {
                        // Today's day is read again here, but daysInMonth still comes from the
                        // first showing.
                        JewishCalendar jCal = new JewishCalendar();
                        int todayDayOfMonth = jCal.GetDayOfMonth(DateTime.Now);

                        //generate questions
                        if ( todayDayOfMonth == 1 ) {
                            // On day 1 every other day is wrong. In a 29-day month, wrong[0]
                            // becomes 2 to 29 and wrong[1] is zeroed to 0 to 0.
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[0].min = 2;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[0].max = daysInMonth;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[1].min = 0;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[1].max = 0;
                        } else if ( todayDayOfMonth == daysInMonth ) {
                            // On the last day, wrong[0] covers 1 to daysInMonth-1 and wrong[1] is
                            // zeroed.
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[0].min = 1;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[0].max = daysInMonth-1;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[1].min = 0;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[1].max = 0;
                        } else {
                            // Example: day 15 of 30 gives wrong ranges 1 to 14 and 16 to 30. The
                            // question needs at least two wrong entries and one correct entry.
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[0].min = 1;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[0].max = todayDayOfMonth-1;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[1].min = todayDayOfMonth+1;
                            phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].wrong[1].max = daysInMonth;
                        }

                        // The correct range is exactly today. These writes change the shared
                        // settings object in place, so they persist until the next rewrite.
                        phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].correct[0].min = todayDayOfMonth;
                        phaseSettings.questionsPhase.questions[phaseSettings.questionsPhase.questionTodayMonthIndex].correct[0].max = todayDayOfMonth;

                        currentPhase = new MonthQuestionsPhase(phaseSettings.questionsPhase, this);
                        // Puts the quiz UI into its INIT state whenever the question phase is
                        // built.
                        simulationsController.quizUI.state = QuizUI.STATE.INIT;
                        break;
                    }
            }
        }

        public override int GetQuestionsPhase()
        {
            // Must match the quiz case in ShowPhase, which is index 4.
            return 4;
        }

        protected override void Update()
        {
            base.Update();
            // Runs every frame, so the counter follows drags and the MonthPhase1 orbit tween
            // alike.
            simulationsController.window.Show(getDay(), true);
        }

        public float getDay()
        {
            // Example: 180 degrees in a 30-day month gives 15.0. Results under 1, including all of
            // them while daysInMonth is 0, become 1.
            float result = getPerc() * daysInMonth;
            if (result < 1)
                result = 1;
            return result;
        }

        float getPerc()
        {
            // GetCurrentAngle returns 0 to under 360, so this gives 0 to under 1.
            float result = simulationsController.monthOrbit.GetCurrentAngle() / 360f;
            if (result < 0)
                result = 0;
            if (result > 1)
                result = 1;
            return result;
        }
    }
}
