/*
 * Holds app-wide state in static fields: the InstantPlay flag and five helper objects (powerups,
 * avatar, location, API, user info). Each helper is created on the first read of its property and
 * kept until one of the delete methods drops it. DeleteSession and DeleteLocation clear separate
 * sets, so location survives a session reset. The double helpers store values in PlayerPrefs as
 * round-trip strings, because PlayerPrefs has no double type.
 */
using UnityEngine;

namespace PRIVIVEX {
  public static class Settings {

      public static bool InstantPlay = false;

      static PRIVIVEX.Settings_Helper.Powerups _Powerups;
      static PRIVIVEX.Settings_Helper.Avatar _Avatar;
      static PRIVIVEX.Settings_Helper.Location _Location;
      static PRIVIVEX.Settings_Helper.Api _Api;
      static PRIVIVEX.Settings_Helper.UserInfo _UserInfo;

      public static void PrintSettings(){
      }

      /// <summary>
      /// Removes the session.
      /// </summary>
      public static void DeleteSession(){
        // Location is not cleared here, so it is kept across DeleteSession; only DeleteLocation
        // drops it.
        InstantPlay = false;
        _Powerups = null;
        _Avatar = null;
        _Api = null;
        _UserInfo = null;
      }

      public static void DeleteLocation(){
        _Location = null;
        // Wipes every PlayerPrefs key, not just location data, including values written by
        // SetDouble.
        PlayerPrefs.DeleteAll ();
      }



      /*****************
 	    * USER INFO 
 	    *****************
 	    */
      public static PRIVIVEX.Settings_Helper.UserInfo UserInfo{
        // Lazy getter: after a DeleteSession the next read builds a fresh UserInfo, and the other
        // helper properties below follow the same pattern.
        get{
          if (_UserInfo == null) {
              _UserInfo = new PRIVIVEX.Settings_Helper.UserInfo();
          }
          return _UserInfo;
        }
      }

      /*****************
 	    * API AND POWERUPS 
 	    *****************
 	    */
      public static PRIVIVEX.Settings_Helper.Api Api {
          get {
              if (_Api == null) {
                  _Api = new PRIVIVEX.Settings_Helper.Api();
              }
              return _Api;
          }
      }

      public static PRIVIVEX.Settings_Helper.Powerups Powerups{
        get{
          if (_Powerups == null) {
              _Powerups = new PRIVIVEX.Settings_Helper.Powerups();
          }
          return _Powerups;
        }
      }



      /*****************
 	    * AVATAR 
 	    *****************
 	    */
      public static PRIVIVEX.Settings_Helper.Avatar Avatar {
          get {
              if (_Avatar == null) {
                  _Avatar = new PRIVIVEX.Settings_Helper.Avatar();
              }
              return _Avatar;
          }
      }


      /*****************
 	    * LOCATION 
 	    *****************
 	    */
      public static PRIVIVEX.Settings_Helper.Location Location {
          get {
              if (_Location == null) {
                  _Location = new PRIVIVEX.Settings_Helper.Location();
              }
              return _Location;
          }
      }




      public static double GetDouble (string key){
          return GetDouble (key, 0);

      }
      public static void SetDouble (string key, double value){
          PlayerPrefs.SetString (key, DoubleToString (value));
      }

      /// <summary>
      /// The default goes through DoubleToString and back, so a missing key and a stored key both
      /// pass through the same parser; e.g. default 1.5 becomes "1.5" and parses back to 1.5.
      /// </summary>
      public static double GetDouble (string key, double defaultValue){
          string defValueString = DoubleToString (defaultValue);
          return StringToDouble (PlayerPrefs.GetString (key, defValueString));
      }

      /////////////////////////////////////////
      //////// STRING TO DOUBLE CONVERSION ////
      /////////////////////////////////////////
      public static string DoubleToString (double target){
          return target.ToString ("R");
      }

      public static double StringToDouble (string target){
          if (string.IsNullOrEmpty (target))
              return 0.0;

          return double.Parse (target);
      }
  }
}
