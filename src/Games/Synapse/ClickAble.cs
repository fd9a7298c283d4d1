/*
 * Handles mouse edits of one grid tile in the level editor. A left click places the cell type
 * chosen in controllerScript.selectedCell at this tile's position in gridScript.grid, destroying
 * any cell already there; clicking a deflector, rotating deflector or teleport of the selected
 * kind changes it in place instead. Holding the right button over the tile clears it. Start caches
 * the controller and grid, so it must run before any click, and most edits end with
 * controller.GridCheck.
 */
using UnityEngine;
using Games.Synapse;

namespace Games.Synapse
{
	public class ClickAble : MonoBehaviour 
	{
			/// <summary>
			/// Grid coordinates of this tile; each use casts x and y to int to index
			/// gridScript.grid.
			/// </summary>
			public Vector2 position;
			public controllerScript.CellType type;
			controllerScript controller;
			gridScript grid;
			
			// Use this for initialization
			void Start () 
			{
				controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
				grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
			}

			// Update is called once per frame
			void Update () 
			{

			}

			void OnMouseDown()
			{
				if(Input.GetMouseButton(0))
				{
					switch(GameObject.Find ("Main Camera").GetComponent<controllerScript>().selectedCell)
					{
						case controllerScript.CellType.Blocker:
							if(grid.grid[(int)position.x,(int)position.y]!=null)
								grid.grid[(int)position.x,(int)position.y].Destroy();
								// Only the Destroy call is guarded by the null check above; the
								// new Blocker is stored whether or not the tile was empty.
								grid.grid[(int)position.x,(int)position.y] = new Blocker(position);					
							break;
						case controllerScript.CellType.Key:
							if(grid.grid[(int)position.x,(int)position.y]!=null)
								grid.grid[(int)position.x,(int)position.y].Destroy();
								grid.grid[(int)position.x,(int)position.y] = new Key(position);	
							break;
						case controllerScript.CellType.Deflector:										
							// Clicking an existing deflector turns it one step instead of
							// replacing it, so repeated clicks cycle ne, se, sw, nw.
							if(grid.grid[(int)position.x,(int)position.y]is Deflector)
							{
								Deflector deflector = (Deflector)grid.grid[(int)position.x,(int)position.y];
								deflector.Rotate();
							}
							else
							{
								if(grid.grid[(int)position.x,(int)position.y]!=null)
									grid.grid[(int)position.x,(int)position.y].Destroy();
									
								// New deflectors start facing ne.
								grid.grid[(int)position.x,(int)position.y] = new Deflector(position,Deflector.facingDirection.ne);
								
								Deflector deflector = (Deflector)grid.grid[(int)position.x,(int)position.y];
							}
							
							controller.GridCheck();
							
							break;
						case controllerScript.CellType.RotatingDeflector:
							if(grid.grid[(int)position.x,(int)position.y]is RotatingDeflector)
							{
								RotatingDeflector deflector = (RotatingDeflector)grid.grid[(int)position.x,(int)position.y];
								deflector.Rotate();
							}
							else
							{
								if(grid.grid[(int)position.x,(int)position.y]!=null)
									grid.grid[(int)position.x,(int)position.y].Destroy();
									
								grid.grid[(int)position.x,(int)position.y] = new RotatingDeflector(position,RotatingDeflector.facingDirection.ne,RotatingDeflector.rotatingDirection.clockwise);
								
								RotatingDeflector deflector = (RotatingDeflector)grid.grid[(int)position.x,(int)position.y];
							}
							
							// Holding left Control flips the spin and turns once the new way. A
							// fresh ne clockwise deflector becomes anticlockwise, and Rotate gives
							// (0 + 3) % 4 = 3, so it faces nw.
							if(Input.GetKey(KeyCode.LeftControl))
							{
								RotatingDeflector deflector = (RotatingDeflector)grid.grid[(int)position.x,(int)position.y];
								deflector.rotation = (RotatingDeflector.rotatingDirection)(((int)deflector.rotation+1)%2);
								deflector.Rotate ();
							}

							controller.GridCheck();
							
							break;
						case controllerScript.CellType.Teleport:
							
							if(grid.grid[(int)position.x,(int)position.y]is Teleport)
							{
								Teleport teleport = (Teleport)grid.grid[(int)position.x,(int)position.y];
								
								// Cycles green, magenta, orange, purple and wraps: purple is 3,
								// and (3 + 1) % 4 = 0 gives green.
								teleport.ChangeColor((Teleport.Colour)((int)(((int)(teleport.colour) + 1)%4)));
							}
							else
							{
								if(grid.grid[(int)position.x,(int)position.y]!=null)
									grid.grid[(int)position.x,(int)position.y].Destroy();
									// A new teleport targets its own tile.
									grid.grid[(int)position.x,(int)position.y] = new Teleport(position,position,Teleport.Colour.green);
							}
							
							controller.GridCheck();
							
							break;
						
						case controllerScript.CellType.StartPos:
							// Only one start may exist, so the previous one is cleared first;
							// (-1,-1) counts as no start.
							if(grid.startPosition!=new Vector2(-1,-1) && grid.grid[(int)grid.startPosition.x,(int)grid.startPosition.y] is StartPos)
							{
								int x = (int)grid.startPosition.x;
								int y = (int)grid.startPosition.y;
								
								grid.grid[x,y].Destroy();
								grid.grid[x,y] = null;
							}
							
								if(grid.grid[(int)position.x,(int)position.y]!=null)
									grid.grid[(int)position.x,(int)position.y].Destroy();
									grid.grid[(int)position.x,(int)position.y] = new StartPos(position);
									// Written last so that the earlier StartPos.Destroy, which
									// resets this field to (-1,-1), does not undo it.
									grid.startPosition = position;

							controller.GridCheck();
							
							break;
							
						case controllerScript.CellType.EndPos:
							// Same single-instance rule as the start: the (-1,-1) test comes first
							// so the grid is never indexed with -1.
							if(grid.endPosition!=new Vector2(-1,-1) && grid.grid[(int)grid.endPosition.x,(int)grid.endPosition.y] is EndPos)
							{
								int x = (int)grid.endPosition.x;
								int y = (int)grid.endPosition.y;
								
								grid.grid[x,y].Destroy();
								grid.grid[x,y] = null;
							}
							
								if(grid.grid[(int)position.x,(int)position.y]!=null)
									grid.grid[(int)position.x,(int)position.y].Destroy();
									// New ends are created locked.
									grid.grid[(int)position.x,(int)position.y] = new EndPos(position,true);
									grid.endPosition = position;

							controller.GridCheck();
							
							break;
					}
				}
			}

			/// <summary>
			/// Unity calls this each frame the pointer is over the tile, so dragging with the right
			/// button held erases the filled tiles it passes.
			/// </summary>
			void OnMouseOver()
			{
				if(Input.GetMouseButton(1)&&grid.grid[(int)position.x,(int)position.y]!=null)
				{
						 grid.grid[(int)position.x,(int)position.y].Destroy();
						 grid.grid[(int)position.x,(int)position.y] = null;
					
						 controller.GridCheck();
				}
			}
	}
}
