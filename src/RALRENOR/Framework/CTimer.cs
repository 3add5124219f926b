using UnityEngine;


namespace RALRENOR.Framework
{
	/// <summary>
	/// Counts game time that advances only while the game is not paused.
	/// </summary>
	public class CTimer : MonoBehaviour
	{
		public float gameTime { get; private set; }      // game timeline keeper in seconds
		private float m_GameDeltaTime;
		public float gameDeltaTime { get { return m_GameDeltaTime; } 
									private set { m_GameDeltaTime = value; } }
		
		public CPropertyFloat m_GameTimeProp;      // will continually increment while the level is in play
		public CPropertyInt m_LevelTimeProp;       // will continually increment while the level is in play
		
		// Use this for initialization
		void Start ()
		{
			gameTime = 0.0f;
		}
		
		// Update is called once per frame
		void Update ()
		{
			float prevTime = gameTime;
			// A missing game manager makes this throw on every frame.
			if( !CServices.Instance.gameManager.IsPaused )
			{
				gameTime += Time.deltaTime;
				if( m_GameTimeProp != null )
				{
					m_GameTimeProp.Value = gameTime;
				}
				
				if( m_LevelTimeProp != null )
				{
					// Whole seconds; 12.7 becomes 12.
					m_LevelTimeProp.Value = (int)Mathf.Floor(gameTime);
				}
			}
			// Zero while paused, otherwise this frame's Time.deltaTime.
			gameDeltaTime = gameTime - prevTime;
		}
	}
}
