/*
 * Maps a move direction in degrees to an art rotation, swapping 0 with 90 and 180 with 270; other
 * angles pass through unchanged.
 */
using UnityEngine;

namespace RALRENOR.Framework {
	public class CTools
	{	
		public static int MapMoveDirToArt( int dir ) {
			switch ( dir % 360 ) {
			case 0: 
				dir += 90;
				break;
			case 90:
				dir -= 90;
				break;
			case 180: 
				dir += 90;
				break;
			case 270: 
				dir -= 90;
				break;
			default:
				break;
			}
			
			return dir;
		}
	}
}
