/*
 * One highscore table row: rank, name, scores, Facebook id and own-player flag.
 */
using UnityEngine;

namespace DorlaRia
{
	public class HighscoreItem
	{
		public int Position;
		public string FirstName;
		public int HighScore;
		public int OldHighScore;
		public string FacebookId;
		public bool IsMainPlayer;
	}
}
