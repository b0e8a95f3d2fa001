using PRIVIVEX.Runner;
using PRIVIVEX.Runner.Menu;
using UnityEngine;

namespace PRIVIVEX.Runner.Menu
{
    public class MenuAnimatorDispatcher : MonoBehaviour
    {
        public MenuController menuController;
        // Use this for initialization
        void Start () {
	
    	}
	
    	// Update is called once per frame
    	void Update () {
	
    	}

        /// <summary>
        /// Called by an animation event on the menu animator, which can only target components on
        /// its own object.
        /// </summary>
        public void ShowScreen()
        {
            menuController.ShowScreen();
        }
    }
}
