/*
 * Captures one HTTP request on a loopback port. WebServer creates a WebServerThread, whose
 * background thread accepts a connection and extracts the GET request target or the POST body. A
 * coroutine polls the thread's volatile state every frame. It fires onReady once the port is
 * known, then onResponse with the captured content, or onError. Each request is answered with the
 * fixed response text given at start. Stopping sets the state to NONE so the background loop exits
 * and releases the port.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PRIVIVEX.Events;

namespace PRIVIVEX.Api
{
	public class WebServer : MonoBehaviour
	{
		public UnityEventString onResponse;
		public UnityEvent onReady;
		public UnityEvent onError;
		/// <summary>
		/// The coroutine assigns this after startup, and it holds -1 when no listener exists.
		/// </summary>
		[HideInInspector]
		public int port;

		private WebServerThread serverThread;
		private Coroutine coroutine;

		/// <summary>
		/// Stops any earlier listener first, so each component runs only one at a time.
		/// </summary>
		public void StartListener(string responseToSend)
		{
			StopListener();
			coroutine = StartCoroutine(startListenerCoroutine(responseToSend));
		}

		/// <summary>
		/// Setting NONE is what ends the background loop, which runs only while LISTENING or
		/// COLLECTING. Dropping the reference alone would leave that thread running.
		/// </summary>
		public void StopListener()
		{
			if (serverThread != null)
			{
				serverThread.state = WebServerThread.STATE.NONE;
				serverThread = null;
			}
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}

		/// <summary>
		/// INIT lasts until listen has opened the listener, so the port is read only after that.
		/// </summary>
		IEnumerator startListenerCoroutine(string responseToSend)
		{
			serverThread = new WebServerThread(responseToSend);
			while (serverThread.state == WebServerThread.STATE.INIT)
				yield return null;
			port = serverThread.port;
			if (port == -1 || serverThread.state == WebServerThread.STATE.ERROR)
			{
				if (onError != null)
					onError.Invoke();
				yield break;
			}
			if (onReady != null)
				onReady.Invoke();
			while (serverThread.state != WebServerThread.STATE.ERROR &&
				serverThread.state != WebServerThread.STATE.FINISHED)
				yield return null;
			if (serverThread.state == WebServerThread.STATE.ERROR && onError != null)
				onError.Invoke();
			else if (serverThread.state == WebServerThread.STATE.FINISHED && onResponse != null)
				onResponse.Invoke(serverThread.content);
			// Also clears the coroutine handle, so a later StartListener begins fresh.
			StopListener();
		}
	}

	/// <summary>
	/// The constructor starts the background thread at once, and callers follow its progress only
	/// through state.
	/// </summary>
	public class WebServerThread
	{
		public enum STATE { NONE, INIT, LISTENING, COLLECTING, FINISHED, ERROR }

		/// <summary>
		/// The listener thread moves this from INIT to LISTENING, COLLECTING and then FINISHED or
		/// ERROR. The main thread writes NONE to stop it.
		/// </summary>
		public volatile STATE state = STATE.NONE;
		public volatile string content = string.Empty;

		private volatile TcpListener tcpListener;
		private volatile int bytesRec = 0;
		private volatile int contentLength = 0;
		private volatile string allRequestData = string.Empty;
		private string _responseToSend = string.Empty;
		/// <summary>
		/// listen binds port 0, so this reads the port the operating system picked. It is -1 before
		/// the listener opens and after it stops.
		/// </summary>
		public int port
		{
			get
			{
				if (tcpListener == null)
					return -1;
				return ((IPEndPoint)tcpListener.LocalEndpoint).Port;
			}
		}

		public WebServerThread(string responseToSend)
		{
			_responseToSend = responseToSend;
			state = STATE.INIT;
			ThreadStart ts = new ThreadStart(listen);
			Thread serverThread = new Thread(ts);
			serverThread.Start();
		}

		/// <summary>
		/// Treats the text after the first "\n\r\n" as the body. Content-Length is read once:
		/// spaces before the digits are skipped, and any later non-digit ends the number. The body
		/// is stored only when at least that many characters have arrived, so Content-Length: 11
		/// with 15 body characters keeps the first 11. A header with no digits makes int.Parse
		/// throw, which listen turns into ERROR.
		/// </summary>
		private void ParseContentFromForm()
		{
			int indexOfHeaderEnd = allRequestData.IndexOf("\n\r\n");
			if (indexOfHeaderEnd != -1)
			{
				string headers = allRequestData.Substring(0, indexOfHeaderEnd);
				string postData = allRequestData.Substring(indexOfHeaderEnd+3);

				if (postData.Length > 0 && contentLength == 0)
				{
					int iCL = headers.ToLower().IndexOf("content-length:");
					if (iCL != -1)
					{
						string iClStr = string.Empty;
						bool charParsingStillValid = true;
						for (int i=(iCL+"content-length:".Length); (i<headers.Length && charParsingStillValid == true); i++)
						{
							char c = headers[i];
							switch(c)
							{
							case '0':
							case '1':
							case '2':
							case '3':
							case '4':
							case '5':
							case '6':
							case '7':
							case '8':
							case '9':
								iClStr += c;
							break;
							case ' ':
							if (iClStr.Length > 0)
									charParsingStillValid = false;
							break;
							default:
							charParsingStillValid = false;
							break;
							}
						}
						contentLength = int.Parse(iClStr);
					}
					else
					{
						Debug.Log("no content length header o_O");
					}
				}
				if (contentLength != 0 && postData.Length >= contentLength)
				{
					content = postData.Substring(0, contentLength);
				}
			}
		}

		/// <summary>
		/// Once a line end has arrived, takes the second space-separated token. For "GET /cb?x=1
		/// HTTP/1.1" that token is "/cb?x=1".
		/// </summary>
		private void ParseContentFromGet()
		{
			int indexOfHeaderEnd = allRequestData.IndexOf("\r\n");
			if (indexOfHeaderEnd != -1)
			{
				string[] parts = allRequestData.Split(' ');
				content = parts[1];
			}
		}

		/// <summary>
		/// Polls Pending every 100 ms instead of blocking in AcceptSocket, so a NONE set from the
		/// main thread is noticed. After one request reaches FINISHED or ERROR the outer loop ends,
		/// so each instance serves a single request.
		/// </summary>
		private void listen()
		{
			tcpListener = new TcpListener(IPAddress.Parse("127.0.0.1"), 0);
			tcpListener.Start();
			state = STATE.LISTENING;
			while(state == STATE.LISTENING || state == STATE.COLLECTING)
			{
				if (!tcpListener.Pending())
				{
					Thread.Sleep(100);
				}
				else
				{
					byte[] bytes = new byte[4092];
					Socket socket = tcpListener.AcceptSocket();
					state = STATE.COLLECTING;
					// A failed receive or an unreadable request ends in ERROR, and the socket is
					// closed however the request ends.
					try
					{
						// Each pass reads whatever is available and reparses all data received so
						// far. Once content is found, the reply is sent and the socket closed, and
						// the loop ends with FINISHED when Connected reads false.
						do {
							if (socket.Connected && socket.Available > 0)
							{
								bytesRec = socket.Receive(bytes);
								if(bytesRec > 0)
								{
									string data = Encoding.ASCII.GetString(bytes, 0, bytesRec);
									allRequestData += data;
								}
							}
							else
							{
								bytesRec = 0;
							}
							if(!socket.Connected)
								state = STATE.FINISHED;
							else if (bytesRec > 0 && allRequestData.Length > 3)
							{
								if (allRequestData.IndexOf("GET") == 0)
								{
									ParseContentFromGet();
								}
								else
								{
									ParseContentFromForm();
								}
								// content stays empty until a parser fills it, so a partial
								// request keeps the loop reading.
								if (content != string.Empty)
								{
									socket.Send(Encoding.ASCII.GetBytes(_responseToSend));
									socket.Close();
								}
							}
						} while (state == STATE.COLLECTING);
					}
					catch (System.Exception)
					{
						state = STATE.ERROR;
					}
					finally
					{
						socket.Close();
					}
				}
			}
			// Nulling the listener makes port read -1 again.
			tcpListener.Stop();
			tcpListener = null;
		}
	}
}
