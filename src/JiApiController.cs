/*
 * Runs web requests as coroutines and reports results through OnApiSuccess, OnApiFail and
 * OnApiFinished. CallService wraps a RequestConfig in a Context, stores it in contexts and starts
 * the request, stopping every running call first by default. A request that completes parses its
 * body as JSON, may refresh the login jwt, raises the events and removes itself through StopCall.
 * Disabling the component stops and drops all calls.
 */
using UnityEngine;
using System.Collections;
using System;
using SimpleJSON;
using UnityEngine.Events;
using System.Collections.Generic;

namespace PRIVIVEX
{
	namespace Api
	{
		public class JiApiController : MonoBehaviour {

			private List<Context> contexts = new List<Context>();
				
			void OnDisable(){
				StopAll();
			}

			public void StopAll(){
				for(int i = 0; i < contexts.Count; i++){
					contexts[i].dispose();
				}
				// Cleared after disposal so stopped calls do not linger in the list.
				contexts.Clear();
			}
			public Context CallService(RequestConfig config){
				return CallService(config, true);
			}
			public Context CallService(RequestConfig config, bool stopAllFirst){
				if(stopAllFirst){
					StopAll();
				}

				Context context = new Context(this, config);

				context.coroutine = callService_Internal(context);
				contexts.Add(context);
				// StartCoroutine runs the body up to its first yield at once, so the WWW exists
				// and isDisposed is false by the time the context is returned.
				StartCoroutine(context.coroutine);

				return context;
			}
			public void StopCall(Context context){
				context.dispose();
				contexts.Remove(context);
			}
			IEnumerator callService_Internal(Context context) {
				if(context.config.isExternal){
					// External calls never carry a jwt: the flag is forced on here, and it also
					// blocks the jwt refresh after the response.
					context.config.suppressJwt = true;
				}
				
				// A non-external url is treated as a path under the fixed service base address.
				string url = (context.config.isExternal) ? context.config.url : "https://game-service.example/" + context.config.url;
				string jwt = Settings.Api.loginJwt;
				
				// A request without form data is sent as a plain GET, with no jwt.
				if(!context.config.suppressJwt && jwt != string.Empty && context.config.data != null){
					context.config.data.AddField("jwt", jwt);
				}
				
				
				if(context.config.data == null){
					context.www = new WWW(url);
				}else{
					context.www = new WWW(url, context.config.data);
				}
				
				
				
				Debug.LogFormat("Requesting from: {0}", context.www.url);

				context.isDisposed = false;


				yield return context.www;
				
				// A context disposed while waiting skips all handling and raises no event.
				if(!context.isDisposed){
					// An empty body counts as a technical failure, whatever the HTTP outcome.
					if(context.www.text != string.Empty){
						JSONNode N;
					
						try{
							N = JSON.Parse(context.www.text); 
						}catch(Exception e){
							N = null;
							Debug.Log(e);
						}
					
						if(N != null){		
							if(!context.config.suppressJwt && jwt != string.Empty && jwt == Settings.Api.loginJwt){//Updates the user jwt if there is one and the login user hasn't changed yet
								string newJwt = (string)N["jwt"];
								if(newJwt != null && newJwt != string.Empty){
									if(Settings.Api.SetLoginJwt(newJwt)){
										Debug.Log("Refreshed login jwt");
									}else{
										Debug.Log("Unable to refresh login jwt... not interrupting user experience for that though");
									}
								}
							}								
							
							// With a parsed body, a non-null error still gives a fail event whose
							// status is read from the body's JSON; only a null error counts as
							// success.
							if(context.www.error == null){//API Success
								if(OnApiSuccess != null){//API Success - And they listening to the success event
									OnApiSuccess.Invoke(context, N);
								}
							}else{
								if(OnApiFail != null){
									OnApiFail.Invoke(context, StatusCode.fromJsonNode(N));
								}
							}
						}else{//Didn't parse
							if(OnApiFail != null){
								OnApiFail.Invoke(context, new StatusCode("TECHNICAL"));
							}
						}
					}else{
						Debug.Log(context.www.error);
						if(OnApiFail != null){
							OnApiFail.Invoke(context, new StatusCode("TECHNICAL"));
						}
					}
					
					// Reached on every path that handled a response, after the success or fail
					// event.
					if(OnApiFinished != null){
						OnApiFinished.Invoke(context);
					}
					// A finished call releases its request and leaves the list.
					StopCall(context);
				}
				
				yield return null;
			}
			
			[System.Serializable]
			public class UnityEventContextStatusCode : UnityEvent<Context, StatusCode> {}
			
			[System.Serializable]
			public class UnityEventContextJson : UnityEvent<Context, SimpleJSON.JSONNode> {}
			[System.Serializable]
			public class UnityEventContext : UnityEvent<Context> {}
			
			
			
			
			public UnityEventContextJson OnApiSuccess;
			public UnityEventContextStatusCode OnApiFail;
			public UnityEventContext OnApiFinished;
		}
	}
}
