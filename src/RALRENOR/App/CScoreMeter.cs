/*
 * Shows score progress on a slider with three star markers. The first two markers are placed along
 * the slider in proportion to their thresholds, and the third threshold becomes the slider
 * maximum. Each star spins while the slider value has reached it. Thresholds come from the level
 * loader's event once Start has subscribed, or from a direct SetStars call.
 */
using UnityEngine;
using UnityEngine.UI;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CScoreMeter : MonoBehaviour
	{
		private Transform[] stars;
		private Slider slider;
		private float sliderWidth;
		/// <summary>
		/// Degrees added around z on each frame to a reached star, so spin speed follows frame
		/// rate.
		/// </summary>
		private Vector3 turn = new Vector3(0, 0, 1.5f);
		public int[] points;

		void Start()
		{
			stars = new Transform[]{ transform.FindChild("Star1"), transform.FindChild("Star2"), transform.FindChild("Star3") };
			slider = GetComponentInChildren<Slider>();
			sliderWidth = ((RectTransform)slider.transform).rect.width;
			CLevelLoader.OnLevelLoaded += SetStars;
		}

		void OnDestroy()
		{
			CLevelLoader.OnLevelLoaded -= SetStars;
		}

		void SetStars(CLevelData level)
		{
			SetStars(level._ScoreForOneStar, level.ScoreForTwoStars, level.ScoreForThreeStars);
		}

		public void SetStars(params int[] pts)
		{
			if (pts != null)
			{
				points = pts;
			}

			// Needs exactly three positive, strictly rising values, such as 100, 200, 300; a
			// non-null array is stored in points before this check runs.
			if (pts == null || pts.Length != 3 || pts[2] <= 0 || pts[2] <= pts[0] || pts[1] >= pts[2] || pts[1] <= pts[0])
			{
				Debug.LogError("Invalid Stars Points! " + pts);
				return;
			}

			if (stars == null || stars.Length < 3 || points == null || points.Length < 3)
			{
				return;
			}

			// With 100, 200, 400 and width 300, star1X = (0.25 - 0.5) * 300 = -75 and star2X =
			// (0.5 - 0.5) * 300 = 0.
			float star1 = points[0];
			float star2 = points[1];
			float star3 = points[2];

			// The line should be centered to the width of the slider so we have to shift it left slightly.
			float star1X = (star1 / star3 - 0.5f) * sliderWidth;
			float star2X = (star2 / star3 - 0.5f) * sliderWidth;

			Vector3 localPosition = stars[0].transform.localPosition;
			stars[0].transform.localPosition = new Vector3(star1X, localPosition.y, localPosition.z);
			localPosition = stars[1].transform.localPosition;
			stars[1].transform.localPosition = new Vector3(star2X, localPosition.y, localPosition.z);
			// The third star is not moved; the full slider marks the third threshold.
			slider.maxValue = star3;
		}

		//sets slider
		public void SetScore(int score)
		{
			slider.value = score;
		}

		void Update()
		{
			// points has to hold three values before the first frame, from the inspector or
			// SetStars.
			for (int i = 0; i < 3; i++)
			{
				if (slider.value >= points[i])
				{
					stars[i].localEulerAngles += turn;
				}
				else
				{
					stars[i].localEulerAngles = Vector3.zero;
				}
			}
		}

		public int StarsWon
		{
			get
			{
				int won = 0;
				// Counts reached thresholds from the first and stops at the first miss: score 250
				// with 100, 200, 400 gives 2.
				for(int i = 0; i < points.Length; ++i)
				{
					if (slider.value >= points[i])
					{
						++won;
					}
					else
					{
						break;
					}
				}
				return won;
			}
		}
	}
}
