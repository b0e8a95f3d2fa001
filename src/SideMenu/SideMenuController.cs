/*
 * Slides a side menu in from the left and back out with two-second tweens, and keeps it inactive
 * while hidden; ChangeScene switches scenes through the internal loader scene.
 */
using UnityEngine;

using DG.Tweening;

namespace PRIVIVEX.SideMenu
{
    public class SideMenuController : MonoBehaviour
    {
        public RectTransform menuImage;
        bool isTweening;
    
        void Start()
        {
            // The menu starts one full width left of its anchor, fully off screen, which is where
            // HideMenu returns it.
            menuImage.anchoredPosition = new Vector2(-menuImage.rect.width, menuImage.anchoredPosition.y);
            menuImage.gameObject.SetActive(false);
        }

        public void ToggleMenu()
        {
            if(menuImage.gameObject.activeSelf)
            {
                HideMenu();
            } else {
                ShowMenu();
            }
        }

        public void ShowMenu()
        {
            // isTweening drops calls while either slide is running, so rapid taps cannot start
            // opposing tweens.
            if(isTweening)
            {
                return;
            }
            isTweening = true;
            menuImage.gameObject.SetActive(true);
            menuImage.DOAnchorPos(
                new Vector2(0, menuImage.anchoredPosition.y),
                2
            ).SetEase(Ease.OutExpo)
            .OnComplete(()=>{
                isTweening = false;
            });
        }

        public void HideMenu()
        {
            if(isTweening)
            {
                return;
            }
            isTweening = true;
            menuImage.DOAnchorPos(
                new Vector2(-menuImage.rect.width, menuImage.anchoredPosition.y),
                2
            ).SetEase(Ease.OutExpo)
            .OnComplete(()=>{
                // The menu is deactivated only after it has slid out, so it stays visible while
                // moving.
                isTweening = false;
                menuImage.gameObject.SetActive(false);
            });
        }

        public void ChangeScene(CALENDARSCENE targetScene)
        {
            // SELF means stay on the current scene; any other target is stored in Globals for the
            // loader scene to pick up.
            if(targetScene == CALENDARSCENE.SELF)
            {
                return;
            }

            Globals.currentScene = targetScene;
            UnityEngine.SceneManagement.SceneManager.LoadScene("INTERNAL_SCENE_LOADER");
        }
    }
}
