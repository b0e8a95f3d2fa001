/*
 * Runs the sign-in flow, showing one screen per LoginPhase while the player signs in through the
 * portal in a browser. On mobile the portal URL is opened directly. On other systems a local
 * WebServer is started first, and the browser is sent to a URL carrying its port once the server
 * reports ready. OnSchemaResponse and OnWebServerResponse both hand their text to
 * checkLoginJwtFromResponse, which passes the token after "login/" to settings. An accepted token
 * triggers a preferences load, and only that callback moves the phase to FINISHED.
 */
using UnityEngine;
using UnityEngine.Events;
using PRIVIVEX.Settings_Helper;
using PRIVIVEX.Utils;
using PRIVIVEX.Api;

using UnityEngine.UI;
using SimpleJSON;

namespace PRIVIVEX.Home
{
    public class LoginController : MonoBehaviour
    {
        public enum LoginPhase
        {
            INITIAL,
            WAITING,
            FINISHED,
            INSTANT,
            ERROR
        }
        public WebServer webServer;
        public HomeController homeController;

        public UnityEvent OnLoginComplete;

        public GameObject initialScreen;
        public GameObject waitingScreen;
        public GameObject finishedScreen;
        public GameObject errorScreen;
        public GameObject startRocket;
        public GameObject avatar3d;
        public RocketController rocket;

        public SimpleApiWindow JiApi;

        public Text finishedText, AvatarNameText;
        LoginPhase phase;

        const string LOGIN_URL = "account/login";

        void Start()
        {

        }

        void OnDisable()
        {
            CancelRequest();
        }

        /// <summary>
        /// Any phase except WAITING stops the listener and closes the API window, so a pending
        /// login survives only while waiting.
        /// </summary>
        public void SetPhase(LoginPhase _phase)
        {
            if(_phase != LoginPhase.WAITING)
            {
                CancelRequest();
                JiApi.Close();
            }

            phase = _phase;

            // All screens are hidden first, so the switch below decides alone which one is
            // visible.
            initialScreen.SetActive(false);
            waitingScreen.SetActive(false);
            finishedScreen.SetActive(false);
            errorScreen.SetActive(false);
            avatar3d.SetActive(false);

            switch(phase)
            {
                case LoginPhase.INITIAL:
                    avatar3d.SetActive(true);
                    initialScreen.SetActive(true);
                    break;
                case LoginPhase.WAITING:
                    waitingScreen.SetActive(true);
                    break;
                case LoginPhase.FINISHED:
                    finishedText.text = "Hi "+Settings.UserInfo.DisplayName+",";
                    AvatarNameText.text = Settings.UserInfo.DisplayName;
                    startRocket.SetActive(true);
                    finishedScreen.SetActive(true);
                    break;
                case LoginPhase.ERROR:
                    errorScreen.SetActive(true);
                    break;
                case LoginPhase.INSTANT:
                    // INSTANT shows no screen: it marks instant play in settings and hands control
                    // straight to the home controller.
                    AvatarNameText.text = "TEMPORARY AVATAR";
                    Settings.InstantPlay = true;
                    homeController.LoginComplete();
                    break;
                default:
                    break;
            }

        }

        public void CancelRequest()
        {
            if(webServer != null)
            {
                webServer.onReady.RemoveAllListeners();
                webServer.StopListener();
            }

            // Background running is switched on only by launchBrowser, so the app can keep
            // listening while the browser has focus; every cancel switches it back off.
            Application.runInBackground = false;
        }

        public void DoRegister()
        {
            launchBrowser("register");
        }

        public void DoLogin()
        {
            launchBrowser("login");
        }

        public void DoInstantPlay()
        {
            SetPhase(LoginPhase.INSTANT);
        }

        public void RocketFlyOut()
        {
            startRocket.SetActive(false);
            rocket.DoFlyOut();
        }

        void launchBrowser(string prefix)
        {
            SetPhase(LoginPhase.WAITING);
            Application.runInBackground = true;
            // On desktop the URL needs the listener's port, so opening it is deferred to onReady
            // rather than done before the server is up.
            if(homeController.systemMode == HomeController.SYSTEM_MODE.MOBILE)
            {
                Application.OpenURL("https://portal.example/" + prefix + "/app");
            } else {
                webServer.onReady.AddListener(() => {
                    Application.OpenURL(
                        "https://portal.example/" + prefix + "/app/" + webServer.port.ToString()
                    );
                });
                // The listener answers the browser with a 302 redirect that sends it on to the
                // portal's finished page.
                string headerData = string.Format(
                    "HTTP/1.1 302 Found\nLocation: {0}", 
                    "https://portal.example/oauth-action/finished/App"
                );
                webServer.StartListener(headerData);
            }
        }

        public void OnWebServerError()
        {
            SetPhase(LoginPhase.ERROR);
        }

        public void OnSchemaResponse(string fullUrl)
        {
            checkLoginJwtFromResponse(fullUrl);
        }

        public void OnWebServerResponse(string requestText)
        {
            checkLoginJwtFromResponse(requestText);
        }

        /// <summary>
        /// Everything after the first "login/" up to the end of the text is taken as the token, so
        /// "app/login/abc" yields "abc". Text without "login/" is ignored and leaves the phase
        /// unchanged.
        /// </summary>
        void checkLoginJwtFromResponse(string str)
        {
            string beforeString = "login/";
            var indexBegin = str.IndexOf(beforeString);
            if(indexBegin != -1) {
                var jwt = str.Substring(indexBegin+beforeString.Length);
                setLoginJwt(jwt);
            }
        }

        void setLoginJwt(string jwt)
        {
            Debug.Log("JWT received");
            // A rejected token goes straight to the error screen; an accepted one waits for
            // preferences before FINISHED is shown.
            if(!Settings.Api.SetLoginJwt(jwt))
            {
                SetPhase(LoginPhase.ERROR);
                return;
            }
            Debug.Log("JWT accepted");

            JiApi.GetAllPreferences(OnPreferencesLoaded);
        }

        void OnPreferencesLoaded(JSONNode data)
        {
            SetPhase(LoginPhase.FINISHED);
        }
            
    }
}
