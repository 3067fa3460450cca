/*
 * Writes an entry's first name and its high score, as a plain integer string, into the two labels.
 */
using TMPro;
using UnityEngine;

namespace DorlaRia
{
	public class UIHighScoreEntryTexts : MonoBehaviour
	{
		public TextMeshProUGUI NameLabel;
		public TextMeshProUGUI ScoreLabel;

		private void OnValidate()
		{
		}
	
		public void Setup(HighscoreItem highscoreItem)
		{
			NameLabel.text = highscoreItem.FirstName;
			ScoreLabel.text = highscoreItem.HighScore.ToString();
		}
	}
}
