using UnityEngine;


namespace FennoTor.SwipeController
{
	/// <summary>
	/// A really simple UI class that allows two sample switcheable scenes to switch between them.
	/// </summary>
	public class SceneLoaderUI : MonoBehaviour
	{
		void OnGUI()
		{
			//Create a separate button for every scene
			GUI.Box(new Rect(10, 10, 220, 240), "Change Scene");

			if (GUI.Button(new Rect(20, 40, 200, 100), "Scene 1"))
			{
				// Loads by build index, so "Scene 1" and "Scene 2" follow the scene order in the
				// build settings.
				UnityEngine.SceneManagement.SceneManager.LoadScene(0);
			}

			if (GUI.Button(new Rect(20, 140, 200, 100), "Scene 2"))
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene(1);
			}
		}
	}
}
