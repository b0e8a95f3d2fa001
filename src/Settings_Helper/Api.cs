/*
 * Holds the session's login token: SetLoginJwt stores a token only when it is not empty, and
 * LogOut deletes the saved session and clears the token.
 */
using UnityEngine;

namespace PRIVIVEX.Settings_Helper
{
	public class Api
	{
		public string loginJwt = string.Empty;

		public Api()
		{

		}

		public void LogOut()
		{
			Settings.DeleteSession();
			Debug.LogFormat("Logging out");
			loginJwt = string.Empty;
		}

		public bool SetLoginJwt(string jwt)
		{
			if (!isValidJwt(jwt))
				return false;
			Debug.LogFormat("Logged in");
			loginJwt = jwt;
			return true;
		}

		private bool isValidJwt(string jwt)
		{
			return (jwt != string.Empty);
		}
	}
}
