/*
 * Groups the main menu's inspector-assigned buttons, texts and avatar image into three nested
 * holder classes, so one component exposes them as separate groups.
 */
using UnityEngine;
using UI;
using UnityEngine.UI;

namespace Scenes.MainMenu
{
	public class GUI: MonoBehaviour
	{
		public GUI.Buttons buttons;
		public GUI.Texts texts;
		public GUI.Images images;

		/// <summary>
		/// Serializable lets Unity show and save these nested objects in the inspector.
		/// </summary>
		[System.Serializable]
		public class Buttons
		{
			public Button buyGems;
			public Button freeMode;
			public Button tournament;
			public Button loyalty;
			public Button collections;
			public Button gacha;
			public Button settings;
		}

		[System.Serializable]
		public class Texts
		{
			public Text userName;
			public Text loyalty;
			public Text gems;
			public Text coins;
		}

		[System.Serializable]
		public class Images
		{
			public Image avatar;
		}
	}
}
