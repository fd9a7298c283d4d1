using UnityEngine;
using LitJson;

namespace Games.Synapse
{
	/// <summary>
	/// Sits on the "Plane" object. Holds the cells of the current level, read from the
	/// TextAsset "Synapse/Levels" (a JSON array of levels: width, height, start, end,
	/// minimumMoves, minimumTime and cells as [type, x, y, ...]), the neuron sphere and its
	/// position, and passes the arrow keys to the controller.
	/// </summary>
	public class gridScript : MonoBehaviour
	{
		public int width;
		public int height;
		public Cell[,] grid;

		public Vector2 startPosition;
		public Vector2 endPosition;
		public Vector2 neuronActualPosition;

		public GameObject neuronSphere;

		public int minimumMoves;
		public int minimumTime;

		controllerScript controller;
		JsonData levels;

		void Awake()
		{
			levels = JsonMapper.ToObject(Resources.Load<TextAsset>("Synapse/Levels").text);
			if (neuronSphere == null)
			{
				neuronSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				neuronSphere.name = "NeuronSphere";
				neuronSphere.GetComponent<Collider>().enabled = false;
				neuronSphere.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
				neuronSphere.GetComponent<MeshRenderer>().enabled = false;
			}
			grid = new Cell[0, 0];
		}

		void Update()
		{
			if (controller == null)
			{
				controller = GameObject.Find("Main Camera").GetComponent<controllerScript>();
			}
			if (!controller.gameInitialized)
			{
				return;
			}
			KeyCode[] arrows = { KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow };
			foreach (KeyCode k in arrows)
			{
				if (Input.GetKeyDown(k))
				{
					controller.ArrowPressed(k);
				}
			}
		}

		/// <summary>
		/// Builds the cells of the controller's current level, places the neuron on the start and
		/// shows it.
		/// </summary>
		public void DefineCells()
		{
			controller = GameObject.Find("Main Camera").GetComponent<controllerScript>();
			JsonData level = levels[controller.currentLevel];
			width = (int)level["width"];
			height = (int)level["height"];
			minimumMoves = (int)level["minimumMoves"];
			minimumTime = (int)level["minimumTime"];
			grid = new Cell[width, height];

			JsonData cells = level["cells"];
			for (int i = 0; i < cells.Count; i++)
			{
				JsonData c = cells[i];
				Vector2 pos = new Vector2((int)c[1], (int)c[2]);
				Cell cell = null;
				switch ((string)c[0])
				{
					case "Blocker":
						cell = new Blocker(pos);
						break;
					case "Key":
						cell = new Key(pos);
						break;
					case "Deflector":
						cell = new Deflector(pos, (Deflector.facingDirection)System.Enum.Parse(typeof(Deflector.facingDirection), (string)c[3]));
						break;
					case "RotatingDeflector":
						cell = new RotatingDeflector(pos,
							(RotatingDeflector.facingDirection)System.Enum.Parse(typeof(RotatingDeflector.facingDirection), (string)c[3]),
							(RotatingDeflector.rotatingDirection)System.Enum.Parse(typeof(RotatingDeflector.rotatingDirection), (string)c[4]));
						break;
					case "Teleport":
						cell = new Teleport(pos, new Vector2((int)c[3], (int)c[4]), (Teleport.Colour)System.Enum.Parse(typeof(Teleport.Colour), (string)c[5]));
						break;
				}
				grid[(int)pos.x, (int)pos.y] = cell;
			}

			startPosition = new Vector2((int)level["start"][0], (int)level["start"][1]);
			endPosition = new Vector2((int)level["end"][0], (int)level["end"][1]);
			grid[(int)startPosition.x, (int)startPosition.y] = new StartPos(startPosition);
			// The exit stays locked while any key is left to collect.
			grid[(int)endPosition.x, (int)endPosition.y] = new EndPos(endPosition, Key.numberOfKeys > 0);

			SetNeutronPosition(startPosition);
			neuronSphere.GetComponent<MeshRenderer>().enabled = true;
		}

		public Cell getGridCell(Vector2 position)
		{
			int x = (int)position.x;
			int y = (int)position.y;
			if (x < 0 || y < 0 || x >= width || y >= height)
			{
				return null;
			}
			return grid[x, y];
		}

		public void SetNeutronPosition(Vector2 position)
		{
			neuronActualPosition = position;
			PlaceSphere();
		}

		// Moves by direction times the controller's speed for this frame.
		public void MoveNeutron(Vector2 direction)
		{
			neuronActualPosition += direction * Time.deltaTime * controller.speed;
			PlaceSphere();
		}

		public Vector2 GetNeuronPosition()
		{
			return neuronActualPosition;
		}

		void PlaceSphere()
		{
			neuronSphere.transform.position = new Vector3(neuronActualPosition.x - width / 2 + 0.5f, neuronActualPosition.y - height / 2 + 0.5f, -0.5f);
		}

		// The gold time of every level, in level order.
		public int[] ReadTimesFromJson()
		{
			int[] times = new int[levels.Count];
			for (int i = 0; i < levels.Count; i++)
			{
				times[i] = (int)levels[i]["minimumTime"];
			}
			return times;
		}
	}
}
