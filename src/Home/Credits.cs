/*
 * Scrolls a text field upward at a fixed speed. Its text is reloaded from a text asset each time
 * the component is enabled, and it jumps back to the origin once it has risen past its preferred
 * height plus the screen height.
 */
#region Imports

using UnityEngine;
using UnityEngine.UI;

#endregion

namespace PRIVIVEX.Home
{
	public class Credits : MonoBehaviour
{
		public TextAsset htmlText;
	   public Text textField;
		public float speed;

		Vector2 currentPosition;

		void OnEnable()
		{
			this.gameObject.SetActive(true);
			textField.text = htmlText.text;
			textField.rectTransform.anchoredPosition = currentPosition = new Vector2(0, 0);
		}

		void Update()
		{
			// The position is applied before it is advanced, so each frame shows the value
			// computed on the previous frame.
			textField.rectTransform.anchoredPosition = currentPosition;
			currentPosition.y += speed * Time.deltaTime;

			if (currentPosition.y > textField.preferredHeight + Screen.height)
			{
				textField.rectTransform.anchoredPosition = currentPosition = new Vector2(0, 0);
			}
		}
	}
}
