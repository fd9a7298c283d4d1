/*
 * Holds RalraNexJr level layouts as lists of strings, one per grid size, loaded from the
 * GameManager's six JSON TextAssets when the object is built. GetLevelByDifficulty turns a
 * difficulty index and a level index into an MSGrid sized for that list. SaveLevel overwrites one
 * entry in memory and writes the whole list back to a JSON text file. Both methods map difficulty
 * 0 to 5 onto the 5x5, 6x6, 7x7, 8x8, 9x9 and 12x12 lists in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Threading;
using LitJson;

namespace Games.RalraNexJr {
    /// <summary>
    /// Holds the RalraNexJr level layouts as strings, one list per grid size. The list a level
    /// comes from sets the grid width and height it is built with.
    /// </summary>
    public class Levels {

        public List<string> levels_grid5x5;
        public List<string> levels_grid6x6;
        public List<string> levels_grid7x7;
        public List<string> levels_grid8x8;
        public List<string> levels_grid9x9;
        public List<string> levels_grid12x12;

        private int width_thread;
        private int height_thread;
        private int colors_thread;
        private int count_thread;
        private int grid_thread_gen;
        private List<Thread> thread_list;
        private List<List<int>> color_sequences;
        private int total_attempts;

        private GameManager my_manager;

		/// <summary>
		/// All six file fields of the manager are read here in turn, so every list is set before
		/// any lookup runs.
		/// </summary>
		public Levels(GameManager manager)
        {
            my_manager = manager;
            ReadFromVariable(ref levels_grid5x5, my_manager.file_5x5);
            ReadFromVariable(ref levels_grid6x6, my_manager.file_6x6);
            ReadFromVariable(ref levels_grid7x7, my_manager.file_7x7);
            ReadFromVariable(ref levels_grid8x8, my_manager.file_8x8);
            ReadFromVariable(ref levels_grid9x9, my_manager.file_9x9);
            ReadFromVariable(ref levels_grid12x12, my_manager.file_12x12);
        }

        /// <summary>
        /// Parses the TextAsset's text as a JSON array and casts each element to a string. A fresh
        /// list is built and then assigned through ref, so the target field is replaced rather than
        /// added to. An empty JSON array yields an empty list.
        /// </summary>
        public void ReadFromVariable(ref List<string> levels_array, TextAsset data)
        {
            JsonData json_data = JsonMapper.ToObject(data.ToString());
            List<string> read_levels_array = new List<string>();
            for (int i = 0; i < json_data.Count; i++)
            {
                read_levels_array.Add((string)json_data[i]);
            }
            levels_array = read_levels_array;
        }

        /// <summary>
        /// Unlike ReadFromVariable, this appends to the list it is given, so the list must already
        /// exist. It reads file_name exactly as given from Resources/RalraNexJr/JSON under the data
        /// path.
        /// </summary>
        public void ReadToFileArray(ref List<string> levels_array, string file_name)
        {
            string path = Application.dataPath + "/Resources/RalraNexJr/JSON/" + file_name;
            StreamReader sr = new StreamReader(path);

            string text_data = sr.ReadToEnd();
            JsonData json_data = JsonMapper.ToObject(text_data);
            for (int i = 0; i < json_data.Count; i++)
            {
                levels_array.Add((string)json_data[i]);
            }
        }

        /// <summary>
        /// The list changed here is the same object as the field, so a later GetLevelByDifficulty
        /// call sees the new layout even before the file is read again.
        /// </summary>
        public void SaveLevel(int difficulty, int level_num, string level)
        {
            List<string> levels_array = null;
            string file_name = string.Empty;

            switch (difficulty)
            {
                case 0:
                    levels_array = levels_grid5x5;
                    file_name = "levels_grid_5x5";
                    break;
                case 1:
                    levels_array = levels_grid6x6;
                    file_name = "levels_grid_6x6";
                    break;
                case 2:
                    levels_array = levels_grid7x7;
                    file_name = "levels_grid_7x7";
                    break;
                case 3:
                    levels_array = levels_grid8x8;
                    file_name = "levels_grid_8x8";
                    break;
                case 4:
                    levels_array = levels_grid9x9;
                    file_name = "levels_grid_9x9";
                    break;
                case 5:
                    levels_array = levels_grid12x12;
                    file_name = "levels_grid_12x12";
                    break;
            }

            // level_num must already be an index in the list, because the List indexer replaces an
            // entry and cannot add one.
            levels_array[level_num] = level;

            string contents = JsonMapper.ToJson(levels_array);

            // The file is written under Application.dataPath with a .txt extension. This folder
            // differs from the RalraNexJr/JSON folder that ReadToFileArray reads.
            string path = Application.dataPath + "/Resources/JSON/" + file_name + ".txt";
            Debug.Log(Application.persistentDataPath);
            // A StreamWriter built from a path replaces any existing file, so afterwards the file
            // holds only this serialized list.
            TextWriter tw = new StreamWriter(path);

            tw.WriteLine(contents);
            tw.Close();
        }

        /// <summary>
        /// Example: difficulty 3 and level 0 build an 8x8 grid from the first string of
        /// levels_grid8x8.
        /// </summary>
        public MSGrid GetLevelByDifficulty(int difficulty, int level)
        {
            List<string> levels_array = levels_grid5x5;
            int width = 0;
            int height = 0;
            switch (difficulty)
            {
                case 0:
                    levels_array = levels_grid5x5;
                    width = 5;
                    height = 5;
                    break;
                case 1:
                    levels_array = levels_grid6x6;
                    width = 6;
                    height = 6;
                    break;
                case 2:
                    levels_array = levels_grid7x7;
                    width = 7;
                    height = 7;
                    break;
                case 3:
                    levels_array = levels_grid8x8;
                    width = 8;
                    height = 8;
                    break;
                case 4:
                    levels_array = levels_grid9x9;
                    width = 9;
                    height = 9;
                    break;
                case 5:
                    levels_array = levels_grid12x12;
                    width = 12;
                    height = 12;
                    break;
            }

            // The null test comes first so Count is never read on a missing list. Any out-of-range
            // level returns null instead of throwing.
            if (levels_array == null || level >= levels_array.Count || level < 0)
            {
                return null;
            }
            else
            {
                Debug.Log(levels_array[level]);
                // The grid is created at the list's size before the string is imported into it.
                MSGrid grid = new MSGrid(width, height);
                grid.ImportFromString(levels_array[level]);
                return grid;
            }
        }

        /// <summary>
        /// No bounds check is made here, so level must be a valid index into levels_grid6x6.
        /// </summary>
        public MSGrid GetLevel(int level, int width, int height)
        {
            MSGrid grid = new MSGrid(width, height);
            grid.ImportFromString(levels_grid6x6[level]);
            grid.Print();
            return grid;
        }

        /// <summary>
        /// Linear scan that returns true on the first match. An empty list returns false.
        /// </summary>
        private bool hasInt(List<int> scenario, int value)
        {
            foreach(int num in scenario){
                if(num == value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds one line with each number followed by a space and logs it. An empty list logs an
        /// empty string.
        /// </summary>
        private void PrintSequence(List<int> sequence)
        {
            string line = string.Empty;
            foreach(int num in sequence)
            {
                line += (num + " ");
            }
            Debug.Log(line);
        }
    }
}
