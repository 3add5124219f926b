/*
 * A ScriptableObject asset describing one level: its prefabs, packed object data, size, star score
 * thresholds, tutorial objects and zoom camera settings, plus per-level progress kept in
 * PlayerPrefs. Progress keys join the lower-cased asset name with suffixes for best score, stars,
 * loot and tutorial. During play, LoadStats must run before SaveStats, because LoadStats binds the
 * two score properties from the game manager's scoring object that SaveStats reads. Load fills
 * m_Layout with text from a file under the data path or, failing that, a TextAsset resource.
 */
using System;
using System.IO;
using UnityEngine;

using RALRENOR.Framework;

namespace RALRENOR.App
{
	[System.Serializable]
	public class CLevelData : ScriptableObject
	{	
		public enum Orientation {
			XY,
			XZ
		}
		
		[System.Serializable]
		public class Prefab {
			[SerializeField]
			public string name;
			[SerializeField]
			public UnityEngine.Object go;

			public Prefab(UnityEngine.Object go) {
				this.go = go;
				this.name = go.name;
			}
		}

		public string m_DisplayName;
		
		[SerializeField] 
		public CTilePrefabPack m_TilePrefabPack;
		 
		[SerializeField]
		public Orientation m_Orientation = 0;	// default

		[SerializeField] 
		public Prefab[] m_Prefabs;

		/// <summary>
		/// Packed data, e.g. for patrol camera
		/// </summary>
		[SerializeField] 
		public string[] m_ObjectData;

		[SerializeField] 
		public bool m_LootCollected;

		public CAmmo[] m_Ammo;
		
		public string m_Filename;
		
		public int m_Width = 0;
		
		public int m_Height = 0;
		
		public bool m_bHideCollisionRenderer = false;

		[HideInInspector]
		public string m_Layout;
		
		[HideInInspector]
		public int _ScoreForOneStar = 0;
		
		public int ScoreForTwoStars = 0;
		
		public int ScoreForThreeStars = 0;

		public int m_StarsWon = 0;

		CPropertyInt _highScore;
		CPropertyInt _currentScore;
		
		public GameObject[] m_Tutorial;
		
		public bool m_TutorialSeen = false;
		[Space(10f)]
		public Vector3 m_ZoomedPosition;
		public Vector3 m_ZoomedRotation;
		public float m_ZoomedFOV;
		
		/// <summary>
		/// Two assets whose names differ only by case share the same saved progress.
		/// </summary>
		private string GetSaveId() {
			return this.name.ToLower();
		}
		public int GetHighScore() {
			string id = GetSaveId();
			return PlayerPrefs.GetInt( id+"_bestscore", 0 );
		}
		public int GetStarsWon() {
			string id = GetSaveId();
			return PlayerPrefs.GetInt( id+"_starswon", 0 );
		}
		
		/// <summary>
		/// With toZero false, writes a full-progress state: a fixed best score, three stars, and
		/// loot and tutorial marked done.
		/// </summary>
		public void ResetStats (bool toZero = true ) {
			
			string id = GetSaveId();
			PlayerPrefs.SetInt( id+"_bestscore", toZero ? 0 : 123456 );
			PlayerPrefs.SetInt( id+"_starswon", toZero ? 0 : 3 );
			PlayerPrefs.SetInt( id+"_lootcollected", toZero ? 0 : 1 );
			PlayerPrefs.SetInt( id+"_tutorialseen", toZero ? 0 : 1 );
			PlayerPrefs.Save();
		}

		public void SaveStats () {
			
			// Keeps the larger of the current and stored score; for example, a current 900 over a
			// best of 700 writes 900, while a lower run leaves 700.
			if ( _currentScore.Value > _highScore.Value ) {
				_highScore.Value = _currentScore.Value;
			}
			
			string id = GetSaveId();
			PlayerPrefs.SetInt( id+"_bestscore", _highScore.Value );
			PlayerPrefs.SetInt( id+"_starswon", m_StarsWon );
			PlayerPrefs.SetInt( id+"_lootcollected", m_LootCollected ? 1 : 0 );
			PlayerPrefs.SetInt( id+"_tutorialseen", m_TutorialSeen ? 1 : 0 );
			PlayerPrefs.Save();
		}
		
		public void LoadStats () {
			string id = GetSaveId();

			// Binding happens once per asset and only in play mode; in the editor only the star,
			// loot and tutorial fields are read.
			if ( Application.isPlaying && _highScore == null ) {
				CScoring scoring = CRequired.Lookup<CGameManager>().scoring;
				_highScore = scoring.m_LevelHighScorePropRef;
				_currentScore = scoring.m_LevelScorePropRef;

				_highScore.Value = PlayerPrefs.GetInt( id+"_bestscore", 0 );
			}

			m_StarsWon = PlayerPrefs.GetInt( id+"_starswon", 0 );
			m_LootCollected = PlayerPrefs.GetInt( id+"_lootcollected", 0 ) == 1;
			m_TutorialSeen = PlayerPrefs.GetInt( id+"_tutorialseen", 0 ) == 1;
		}
		
		public void Load() {
			FileInfo file = null;
			TextReader reader = null;
	
			file = new FileInfo( Application.dataPath + "/" + m_Filename);
			if ( file != null && file.Exists == true )
					reader = file.OpenText();
			else {
				// Falls back to a resource at the same name without the data path prefix; a
				// missing resource throws.
				var resource = (TextAsset) Resources.Load(m_Filename, typeof(TextAsset));
				if ( resource == null ) {
					throw new Exception("File not found: " + m_Filename);
				}
				reader = new StringReader(resource.text);
			}
			
			if ( reader == null ) {
				Debug.Log( file + " not found or not readable");
			} else {
				
				m_Layout = reader.ReadToEnd();
				reader.Close();
			}
		}
	}
}
