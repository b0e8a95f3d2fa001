/*
 * Tracks one in-flight request (its config, its WWW and the coroutine running it) so the call can
 * be stopped through the MonoBehaviour that started it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

namespace PRIVIVEX
{
	namespace Api
	{
		public class Context {
			public RequestConfig config;
			public WWW www;
			public IEnumerator coroutine;
			private MonoBehaviour caller;
			/// <summary>
			/// Stays true until the request coroutine has created the WWW, so an early dispose does
			/// nothing and repeat calls are no-ops.
			/// </summary>
			public bool isDisposed = true;
			
			public Context(MonoBehaviour _caller, RequestConfig _config){
				caller = _caller;
				config = _config;
			}
			public void dispose(){
				if(isDisposed == false){
					isDisposed = true;
					
					if(coroutine != null){
						caller.StopCoroutine(coroutine);
					}
					
					www.Dispose();
				}
			}
		}
	}
}
