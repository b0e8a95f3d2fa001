/*
 * Runs an avatar customisation screen. The selected AvatarSectionButton picks a STYLE category,
 * and left or right input steps that category's index in Settings.Avatar. After each step the full
 * saved style is read back, saved and applied to spaceKid, and BottomDots is redrawn. Start
 * snapshots the styles and selects the first section; this must happen before any navigation
 * because updateStyle and updateBottomDots read currentButton. Leaving goes through the
 * quitOptions panel: saving waits for JiApi's success callback, restoring puts the snapshot back,
 * and both end in mainMenu, which logs out first when LogOut opened the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using PRIVIVEX.Api;
using PRIVIVEX.Character;
using PRIVIVEX.InputProcessor;
using PRIVIVEX.Utils;
using static PRIVIVEX.Settings_Helper.Avatar;
using PRIVIVEX.Interactions;
using UnityEngine.Analytics;
using PRIVIVEX.Settings_Helper;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PRIVIVEX.Avatar {
public class AvatarController : MonoBehaviour {
  [Serializable]
  public class SoundEffects {
    public AudioClip itemButton;
    public AudioClip randomButton;
    public AudioClip navigate;
  }

  public Camera AvatarCamera;
  public SpaceKid spaceKid;
  public AvatarSectionButton[] allButtons;
  public BottomDots bottomDots;
  public GameObject jetpackButtonUnlocked;
  public GameObject jetpackButtonLocked;
  public float transitionTime;
  public SoundEffects soundEffects;
  public GameObject arrowLeft;
  public GameObject arrowRight;
  public SimpleApiWindow JiApi;
  public GameObject quitOptions;
  public Text AvatarNameText;
  public Text QuitHeaderText;

  private AvatarSectionButton currentButton;
  private InputController inputController;
  private AudioSource _audioSource;
  /// <summary>
  /// Looks up the AudioSource on first use and caches it for later sounds.
  /// </summary>
  private AudioSource audioSource {
    get {
      if(_audioSource == null) {
        _audioSource = GetComponent<AudioSource>();
      }
      return _audioSource;
    }
  }
  /// <summary>
  /// Styles as they were when the screen opened; RestoreOriginalPreferencesThenQuit writes them
  /// back to discard edits.
  /// </summary>
  private Dictionary<STYLE, int> originalStyles;
  /// <summary>
  /// Set by LogOut and cleared by GoHome; mainMenu reads it to decide whether to log out before
  /// leaving.
  /// </summary>
  private bool willLogoutBeforeQuit;

  private void Awake() {
    // Created in Awake so it exists before the first Update polls it.
    inputController = new InputController();
  }

  private void Start() {
    willLogoutBeforeQuit = false;
    AvatarNameText.text = Settings.UserInfo.DisplayName;

    originalStyles = Settings.Avatar.GetCopyOfStyles();
    quitOptions.SetActive(false);
    JiApi.Close();

    // Shows exactly one of the two jetpack buttons, chosen by whether the jetpack powerup is
    // locked.
    if(Settings.Powerups.IsLocked(POWERUP.JETPACK)) {
      jetpackButtonUnlocked.SetActive(false);
      jetpackButtonLocked.SetActive(true);
    } else {
      jetpackButtonUnlocked.SetActive(true);
      jetpackButtonLocked.SetActive(false);
    }

    Analytics.CustomEvent("AVATAR_SCENE_START");
    // firstTime true selects the first section silently, without animator triggers or the click
    // sound.
    ToggleButton(allButtons[0], true);
  }

  /// <summary>
  /// Clears every saved style, then saves and applies one random set of indexes and refreshes the
  /// dots for the current section.
  /// </summary>
  public void SetRandomStyle() {
    Analytics.CustomEvent("AVATAR_RANDOM_STYLE");
    Settings.Avatar.DeleteAll();
    StyleIndexes randStl = spaceKid.styleController.GetRandomStyleIndexes();
    spaceKid.styleController.SaveStyle(randStl);
    spaceKid.styleController.ApplyStyle(randStl);
    this.audioSource.PlayOneShot(this.soundEffects.randomButton);
    updateBottomDots();
  }

  private void Update() {
    inputController.Update();
    // Navigation needs a selected section; LEFT is checked first, so it wins when both are pressed
    // in one frame.
    if(currentButton != null) {
      if(inputController.actions[InputType.LEFT]) {
        doNav(InputType.LEFT);
      } else if(inputController.actions[InputType.RIGHT]) {
        doNav(InputType.RIGHT);
      }
    }
  }

  /// <summary>
  /// String form for UI events: only "left" and "right" are acted on, and any other value is
  /// ignored.
  /// </summary>
  public void doNav(string inputType) {
    switch(inputType) {
      case "left" :
        doNav(InputType.LEFT);
      break;
      case "right" :
        doNav(InputType.RIGHT);
      break;
    }
  }

  /// <summary>
  /// Moves one step within 0 to max-1 of the dots. With 5 styles and current 4, RIGHT keeps 4 and
  /// only logs; LEFT gives 3 and calls updateStyle.
  /// </summary>
  public void doNav(InputType inputType) {
    int currentStyle = bottomDots.current;
    int maxStyle = bottomDots.max - 1;
    int newStyle = currentStyle;
    if(inputType == InputType.LEFT && currentStyle > 0) {
      newStyle--;
    } else if(inputType == InputType.RIGHT && currentStyle < maxStyle) {
      newStyle++;
    }

    if(newStyle != currentStyle) {
      updateStyle(newStyle);
    } else {
      Debug.LogFormat("AT MIN OR MAX {0} {1} {2}",newStyle,currentStyle,maxStyle);
    }
  }

  public void updateStyle(int newStyle) {
    string eventName = "AVATAR_STYLE_CHANGE";
    Dictionary<string, object> eventParams = new Dictionary<string,object>();
    eventParams.Add("mode",currentButton.name);
    Analytics.CustomEvent(eventName,eventParams);

    // Only the current section's index changes; the full saved style is then read back, so the
    // model is rebuilt from every category's stored value.
    Settings.Avatar.SetStyle(currentButton.style, newStyle);
    StyleIndexes stl = spaceKid.styleController.GetSavedStyle();

    spaceKid.styleController.SaveStyle(stl);
    spaceKid.styleController.ApplyStyle(stl);
    updateBottomDots();

    this.audioSource.PlayOneShot(this.soundEffects.navigate);
  }

  public void ToggleButton(AvatarSectionButton targetButton) {
    ToggleButton(targetButton, false);
  }

  /// <summary>
  /// Marks only targetButton as selected and redraws the dots for its style. Except on the first
  /// call, it also fires the section's container and model animator states and plays the click
  /// sound.
  /// </summary>
  public void ToggleButton(AvatarSectionButton targetButton, bool firstTime) {
    foreach(AvatarSectionButton button in allButtons) {
      if(button != targetButton) {
        button.selected = false;
      } else {
        button.selected = true;
      }
    }
    currentButton = targetButton;
    updateBottomDots();

    if(!firstTime) {
      AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.containerAnimator, currentButton.containerAnimationState);
      AnimatorUtils.SetAnimatorTriggerIfNotState(spaceKid.modelAnimator, currentButton.modelAnimationState);
      this.audioSource.PlayOneShot(this.soundEffects.itemButton);
    }

  }

  /// <summary>
  /// The dot count is the style count for the current section and the lit dot is its saved index.
  /// Arrows hide at the ends, so with 3 styles and index 0 only the right arrow shows.
  /// </summary>
  private void updateBottomDots() {
    bottomDots.updateVis(spaceKid.styleController.GetMaxStyle(currentButton.style),
      Settings.Avatar.GetStyle(currentButton.style));
    arrowLeft.SetActive(bottomDots.current > 0);
    arrowRight.SetActive(bottomDots.current < bottomDots.max - 1);
  }

  /// <summary>
  /// The scene changes only from OnPreferencesSaved, so nothing happens unless the save reports
  /// success.
  /// </summary>
  public void SavePreferencesThenQuit() {
    JiApi.SaveAllPreferences(new RequestConfig.SuccessAction(OnPreferencesSaved));
  }

  /// <summary>
  /// Puts back the snapshot from Start and leaves without saving.
  /// </summary>
  public void RestoreOriginalPreferencesThenQuit() {
    Settings.Avatar.SetStylesFromStyles(originalStyles);
    mainMenu();
  }

  private void OnPreferencesSaved(JSONNode data) {
    mainMenu();
  }

  /// <summary>
  /// Logs out only when the panel was opened through LogOut, then sets the home scene as the target
  /// and loads the loader scene.
  /// </summary>
  private void mainMenu() {
    if(willLogoutBeforeQuit) {
      Settings.Api.LogOut();
    }
    Globals.currentScene = CALENDARSCENE.HOME;
    SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
  }

  /// <summary>
  /// Only opens the quit panel with a Logout header and marks logout; the actual logout waits until
  /// the user picks save or restore.
  /// </summary>
  public void LogOut() {
    Debug.Log("Log out");
    willLogoutBeforeQuit = true;
    QuitHeaderText.text = "Logout";
    quitOptions.SetActive(true);
  }

  /// <summary>
  /// Opens the same panel as LogOut, with an empty header and logout cleared.
  /// </summary>
  public void GoHome() {
    Debug.Log("Go home");
    willLogoutBeforeQuit = false;
    QuitHeaderText.text = string.Empty;
    quitOptions.SetActive(true);
  }

  /// <summary>
  /// Hides the panel without touching the logout flag; the next LogOut or GoHome sets it again.
  /// </summary>
  public void CancelQuitWindow() {
    quitOptions.SetActive(false);
  }
}
}
