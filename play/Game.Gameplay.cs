// The start's set-up of play: the levels' assets and the Gameplay2D scene.
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;

namespace Play
{
	public static partial class Game
	{
		static CLevelData MakeLevel(int chapter, int level)
		{
			return Player.CreateAsset<CLevelData>(d =>
			{
				d.name = "Level" + chapter + "_" + level;
				d.m_DisplayName = "Level " + chapter + "-" + level;
				d.m_Filename = "Levels/level" + chapter + "_" + level + ".txt";
				d.ScoreForTwoStars = 200;
				d.ScoreForThreeStars = 400;
			});
		}

		static void BuildGameplay()
		{
			Required();
		}
	}
}
