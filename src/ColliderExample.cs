/*
 * Each frame, clears the terrain blocks in a size-by-size grid around this object, or only those
 * inside a circle of radius size/3. When any block changes, it flags the PolygonGenerator to
 * update.
 */
using UnityEngine;

public class ColliderExample : MonoBehaviour
{
	public GameObject terrain;
	PolygonGenerator tScript;
	public bool circular;
	public int size = 4;

	void  Start ()
	{
		tScript = terrain.GetComponent("PolygonGenerator") as PolygonGenerator;
	}
	
	void  Update ()
	{
		bool perform = false;
		for (int x = 0; x < size; x++)
		{
			for (int y = 0; y < size; y++)
			{
				if(circular)
				{
					// Integer division: with size 4 the offsets run from -2 to 1 and the radius is
					// 1.
					if(Vector2.Distance(new Vector2(x - size/2, y - size/2), Vector2.zero) <= size/3 && RemoveBlock(x - size/2, y - size/2))
					perform = true;
				}
				else if(RemoveBlock(x - size/2, y - size/2))
					perform = true;
			}
		}
		if(perform)
			tScript.update = true;
	}
	
	bool RemoveBlock(float offsetX, float offsetY)
	{
		int _x = Mathf.RoundToInt(transform.position.x + offsetX);
		// The extra 1 shifts the cleared area one block up from this object.
		int _y = Mathf.RoundToInt(transform.position.y + 1 + offsetY);
		
		if(_x < tScript.blocks.GetLength(0) && _y < tScript.blocks.GetLength(1) && _x >= 0 && _y >= 0 && tScript.blocks[_x, _y] != 0)
		{
			tScript.blocks[_x, _y] = 0;
			return true;
		}
		return false;
	}
}
