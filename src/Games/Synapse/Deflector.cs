/*
 * A fixed diagonal mirror cell on the grid. Its facing names the two open sides: ne accepts a
 * neuron moving down or left and sends it right or up, and IsCrossable rejects the other two
 * incoming directions. Cross writes the new heading to controller.neuronMovement; NeedToSkip
 * reports whether either exit side leads off the grid or into a cell that refuses entry. Rotate
 * and UpdateModel keep the quad's texture matched to the facing.
 */
using UnityEngine;

namespace Games.Synapse
{
	public class Deflector : Cell, ICrossable
	{
			public facingDirection direction;

			/// <summary>
			/// Quad cloned from controller.quad that draws this mirror; Destroy removes it.
			/// </summary>
			GameObject obj;
			
			controllerScript controller;
			gridScript grid;
		
			public Deflector(Vector2 position,facingDirection newDirection)
			{
					controller = GameObject.Find ("Main Camera").GetComponent<controllerScript> ();
					grid = GameObject.Find ("Plane").GetComponent<gridScript> ();
					direction = newDirection;
					 
					obj = Object.Instantiate(controller.quad);
					obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.75f,0);
					// Centres the grid on the world origin: with a width of 10, column 0 lands at
					// 0 - 5 + 0.5 = -4.5 and column 9 at 4.5.
					obj.transform.position = new Vector3(position.x - grid.width/2 + 0.5f,position.y - grid.height/2 + 0.5f);
					obj.isStatic = true;
				
				
					// Replaces the offset set above with the tile for the requested facing.
					UpdateModel();
				
					this.position = position;
					 
			}
			
			public enum facingDirection
			{
				ne,se,sw,nw
			}
			
				/// <summary>
				/// Blocks a neuron moving into a closed side. For ne, moving up hits the closed
				/// south face and moving right hits the closed west face, so both return false;
				/// moving down or left returns true.
				/// </summary>
				public override bool IsCrossable(Vector2 position,Vector2 incomingDir)
				{

					if(incomingDir == Vector2.up)
					{
						if(direction == facingDirection.ne || direction == facingDirection.nw)
						{
							return false;
						}
					}
					
					if(incomingDir == -Vector2.up)
					{
						if(direction == facingDirection.se || direction == facingDirection.sw)
						{
							return false;
						}
					}
					
					if(incomingDir == Vector2.right)
					{
						if(direction == facingDirection.ne || direction == facingDirection.se)
						{
							return false;
						}
					}
					
					if(incomingDir == -Vector2.right)
					{
						if(direction == facingDirection.nw || direction == facingDirection.sw)
						{
							return false;
						}
					}
					
					return true;
					 
				}
				
				public override void Cross (Vector2 position, Vector2 incomingDir)
				{
					// This local shadows the direction field, which the switch reads through
					// this.direction.
					Vector2 direction = new Vector2();
					
					switch(this.direction)
					{
						case facingDirection.ne:
							// An ne mirror turns a downward neuron right; every other heading,
							// such as moving left, becomes up.
							if(incomingDir == -Vector2.up){direction = Vector2.right;}
							else{direction = Vector2.up;}
							break;
						case facingDirection.nw:
							if(incomingDir == -Vector2.up){direction = -Vector2.right;}
							else{direction = Vector2.up;}
							break;
						case facingDirection.se:
							if(incomingDir == Vector2.up){direction = Vector2.right;}
							else{direction = -Vector2.up;}
							break;	
						case facingDirection.sw:
							if(incomingDir == Vector2.up){direction = -Vector2.right;}
							else{direction = -Vector2.up;}
							break;
					}

					controller.neuronMovement = direction;
					controller.PlaySoundSwish();
				}

				public override void Destroy ()
				{
					Object.Destroy(obj);
				}

				public void Rotate ()
				{
					// Steps clockwise through the enum: ne 0, se 1, sw 2, nw 3, and (3 + 1) % 4
					// wraps nw back to ne.
					direction = (facingDirection)((int)(((int)direction + 1)%4));
					UpdateModel();				
				}
				
				/// <summary>
				/// True when either exit of the current facing is blocked: the neighbour lies past
				/// the grid edge or holds a cell whose IsCrossable refuses the heading the neuron
				/// would leave with. Only the edge an exit can cross is tested, since the mirror
				/// itself lies inside the grid. Empty neighbours count as open.
				/// </summary>
				public bool NeedToSkip()
				{
					bool needToSkip = false;
					
					if(direction == facingDirection.ne)
					{
					if((position + Vector2.up).y>=grid.height)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position + Vector2.up)!=null)
					if(!grid.getGridCell(position + Vector2.up).IsCrossable((position + Vector2.up), Vector2.up))
					{
						needToSkip = true;
					}
					
					if((position + Vector2.right).x>=grid.width)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position + Vector2.right)!=null)
					if(!grid.getGridCell(position + Vector2.right).IsCrossable((position + Vector2.right), Vector2.right))
					{
						needToSkip = true;
					}
		
		
					}
					else if(direction == facingDirection.se)
					{	
					if((position - Vector2.up).y<0)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position - Vector2.up)!=null)
					if(!grid.getGridCell(position - Vector2.up).IsCrossable((position - Vector2.up), -Vector2.up))
					{
						needToSkip = true;
					}
					
					if((position + Vector2.right).x>=grid.width)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position + Vector2.right)!=null)
					if(!grid.getGridCell(position + Vector2.right).IsCrossable((position + Vector2.right), Vector2.right))
					{
						needToSkip = true;
					}
					
					}
					else if(direction == facingDirection.nw)
					{
					if((position + Vector2.up).y>=grid.height)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position + Vector2.up)!=null)
					if(!grid.getGridCell(position + Vector2.up).IsCrossable((position + Vector2.up), Vector2.up))
					{
						needToSkip = true;
					}
					
					if((position - Vector2.right).x<0)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position - Vector2.right)!=null)
					if(!grid.getGridCell(position - Vector2.right).IsCrossable((position - Vector2.right), -Vector2.right))
					{
						needToSkip = true;
					}
					}
					else if(direction == facingDirection.sw)
					{
					if((position - Vector2.up).y<0)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position - Vector2.up)!=null)
					if(!grid.getGridCell(position - Vector2.up).IsCrossable((position - Vector2.up), -Vector2.up))
					{
						needToSkip = true;
					}
					
					if((position - Vector2.right).x<0)
					{
						needToSkip = true;
					}
					else if(grid.getGridCell(position - Vector2.right)!=null)
					if(!grid.getGridCell(position - Vector2.right).IsCrossable((position - Vector2.right), -Vector2.right))
					{
						needToSkip = true;
					}
					}
					
					return needToSkip;
				}
				
				/// <summary>
				/// Picks a quarter-size tile from the texture atlas and mirrors it with negative
				/// scale. sw shows u 0.75 to 1 and v 0 to 0.25; se starts at u 1 with scale -0.25,
				/// flipping that tile horizontally; nw flips it vertically and ne both ways.
				/// </summary>
				void UpdateModel ()
				{
					if(direction == facingDirection.sw)
					{
						obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.75f,0);
						obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.25f,0.25f);
					}
					
					if (direction == facingDirection.nw)
					{
						obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0.75f,0.25f);
						obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(0.25f,-0.25f);		
					}
					
					if (direction == facingDirection.se)
					{
						obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1,0);
						obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(-0.25f,0.25f);
					}
					
					if (direction == facingDirection.ne)
					{
						obj.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1,0.25f);
						obj.GetComponent<Renderer>().material.mainTextureScale = new Vector2(-0.25f,-0.25f);
					}
				}
	}
}
