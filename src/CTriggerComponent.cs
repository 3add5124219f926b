/*
 * Tags a game object with one trigger kind in m_Type and answers whether that kind counts as a
 * platform, a wall or something deadly. Each query checks m_Type against its own fixed case list,
 * so any kind that is not listed, such as PICKUP, PORTAL or the control values, gives false.
 */
using UnityEngine;

public class CTriggerComponent : MonoBehaviour 
{
	/// <summary>
	/// The hex blocks group related kinds, but the predicates match exact values rather than block
	/// bits, so a new kind must also be added to the matching switch.
	/// </summary>
	public enum TriggerType
	{
		NONE,
		PICKUP,

		// Floors
		PLATFORM 			= 0x00100,
		FALLING_PLATFORM	= 0x00101,
		MOVING_PLATFORM		= 0x00102,

		// Walls
		WALL 				= 0x00200,

		// Death
		DEATH				= 0x00400,
		KILLZONE			= 0x00401,
		DAMAGE				= 0x00402,

		// Control Input
		CTRL_COMMANDS		= 0x00800,
		CTRL_UP				= 0x00801,
		CTRL_DOWN			= 0x00802,
		CTRL_LEFT			= 0x00803,
		CTRL_RIGHT			= 0x00804,
		PORTAL				= 0x00805,
		OUT_OF_BOUNDS		= 0x01000
	}
	
	public TriggerType m_Type;

	public bool IsPlatform ()
	{
		bool bRet = false;
		switch (m_Type)
		{
			case TriggerType.PLATFORM:
			case TriggerType.FALLING_PLATFORM:
			case TriggerType.MOVING_PLATFORM:
				bRet = true;
				break;
		}
		return bRet;
	}
	
	public bool IsWall ()
	{
		bool bRet = false;
		switch (m_Type)
		{
			case TriggerType.WALL:
				bRet = true;
				break;
		}
		return bRet;
	}

	public bool IsDeadly ()
	{
		bool bRet = false;
		switch (m_Type)
		{
		case TriggerType.DEATH:
		case TriggerType.KILLZONE:
		case TriggerType.DAMAGE:
			bRet = true;
			break;
		}
		return bRet;
	}

}
