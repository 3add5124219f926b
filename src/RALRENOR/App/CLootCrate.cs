/*
 * Shows a loot crate with a chance set by m_LikelihoodOfAppearing and hides it once the current
 * level's loot has been collected. On Collect it awards one item, chosen with weights that favour
 * items the player owns fewer of.
 */
using System;
using UnityEngine;
using RALRENOR.Framework;

namespace RALRENOR.App
{
	public class CLootCrate : CSavedBehaviour
	{
		/// <summary>
		/// One possible drop: the owned-count property it increases, the floater shown and how many
		/// are added.
		/// </summary>
		[Serializable]
		public class LootItem
		{
			[SerializeField]
			public CPropertyInt CurrentlyOwned;
			[SerializeField]
			public CFloater.eFloaterType FloaterType;
			[SerializeField]
			public int Amount = 1;
		}
		
		//=============================================================================================
        // PUBLIC PREFAB VARIABLES
        //=============================================================================================
		[Header("PREFAB:")]
		[Space(10f)]
		public LootItem[] m_LootOptions;

		CLevelData _level = null;
		
		//=============================================================================================
		// PUBLIC CUSTOMIZABLE VARIABLES
		//=============================================================================================
		[Header("CUSTOMIZABLE:")]
		[Range(0, 100)]
		public int m_LikelihoodOfAppearing = 100;
		
		
		//=============================================================================================
		// SAVABLE VARIABLES COMPILED
		//=============================================================================================
		public override string GetComponentName()
		{
			return "CLootCrate";
		}
		
		public override string[] GetValues()
		{
			return new string[] { "" + m_LikelihoodOfAppearing  };
		}
		
		public override void SetValues(string[] values)
		{
			m_LikelihoodOfAppearing = int.Parse( values[0] );
		}
		
		//=============================================================================================
		// INITIALIZATION / QUIT FUNCTIONS
		//=============================================================================================
		void Start()
		{
			if (Application.isPlaying)
			{
				CLevelDesigner levelDesigner = GameObject.FindObjectOfType<CLevelDesigner>();

				// Level data from the scene's CLevelDesigner is kept for Collect, which marks the
				// level's loot as taken.
				_level = levelDesigner.m_CurrentLevel;
				
				// Roll is 0 to 99, so a likelihood of 100 always shows the crate and 0 never does.
				int roll = UnityEngine.Random.Range(0, 100);
				if (_level.m_LootCollected || roll >= m_LikelihoodOfAppearing)
				{
					gameObject.SetActive(false);
				}
			}
		}
		
		public void Collect()
		{
			LootItem drop = SelectLoot();

			// Amounts of 1 or less pass -1 to the floater instead of the amount.
			CFloaterManager.CreateFloater(transform.position, drop.FloaterType, drop.Amount <= 1 ? -1 : drop.Amount);
			drop.CurrentlyOwned.Value += drop.Amount;

			_level.m_LootCollected = true;
		}

		/// <summary>
		/// Each item weighs 100000 minus its owned count, and the smallest weight minus one is then
		/// subtracted from every weight, so the most-owned item ends with weight 1. Example: owned
		/// counts 10 and 40 give 99990 and 99960, shifted to 31 and 1 with a total of 32; rolls 0
		/// to 30 pick the first item and 31 picks the second.
		/// </summary>
		LootItem SelectLoot()
		{
			int total = m_LootOptions.Length;
			
			int maxRarity = int.MaxValue;
			int totalRarity = 0;
			
			// Handle inverse rarity.
			for (int i = 0; i < total; ++i)
			{
				int x = 100000 - m_LootOptions[i].CurrentlyOwned.Value;
				totalRarity += x;
				maxRarity = Mathf.Min(maxRarity, x);
			}
			
			// This ensures that there is always SOME chance of getting loot, no matter how ridiculously high.
			maxRarity -= 1;
			totalRarity -= total * maxRarity;
			
			int roll = UnityEngine.Random.Range(0, totalRarity);
			int relativeTotal = 0;
			
			for (int i = 0; i < total; ++i)
			{
				int element = 100000 - m_LootOptions[i].CurrentlyOwned.Value - maxRarity;
				if (roll >= relativeTotal && roll < relativeTotal + element)
				{
					return m_LootOptions[i];
				}
				relativeTotal += element;
			}
			
			// Reached only if no weight band matches the roll.
			return m_LootOptions[0];
		}
	}
}
