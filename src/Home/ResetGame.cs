/*
 * Resets runner globals and deletes local avatar and powerup settings, then asks the API to reset
 * stored preferences and hides this window only when that call answers; closeWithoutReset just
 * hides it.
 */
using UnityEngine;

using PRIVIVEX.Settings_Helper;
using PRIVIVEX.Api;
using SimpleJSON;

namespace PRIVIVEX.Home {
    public class ResetGame : MonoBehaviour
    {
        public SimpleApiWindow JiApi;

        public void resetAndClose() {
            Globals.SetRunnerDefaults();
            Settings.Avatar.DeleteAll();
            
            //Powerups
            Settings.Powerups.DeleteAll();

            JiApi.ResetAllPreferences(OnPreferencesReset);
        }

        private void OnPreferencesReset(JSONNode data)
        {
            gameObject.SetActive(false);
        }

        public void closeWithoutReset() {
            gameObject.SetActive(false);
        }
    }
}
