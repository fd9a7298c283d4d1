using UnityEngine;
using System.Collections.Generic;

namespace Games.BlockPairs
{
    /// <summary>
    /// Sits on the main camera beside the games menu. Builds the grid on first use, loads levels
    /// into it, keeps the pair score and reports the finished grid to the menu with
    /// LevelComplete.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        // Cube template; it needs a child named "CubeBack" whose renderer shows the cube type.
        public GameObject Cube;

        // One material per cube type, in CubeType order.
        public List<Material> materials;

        public GS gameState;

        public int difficulty;

        public Levels levels;

        private GameGrid grid;

        private int scores;

        private int current_level;

        private AudioClip positive;
        private AudioClip negative;
        private AudioClip rotate;

        void Awake()
        {
            levels = new Levels();
        }

        void Start()
        {
            positive = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
            negative = Resources.Load("Audio/GamesShared/Negative") as AudioClip;
            rotate = Resources.Load("Audio/GamesShared/StoneDrag1") as AudioClip;
        }

        // Finds a child of any depth by name; null when there is none.
        public static GameObject getChildGameObject(GameObject fromGameObject, string withName)
        {
            foreach (Transform child in fromGameObject.transform)
            {
                if (child.name == withName)
                {
                    return child.gameObject;
                }
                GameObject found = getChildGameObject(child.gameObject, withName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        // difficulty is 0, 1 or 2; gameLevel is the 1-based number in that difficulty's list.
        public void StartGame(int difficulty, int gameLevel)
        {
            gameState = GS.GamePlay;
            this.difficulty = difficulty;
            current_level = gameLevel;
            LoadLevel(current_level);
        }

        void LoadLevel(int number)
        {
            List<BlockPairsLevel> list = levels.levels_easy;
            if (difficulty == 1)
            {
                list = levels.levels_medium;
            }
            else if (difficulty == 2)
            {
                list = levels.levels_hard;
            }

            if (grid == null)
            {
                GridFactory();
            }
            HideAndDisableAll();
            grid.Resume();
            grid.UpdateGrid(list[number - 1], 0, 1);
        }

        private void GridFactory()
        {
            if (Cube == null)
            {
                Cube = CubeFactory();
            }

            List<CubeType> types = new List<CubeType>();
            foreach (CubeType t in System.Enum.GetValues(typeof(CubeType)))
            {
                types.Add(t);
            }

            if (materials == null || materials.Count < types.Count)
            {
                materials = new List<Material>();
                foreach (CubeType t in types)
                {
                    Material m = new Material(Shader.Find("Unlit/Texture"));
                    m.name = t.ToString();
                    materials.Add(m);
                }
            }

            GameObject gridHolder = new GameObject();
            gridHolder.name = "gridHolder";

            GameObject go = new GameObject();
            go.name = "gridComponent";
            go.transform.parent = gridHolder.transform;

            grid = go.AddComponent<GameGrid>();
            grid.myGM = this;
            grid.gridHolder = gridHolder;
            grid.setMaterials(materials, types, Cube);
        }

        // Builds the cube template when none is given: a cube with a quad "CubeBack" on the face
        // that turns to the camera when the cube flips.
        private GameObject CubeFactory()
        {
            GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.name = "Cube";
            GameObject back = GameObject.CreatePrimitive(PrimitiveType.Quad);
            back.name = "CubeBack";
            back.GetComponent<Collider>().enabled = false;
            back.transform.parent = cube.transform;
            back.transform.localPosition = new Vector3(0, 0, 0.51f);
            back.transform.localEulerAngles = new Vector3(0, 180, 0);
            cube.SetActive(false);
            return cube;
        }

        public void HideAndDisableAll()
        {
            StopAllCoroutines();
            if (grid != null && grid.gridBG != null)
            {
                grid.Terminate();
            }
        }

        public void GridScore(int s)
        {
            scores += s;
        }

        // Called once every pair of the grid is found, with the grid's 0 to 100 result.
        public void GridComplete(int percentage)
        {
            grid.DisableGrid();
            Debug.Log("Block Pairs level " + current_level + " complete with " + percentage + "%, score " + scores);
            GameObject.FindGameObjectWithTag("MainCamera").BroadcastMessage("LevelComplete", percentage, SendMessageOptions.DontRequireReceiver);
        }

        public void SoundRotate()
        {
            PlaySound(rotate);
        }

        public void SoundSuccess()
        {
            PlaySound(positive);
        }

        public void SoundFailure()
        {
            PlaySound(negative);
        }

        void PlaySound(AudioClip clip)
        {
            if (MenuScreen.sndManager)
            {
                MenuScreen.sndManager.PlayOneShotSound(clip, true);
            }
        }
    }
}
