using UnityEngine;

/// <summary>
/// A 2D block terrain: blocks[x, y] is 0 for empty and anything else for solid ground, block
/// (x, y) standing at world (x, y) from this object. Whoever changes blocks sets update, and the
/// next frame shows the terrain again.
/// </summary>
public class PolygonGenerator : MonoBehaviour
{
	public int width = 32;
	public int height = 16;

	public int[,] blocks;
	public bool update;

	private GameObject[,] tiles;

	void Awake()
	{
		// Ground fills the lower half.
		blocks = new int[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height / 2; y++)
			{
				blocks[x, y] = 1;
			}
		}
		tiles = new GameObject[width, height];
		update = true;
	}

	void Update()
	{
		if (update)
		{
			BuildTiles();
			update = false;
		}
	}

	// One quad a solid block; empty blocks hide theirs.
	void BuildTiles()
	{
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				if (blocks[x, y] != 0 && tiles[x, y] == null)
				{
					tiles[x, y] = GameObject.CreatePrimitive(PrimitiveType.Quad);
					tiles[x, y].name = "block_" + x + "_" + y;
					tiles[x, y].transform.parent = transform;
					tiles[x, y].transform.localPosition = new Vector3(x, y, 0);
				}
				if (tiles[x, y] != null)
				{
					tiles[x, y].SetActive(blocks[x, y] != 0);
				}
			}
		}
	}
}
