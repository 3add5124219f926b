/*
 * Keeps an ordered ammo list and a row of icon children under the "Ammo" child, in matching order,
 * where index 0 is the current ammo. A level load clears both and refills them from the level
 * data. Adding or using ammo sets a dirty flag, and Update then eases the icons toward their slots
 * and fades the highlight box until both settle. AmmoBonus starts a sequence that flies each
 * remaining icon to the score position, removes it through UseAmmo, awards its unused-ammo points
 * and, once no icons remain, runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RALRENOR.Framework;

namespace RALRENOR.App
{
public class CAmmoLineup : MonoBehaviour {

	public delegate void Callback();

	public GameObject m_BonusEffectPrefab;
	public Transform m_ScorePosition;
	
	[Range(.1f, 1f)] public float m_ScaleCurrent=1.0f;
	[Range(.1f, 1f)] public float m_ScaleLineup=.8f;

	public float m_Spacing;
	public float m_GapAfterFirst;
	
	protected CScoring _scoring;

	List<CAmmo> _arsenal;

	Transform _ammoContainer;
	
	bool _dirty;

	Image _hilightBox;

	bool _bonusSequence;

	float _bonusTime;
	float _bonusStart;
	float _bonusTarget;

	Callback _ammoBonusComplete;

	// Use this for initialization
	void Start ()
	{
		// Removed again in OnDestroy, so a later level load does not reach a destroyed lineup.
		CLevelLoader.OnLevelLoaded += SetAmmo;		
		
		_hilightBox=transform.FindChild("Hilight Box").GetComponent<Image>();
		
		_ammoContainer=transform.FindChild("Ammo");

		_scoring = CRequired.Lookup<CGameManager>().scoring;
		_arsenal = new List<CAmmo>();
	}
	
	void OnDestroy()
	{
		CLevelLoader.OnLevelLoaded -= SetAmmo;		
	}

	void SetAmmo(CLevelData level)
	{
		// Icons and list are cleared together so their indices stay matched; null entries in the
		// level's ammo array are skipped.
		_ammoContainer.gameObject.RemoveChildren();
		_arsenal.Clear();
		int count = level.m_Ammo==null ? 0 : level.m_Ammo.Length;
		for(int cn=0;cn<count;cn++)
		{
			if (level.m_Ammo[cn]!=null)
				AddAmmo(level.m_Ammo[cn]);
		}
	}

	public CAmmo CurrentAmmo
	{
		get { return _arsenal.Count==0 ? null : _arsenal[0];}
	}
	public void AddAmmo(CAmmo ammo, bool atFront = false)
	{
		GameObject go=Instantiate(ammo.m_IconPrefab) as GameObject;
		go.transform.SetParent(_ammoContainer, false);
		
		if (atFront)
		{
			_arsenal.Insert(0,ammo);
			// Moving the icon to child 0 keeps icon order equal to list order, since UseAmmo and
			// Update treat child 0 as the current ammo.
			go.transform.SetSiblingIndex(0);
		}
		else
			_arsenal.Add(ammo);

		_dirty = true;
	}
	/// <summary>
	/// Returns null on empty; the icon goes at once, so calls in one frame each remove their own.
	/// </summary>
	public CAmmo UseAmmo()
	{
		if (_arsenal.Count==0)
			return null;
		
		//Remove Display Icon
		DestroyImmediate(_ammoContainer.GetChild(0).gameObject);
		
		CAmmo ammo = _arsenal[0];
		_arsenal.RemoveAt(0);

		_dirty = true;

		return ammo; 
	}
	public int Count {get{return _arsenal.Count; }}

	public void AmmoBonus(Callback callback)
	{
		// Clearing the flag stops the layout pass; during the sequence child 0 is moved only by
		// the bonus tween, and layout starts from index 1.
		_dirty=false;
		
		_bonusSequence = true;
		_bonusTime = 0;
		
		_ammoBonusComplete = callback;
		
		// Target is a world-space x, taken once when the sequence starts.
		_bonusTarget=m_ScorePosition.position.x;
	}
	
	void Update()
	{
		{
			if (_dirty)
			{
				_dirty=false;
				
				{
					int count = _ammoContainer.childCount;
				
					int start = _bonusSequence ? 1 : 0;
					for(int cn=start;cn<count;cn++)
					{
						Transform child = _ammoContainer.GetChild(cn);
						
						float cx = child.localPosition.x;
						// Example with spacing 60 and gap 20: slot 0 at 0, slot 1 at 80, slot 2 at
						// 140.
						float tx = m_Spacing * cn + (cn>0 ? m_GapAfterFirst : 0);
						if (!tx.Equals(cx))
						{
							// Each frame covers one eighth of the remaining distance, so an icon
							// at 0 heading for 80 moves to 10, then 18.75.
							tx=cx + (tx-cx) * .125f;
							child.localPosition = new Vector3(tx,0,0); 
							
							float cs = child.localScale.x;
							float ts = (cn>0 ? m_ScaleLineup : m_ScaleCurrent);
						
							ts=cs + (ts-cs) * .125f;
							child.localScale=new Vector3(ts,ts,1);						
						
							// Any icon still off its slot keeps the pass running next frame.
							_dirty |= true;
						}
					}
					
					Color col=_hilightBox.color;
					if (count==0)
					{
						// When empty, alpha drops by 20% per frame and snaps to 0 below .01.
						col.a*=.8f;
						if (col.a<.01f)
							col.a=0;
						_hilightBox.color = col;
						
						_dirty |= (col.a>0);
					}
					else if (col.a<1)
					{
						// Fades in at 2 alpha per second and snaps to 1 above .9.
						col.a+=Time.deltaTime*2;
						if (col.a>.9f)
							col.a=1;
						_hilightBox.color=col;
						
						_dirty |= (col.a<1);
					}
				}
			}

			int c = _ammoContainer.childCount;
			if (_bonusSequence)
			{
				if (c>0)
				{
					Transform zero = _ammoContainer.GetChild(0).transform;
					
					// A zero time marks a new icon's flight, so each icon's start x is sampled
					// fresh.
					if (_bonusTime==0)
						_bonusStart = zero.position.x;
					// Each icon's flight lasts half a second.
					_bonusTime+=Time.deltaTime*2;
					if (_bonusTime>=1)
					{
						CAmmo ammo = UseAmmo();

						_scoring.AddPoints(ammo.m_BonusPointsIfNotUsed);
						Debug.LogWarning(ammo.m_BonusPointsIfNotUsed+" POINTS BONUS!");

						_bonusTime = 0;
						
						Instantiate(m_BonusEffectPrefab,zero.position,Quaternion.identity);
					}
					else
					{
						// Only x is tweened; y stays where the icon was.
						float cx=CEase.Back.In(_bonusStart,_bonusTarget, _bonusTime);
						zero.position = new Vector3 (cx, zero.position.y, 0);
						
					}
				}
				else
				{
					_ammoBonusComplete();
					_ammoBonusComplete = null;
				
					_bonusSequence = false;
				}
			}	
		}
	}
}
}
