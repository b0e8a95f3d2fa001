/*
 * Carries one request's options for JiApiController; data starts as an empty form and must be set
 * to null to send a plain GET.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.Events;

namespace PRIVIVEX
{
	namespace Api
	{
		public class RequestConfig : MonoBehaviour {
			public delegate void SuccessAction(JSONNode data);

			public SuccessAction callbackOnSuccess;

			public bool suppressJwt;
			public bool isExternal;
			public string url = string.Empty;
			public WWWForm data = new WWWForm();
		}
	}
}
