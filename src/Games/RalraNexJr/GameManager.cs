using UnityEngine;

namespace Games.RalraNexJr
{
    /// <summary>
    /// Sits on the main camera beside the junior games menu. Reads the level lists, builds the
    /// grid and loads the chosen level into it.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        // Text shown by the level editor and what it last exported.
        public static string message = string.Empty;
        public static string clipBoard = string.Empty;

        public GS gameState;

        // The level lists, a JSON array of level strings each. Empty fields are read from
        // Resources/RalraNexJr/JSON.
        public TextAsset file_5x5;
        public TextAsset file_6x6;
        public TextAsset file_7x7;
        public TextAsset file_8x8;
        public TextAsset file_9x9;
        public TextAsset file_12x12;

        private Levels levels;
        private GameGrid grid;
        private AudioClip selectLine;
        private AudioClip lineComplete;

        void Start()
        {
            selectLine = Resources.Load("Audio/GamesShared/Swish1") as AudioClip;
            lineComplete = Resources.Load("Audio/GamesShared/Win1") as AudioClip;
        }

        private TextAsset LevelFile(TextAsset file, string size)
        {
            return file != null ? file : Resources.Load<TextAsset>("RalraNexJr/JSON/levels_grid_" + size);
        }

        /// <summary>
        /// difficulty is the code 0 to 5 (5x5, 6x6, 7x7, 8x8, 9x9, 12x12) and level the 1-based
        /// number in that list.
        /// </summary>
        public void StartGame(int difficulty, int level)
        {
            if (levels == null)
            {
                file_5x5 = LevelFile(file_5x5, "5x5");
                file_6x6 = LevelFile(file_6x6, "6x6");
                file_7x7 = LevelFile(file_7x7, "7x7");
                file_8x8 = LevelFile(file_8x8, "8x8");
                file_9x9 = LevelFile(file_9x9, "9x9");
                file_12x12 = LevelFile(file_12x12, "12x12");
                levels = new Levels(this);
            }

            MSGrid map = levels.GetLevelByDifficulty(difficulty, level - 1);
            if (map == null)
            {
                return;
            }

            if (grid == null)
            {
                GameObject go = new GameObject();
                go.name = "Grid";
                grid = go.AddComponent<GameGrid>();
                grid.myGM = this;
                grid.gridHolder = go;
            }

            HideAndDisableAll();
            gameState = GS.GamePlay;
            grid.Resume();
            grid.UpdateGrid(map);
        }

        public void HideAndDisableAll()
        {
            if (grid != null)
            {
                grid.Terminate();
                grid.HideAndDisable();
            }
        }

        public void SoundSelectLine()
        {
            PlaySound(selectLine);
        }

        public void SoundLineComplete()
        {
            PlaySound(lineComplete);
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
