/*
 * Holds tile-map references for a collider and reads decimal numbers written as digit tiles on a
 * named map layer.
 */
using UnityEngine;

namespace RALRENOR.App {
//---------------------------------------------------
public class CTileMapCollider : MonoBehaviour
{
	public CTileMap.ID	m_Command;
	public CTileMap.ID	m_ControlTile;
	public Vector2	m_MapPos;
	public CTileMap	m_TileMap;

	// Returns an int read from the digit cells, iterating from x leftwards
	public int GetIntValue(string layer, int x, int y)
	{
		int layerIndex = m_TileMap.GetLayerIndex(layer);
		int value = 0;
		int multiplier = 1;

		bool bFoundEnd = false;
		// Reads right to left from x, so digit tiles 4 at x-1 and 2 at x give 2 + 4*10 = 42. It
		// stops at a non-digit, at the left edge, or after six digits; a non-digit at x returns 0.
		while (!bFoundEnd && x >= 0)
		{
			int cell = m_TileMap.GetCell(layerIndex, x, y, false);
			if ((cell >= (int)CTileMap.ID.NUMBER_0) && (cell <= (int)CTileMap.ID.NUMBER_9))
			{
				value += multiplier * ((cell - (int)CTileMap.ID.NUMBER_0));
				multiplier *= 10;
			}
			else
			{
				bFoundEnd = true;
			}
			if( multiplier > 100000 ) bFoundEnd = true;
			x--;
		}
		return( value );
	}
}

} // RALRENOR.App namespace
