/*
 * Controls the help panel in the pause menu. The panel is hidden every time the pause object is
 * enabled. toggleHelp flips it, and when opening it shows only the page whose mission matches
 * Globals.currentMission.
 */
using UnityEngine;

namespace PRIVIVEX.Runner
{
	public class PauseController : MonoBehaviour
	{
		public GameObject helpWindows;

		public GameObject helpDay;
		public GameObject helpWeek;
		public GameObject helpMonth;
		public GameObject helpYear;

		private void OnEnable()
		{
			helpWindows.SetActive(false);

		}

		public void toggleHelp()
		{
			if(helpWindows.activeSelf)
			{
				helpWindows.SetActive(false);
			}
			else
			{
				helpWindows.SetActive(true);

				// Each page is shown only when its mission matches, so switching missions between
				// openings swaps the visible page.
				helpDay.SetActive(Globals.currentMission == MISSION.DAY);
				helpWeek.SetActive(Globals.currentMission == MISSION.WEEK);
				helpMonth.SetActive(Globals.currentMission == MISSION.MONTH);
				helpYear.SetActive(Globals.currentMission == MISSION.YEAR);

			}
		}

		private void Start()
		{

		}

		private void Update()
		{
		
		}
	}
}
