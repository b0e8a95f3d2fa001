/*
 * Holds the signed-in user's id and display name, copied from the uid and dname fields of a JSON
 * object.
 */
using UnityEngine;
using SimpleJSON;

namespace PRIVIVEX.Settings_Helper
{
	public class UserInfo
	{
		public string Id = string.Empty;
		public string DisplayName = string.Empty;

		public UserInfo()
		{

		}

		public void SetInfoFromJson(JSONClass data)
		{
			Id = data["uid"].Value;
			DisplayName = data["dname"].Value;
		}
	}
}
