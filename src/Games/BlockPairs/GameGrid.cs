using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Games.BlockPairs
{
    /// <summary>
    /// Scritp that contains behaviour and logic of the grid of tiles
    /// </summary>
    public class GameGrid : MonoBehaviour
    {
        // Enums that will indicate the rotation type
        private const int ROTATE_LEFT = 3;
        private const int ROTATE_RIGHT = 4;        

        private List<GameBlock> all_blocks;
        private List<GameBlock> level_blocks;       

        private BlockPairsLevel cLevel;        

        private GameBlock lastOpen;

        private GameObject animatedCube;

        private bool level_completed;
        private string text_win_loose;

        public GameManager myGM;        

        // Indicates if Grid is Rotating
        public bool isRotating = false;
        // Indicates the rotation type
        public int rotationType;
        // This is for rotating
        private float rotation_target;
        private float rotation_value;
        private int c_rotation;

        public GameObject gridHolder;

        public int fps_counter;

        private List<Material> materials;
        private List<CubeType> cube_types;

        private int total_pairs;
        private int total_paired;

        private GameObject Cube;
        private int scored;

        public GameObject gridBG;

        public bool paused;

        private bool playSuccess;

        void Start()
        {            
        }                 
        
        
        public void setMaterials(List<Material> m, List<CubeType> c, GameObject cube)
        {

            // all_blocks is created and filled only here. UpdateGrid, HideAndDisable and the other
            // block loops need this method to have run first.
            all_blocks = new List<GameBlock>();

            // We store all textures
            materials = m;

            // We store all cuebs types
            cube_types = c;

            // The Unity Object
            Cube = cube;
            

            // We build all objects
            BuildCubes();
        }

        
        // Funtion to update the grid dimentions
        // Difficulty is our representation of type of level
        // This will vary between 0,1,2
        public void UpdateGrid(BlockPairsLevel level, int num_grid, int total_grids)
        {
            

            // We have not openned any tile
            lastOpen = null;

            // Create background in in Scene is not existing
            if(gridBG == null)
            {
                // The background quad is created once and reused. Later levels only move, scale
                // and reactivate it.
                gridBG = GameObject.CreatePrimitive(PrimitiveType.Quad);                

                Texture2D mGrid = Resources.Load<Texture2D>("Brain-Pairs/Textures/grid_bg");

                // We add proper parent of grid BG       
                gridBG.transform.parent = gridHolder.transform;

                // We load grid BG texture
                gridBG.GetComponent<Renderer>().material.mainTexture = mGrid;

                // We need Unlit/Transparent material so we can see things over it
                gridBG.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                gridBG.GetComponent<Renderer>().material.color = Color.white;
            }


            // Store level properties in current level
            cLevel = level;

            // We hide and disable all blocks
            HideAndDisable();

            // We decide wich blocks to use in this level
            GenerateBoardLogic(cLevel.width * cLevel.height);

            // Integer division: an odd area drops the leftover block. That block can never pair,
            // so GridComplete is only reachable for even areas.
            total_pairs = (cLevel.width * cLevel.height) / 2;
            total_paired = 0;


            // We calculate the tota space
            float x_offset  = (1f * (float)cLevel.width ) + (0.2f * ((float)cLevel.width -1) );
            float y_offset = (1f * (float)cLevel.height) + (0.2f * ((float)cLevel.height - 1));

            
            gridBG.transform.localPosition = new Vector3(0f, 0f);

            // We will use this to fill first x,y for thevgrid
            int current_position = 0;
            for (int i=0; i < cLevel.width; i++)
            { 
                for(int j=0; j < cLevel.height; j++)
                {
                    
                    // Get Block
                    GameBlock mBlock = level_blocks[current_position];

                    // Set Position of cube
                    float pos_x = 1f * (float)i + (0.2f * (float)i) - (x_offset / 2f) + 0.5f;
                    float pos_y = 1f * (float)j + (0.2f * (float)j) - (y_offset / 2f) + 0.5f;
                    mBlock.transform.localPosition = new Vector3(pos_x, pos_y, -1);
                    // Rotation is cleared because blocks come back from earlier levels possibly
                    // still turned.
                    mBlock.transform.localEulerAngles = Vector3.zero;

                    // Clickable = false
                    mBlock.can_click = false;
                    // Paired = false
                    mBlock.paired = false;

                    // Set position in Grid
                    mBlock.grid_x = i;
                    mBlock.grid_y = j;

                    // Set to True
                    mBlock.gameObject.SetActive(true);

                    // We reset shadow at begining
                    mBlock.ResetShadow();

                    mBlock.myGrid = this;

                    // Increment current position
                    current_position += 1;
                }
            }            

            

            // If the shape is not rectangle then we need to modify the shape
            if(cLevel.shape != BlockPairsLevel.Shape.none)
            {
                // FIX POSITION OF CUBES BASE ON SHAPE

                // Number of blokcs to use
                int numberOfBlocks = cLevel.width * cLevel.height;

                // We calculate the tota space
                x_offset = (1f * (float)GetShapeSize(numberOfBlocks, cLevel.shape)[0]) + (0.2f * ((float)GetShapeSize(numberOfBlocks, cLevel.shape)[0] - 1));
                y_offset = (1f * (float)GetShapeSize(numberOfBlocks, cLevel.shape)[1]) + (0.2f * ((float)GetShapeSize(numberOfBlocks, cLevel.shape)[1] - 1));
                

                // Each call to GetPositionsInShape rebuilds the whole position array, so this loop
                // and the offset lines above build it once per block and four more times. Hoisting
                // the array out of the loop gives the same result.
                for (int i=0; i<numberOfBlocks; i++)
                {

                    // Get Block
                    GameBlock mBlock = level_blocks[i];

                    // Get Position for cube acording to shape
                    Vector2 mPosition = GetPositionsInShape(numberOfBlocks, cLevel.shape)[i];

                    // Set Position of cube
                    float pos_x = 1f * (float)mPosition.x + (0.2f * mPosition.x) - (x_offset / 2f) + 0.5f;
                    // The extra -0.4 shifts shaped formations down. The background is shifted by
                    // the same -0.4 below, so the two stay aligned.
                    float pos_y = 1f * (float)mPosition.y + (0.2f * mPosition.y) - (y_offset / 2f) + 0.5f - 0.4f;
                    mBlock.transform.localPosition = new Vector3(pos_x, pos_y, -1);

                    // We reset shadow at begining
                    mBlock.ResetShadow();
                }



                // We modify the position of grid so the formation is well behaved
                gridBG.transform.localPosition = gridBG.transform.localPosition + new Vector3(0f, -0.4f, 0f);                

            }

            // We set the Gridbackground
            gridBG.transform.localScale = new Vector3( x_offset + 0.6f, y_offset + 0.6f, 1f);

            // We set bg active
            gridBG.gameObject.SetActive(true);

            // We enable completely the grid so the player can interact
            EnableVisibleBlocks();
        }

        public void Pause()
        {
            Debug.Log("Grid pause called !");
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }
        
        // Function we use to enable the interaction with ALL VISIBLE in grid
        public void EnableVisibleBlocks()
        {

            foreach (GameBlock mBlock in all_blocks)
            {
                if (mBlock.gameObject.activeSelf == true)
                {
                    mBlock.can_click = true;
                }
            }
        }      
        
        // Function we use to enable the interaction with ALL VISIBLE in grid
        public void EnableVisibleNotPaired()
        {

            foreach (GameBlock mBlock in all_blocks)
            {
                if (mBlock.gameObject.activeSelf == true && mBlock.paired == false)
                {
                    mBlock.can_click = true;
                }
            }
        }

        // Function that inicates that we can evaluated last click with this new on
        public void StartPairCheck(GameBlock block)
        {            
            // The coroutine is started by name so Terminate can stop it by name. StopCoroutine
            // with a string only stops coroutines started this way.
            StartCoroutine("OpenTile",block);
            // Play SOUND HERE
            myGM.SoundRotate();            
        }

        
        public IEnumerator OpenTile(GameBlock block)
        {
            // We Disable clicking cube while we wait for the next step
            block.can_click = false;

            // Check if there is already an element in last open
            if (lastOpen != null){

                // We evaluate if cubes are the same type
                if (lastOpen.cube_type == block.cube_type){

                    // Mark current tile as paired so it can't be interacted again
                    lastOpen.paired = true;
                    
                    // Mark last open tile as paired so it can't be interacted again
                    block.paired = true;                    

                    // Get ammount of scored
                    scored = CalcScore(lastOpen.clicks, block.clicks);                   
                    

                    // Add Score to Total this grid
                    myGM.GridScore(scored);

                    // We add one more to total paired
                    total_paired++;

                    // We assume the paired bool so we can play the sound at end of function
                    playSuccess = true;

                    // Check if it is last paired
                    if(total_paired >= total_pairs)
                    {
                        yield return new WaitForSeconds(0.3f);

                        // Level Completed Play Reward Here
                        myGM.GridComplete(GridPercentage());                                                
                    }

                    // Clearing lastOpen makes the next tap start a fresh pair.
                    lastOpen = null;
                }
                else
                {
                    // Are not the same => reset and open this one                    
                    
                    // Disable Grid From Clicking                    
                    DisableGrid();

                    // Wait so user can see cubes openned
                    yield return new WaitForSeconds(0.3f);

                    // Play Failed sound
                    myGM.SoundFailure();

                    // lastOpen is left set here on purpose. FlipBackLastBlocks still needs it to
                    // flip the first block back, and clears it afterwards.
                    StartCoroutine("FlipBackLastBlocks", block);                    

                    
                }
                
            }else
            {
                // There is no cube opened 
                lastOpen = block;                
            }

            // We cathc until time is done
            yield return new WaitForSeconds(0f);
            
            // We check if was paired to play the sound
            if(playSuccess == true)
            {
                // If paired play sound
                myGM.SoundSuccess();

                // We reset paired
                playSuccess = false;
            }
        }

        IEnumerator FlipBackLastBlocks(GameBlock block)
        {
            // Wait so user can see cubes openned
            yield return new WaitForSeconds(0.4f);

            // Now we flip back cubes
            lastOpen.FlipBack();
            block.FlipBack();                    

            // Play sound as they are flippig back
            myGM.SoundRotate();
            
            // last open if empty now
            lastOpen = null;


            // Clicks are re-enabled only after the flip-back time, so players cannot open blocks
            // that are still turning.
            yield return new WaitForSeconds(0.6f);

            // Enable Grid After everything is closed for being looked
            EnableVisibleNotPaired();
        }


        public void DisableGrid()
        {

            Debug.Log("disable grid !");

            foreach (GameBlock mBlock in all_blocks){

                // Now we disable all possible interactions
                mBlock.can_click = false;
            }
        }      

        public void Terminate()
        {
            // First we need to ensure ALL couritines are stopped
            StopCoroutine("OpenTile");
            StopCoroutine("FlipBackLastBlocks");

            // Now we Hide and disable blocks in grid
            HideAndDisable();
        }

        public void FlipBackAllFlipped(){

            // PRevent missing flip when rotating
            foreach (GameBlock mBlock in all_blocks){

                // Only active, flipped blocks are touched, so blocks hidden from earlier levels
                // are left alone.
                if(mBlock.gameObject.activeSelf == true && mBlock.flipped == true)
                {
                    mBlock.FlipBack();
                }
            }            
        }

        public void ResetAllFlipped()
        {
            // This is when we need to flip fast
            // PRevent missing flip when rotating
            foreach (GameBlock mBlock in all_blocks)
            {
                if (mBlock.gameObject.activeSelf == true && mBlock.flipped == true)
                {
                    // Reset is used instead of FlipBack here when blocks must return at once,
                    // without the flip animation.
                    mBlock.Reset();
                }
            }
        }

        public void HideAndDisable()
        {            
            // Now we disable all possible interactions
            foreach (GameBlock mBlock in all_blocks){

                // Every block is hidden, not just this level's. UpdateGrid then reactivates only
                // the ones it places.
                mBlock.gameObject.SetActive(false);

                // we need to also reset flipped status
                mBlock.Reset();
            }

            // gridBG must already exist here. On the first UpdateGrid it is created before
            // HideAndDisable is called.
            gridBG.gameObject.SetActive(false);
        }

        /* HERE AND BELOW THIS ARE ONLY DEV FUCTIONS */
        private void PrintSolution()
        {
        }

        // Aux functions used to print in  Log
        private void PrintGrid()
        {
            // Go through Level Blocks Generated to Build the grid
            foreach (GameBlock mCube in all_blocks)
            {
                if (mCube.gameObject.activeSelf == true)
                {
                    Debug.Log(mCube);
                }                
            }
        }


        // This funciton will generate the logic of the board
        // From a list to a order for cube builder
        private void GenerateBoardLogic(int total_blocks)
        {

            // Create List Output
            level_blocks = new List<GameBlock>();          
            

            // We first fill index with first set of cubes
            for (int i=0; i< total_blocks; i++)
            {
                // Get Block
                GameBlock mNewBlock = all_blocks[i];

                // We reset the clicks
                mNewBlock.clicks = 0;

                // We store first
                level_blocks.Add( mNewBlock );
            }


            // We shuffle the position of all cubes
            for(int i=0; i < (total_blocks * total_blocks); i++)
            {
                // We get an index to swap
                int index_swap = Random.Range(0, total_blocks);

                // Current position
                int i2 = i % total_blocks;

                // Swap elements in index
                GameBlock mTemp = level_blocks[i2];
                GameBlock mTemp2 = level_blocks[index_swap];

                // If they swap equal result nothing to do here, we need different
                if(mTemp != mTemp2)
                {
                    // Swap elements in index
                    level_blocks[index_swap] = mTemp;
                    level_blocks[i2] = mTemp2;
                }                
            }
        }

        private bool getCorrect(int x, int y)
        {
            return false;

        }
        

        // This function build cavailavle cubes for this level
        private void BuildCubes()
        {
            // Only the cubes we need to build for this level
            for (int i = 0; i < cube_types.Count; i++ )
            {
                // materials and cube_types are paired by index, so materials must have at least as
                // many entries as cube_types.
                Material m = materials[i];
                CubeType t = cube_types[i];

                // We Build first copy
                all_blocks.Add( GenerateBlock(m,t) );

                // We build second copy
                all_blocks.Add( GenerateBlock(m,t) );
            }            
        }

        /// <summary>
        /// Each call instantiates a new copy of Cube and adds a fresh GameBlock. The block is
        /// placed and activated later by UpdateGrid.
        /// </summary>
        private GameBlock GenerateBlock(Material m, CubeType t)
        {
            // Cube Obnject
            GameObject mCube = GameObject.Instantiate(Cube) as GameObject;

            // Get Behavior in Object
            GameBlock mBehavior = mCube.AddComponent<GameBlock>();

            // We get the back child object to add texture we will use
            GameObject mBackObj = GameManager.getChildGameObject(mCube, "CubeBack");

            // Set texture to Cube Cara
            mBackObj.GetComponent<Renderer>().material = m;
            // The material is set before the shader, so the shader swap applies to this renderer's
            // own material instance.
            mBackObj.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Texture");

            // Set the type of cube for this object
            mBehavior.cube_type = t;

            return mBehavior;
        }
        
        // This function return a time in secons to enable clicks, acording to the level difficulty
        private float GetWaitSecondsForDifficulty()
        {
            // part of basic time to wait
            float b_time = 1.35f;

            // Difficulty 0, 1 and 2 give 4.725, 4.32 and 4.05 seconds. Any other value falls back
            // to the value for 2.
            switch (cLevel.difficulty)
            {

                // Easy Level
                case 0: return 3.5f * b_time;

                // Medium Level
                case 1: return 3.2f * b_time;
                // Hard Level
                case 2: return 3f * b_time;

                // Default is Hard
                default: return 3f * b_time;
            }   
        }

        // Function that calculates the score we are prive on current openned cubes
        private int CalcScore(int clicks_A, int clicks_B)
        {
            // Minimun clicks for this work
            if (clicks_A > 10)
                clicks_A = 10;

            if (clicks_B > 10)
                clicks_B = 10;

            // Minimum clicks for this work
            if (clicks_A < 2)
                clicks_A = 2;

            if (clicks_B < 2)
                clicks_B = 2;            

            // Score is almost max cut no 30 * cliks in each one
            return 120 - (clicks_A * 5) - ( clicks_B * 5);
        }

        // Function we receive a grid comleted percentage which will revoke stars acording to it.
        private int GridPercentage()
        {

            // TRhis function most call before updating grids

            // Keep track of best clicks done in each cube
            int total_best_clicks = 0;

            // THere is a base click needed to invoke PAIR so there is no 
            // Really 0 clicks, is 1 or 2
            // Because of this we need to substract 
            // the cubs missing clución for cubes in grid
            // In this case is 2
            int clicks_missing = (cLevel.width * cLevel.height) - 2;

            // Go through cubes in Grid
            foreach (GameBlock mCube in all_blocks)
            {
                if (mCube.gameObject.activeSelf == false) continue;

                // Add clish counter minus base
                total_best_clicks += (mCube.clicks - 1);
            }

            // Substract base pairing click needed for breaking possibel failed pair
            total_best_clicks -= clicks_missing;

            // If all cubes are minimum two clicks tada 0 score, wost than that we reset score to Zero
            if (total_best_clicks < 0) total_best_clicks = 0;

            // The more clicks the worts is the player performance
            float percentage = 100 - (total_best_clicks * (100f / (cLevel.width * cLevel.height * 3)));

            // We should not have negative scores
            if (percentage < 0f) percentage = 0f;

            // return percentage
            return Mathf.FloorToInt(percentage);
        }

        private Vector2[] GetPositionsInShape(int numberOfBlocks, BlockPairsLevel.Shape shape)
        {

            // we create array
            Vector2[] output = new Vector2[numberOfBlocks];

            // Depending on the shape we are creating array
            if(cLevel.shape == BlockPairsLevel.Shape.z)
            {
                // Depending on the number of blocks we set the position of the cube
                if(numberOfBlocks == 10)
                {
                    output[0] = new Vector2(0, 0);
                    output[1] = new Vector2(1, 0);
                    output[2] = new Vector2(2, 0);
                    output[3] = new Vector2(3, 0);

                    output[4] = new Vector2(1, 1);
                    output[5] = new Vector2(2, 2);

                    output[6] = new Vector2(0, 3);
                    output[7] = new Vector2(1, 3);
                    output[8] = new Vector2(2, 3);
                    output[9] = new Vector2(3, 3);
                }
                else if(numberOfBlocks == 12)
                {
                    output[0] = new Vector2(0, 0);
                    output[1] = new Vector2(1, 0);
                    output[2] = new Vector2(2, 0);
                    output[3] = new Vector2(3, 0);

                    output[4] = new Vector2(0, 1);
                    output[5] = new Vector2(1, 2);
                    output[6] = new Vector2(2, 3);
                    output[7] = new Vector2(3, 4);

                    output[8] = new Vector2(3, 5);
                    output[9] = new Vector2(2, 5);
                    output[10] = new Vector2(1, 5);
                    output[11] = new Vector2(0, 5);
                }
                else if(numberOfBlocks == 18)
                {
                    output[0] = new Vector2(0, 0);
                    output[1] = new Vector2(1, 0);
                    output[2] = new Vector2(2, 0);
                    output[3] = new Vector2(3, 0);
                    output[4] = new Vector2(4, 0);

                    output[5] = new Vector2(0, 1);
                    output[6] = new Vector2(1, 2);
                    output[7] = new Vector2(2, 3);
                    output[8] = new Vector2(3, 4);
                    output[9] = new Vector2(4, 5);

                    output[10] = new Vector2(4, 6);
                    output[11] = new Vector2(3, 6);
                    output[12] = new Vector2(2, 6);
                    output[13] = new Vector2(1, 6);
                    output[14] = new Vector2(0, 6);

                    output[15] = new Vector2(0, 5);

                    output[16] = new Vector2(4, 1);
                    output[17] = new Vector2(4, 2);
                }
                else if(numberOfBlocks == 28)
                {
                    output[0] = new Vector2(0, 0);
                    output[1] = new Vector2(1, 0);
                    output[2] = new Vector2(2, 0);
                    output[3] = new Vector2(3, 0);
                    output[4] = new Vector2(4, 0);
                    output[5] = new Vector2(5, 0);

                    output[6] = new Vector2(1, 1);
                    output[7] = new Vector2(2, 1);
                    output[8] = new Vector2(3, 1);
                    output[9] = new Vector2(4, 1);
                    output[10] = new Vector2(5, 1);
                    output[11] = new Vector2(6, 1);

                    output[12] = new Vector2(2, 2);
                    output[13] = new Vector2(3, 2);

                    output[14] = new Vector2(3, 3);
                    output[15] = new Vector2(4, 3);

                    output[16] = new Vector2(0, 4);
                    output[17] = new Vector2(1, 4);
                    output[18] = new Vector2(2, 4);
                    output[19] = new Vector2(3, 4);
                    output[20] = new Vector2(4, 4);
                    output[21] = new Vector2(5, 4);

                    output[22] = new Vector2(1, 5);
                    output[23] = new Vector2(2, 5);
                    output[24] = new Vector2(3, 5);
                    output[25] = new Vector2(4, 5);
                    output[26] = new Vector2(5, 5);
                    output[27] = new Vector2(6, 5);

                }
                else if(numberOfBlocks == 30)
                {
                    output[0] = new Vector2(0, 0);
                    output[1] = new Vector2(1, 0);
                    output[2] = new Vector2(2, 0);
                    output[3] = new Vector2(3, 0);
                    output[4] = new Vector2(4, 0);
                    output[5] = new Vector2(5, 0);

                    output[6] = new Vector2(1, 1);
                    output[7] = new Vector2(2, 1);
                    output[8] = new Vector2(3, 1);
                    output[9] = new Vector2(4, 1);
                    output[10] = new Vector2(5, 1);
                    output[11] = new Vector2(6, 1);

                    output[12] = new Vector2(2, 2);
                    output[13] = new Vector2(3, 2);

                    output[14] = new Vector2(3, 3);
                    output[15] = new Vector2(4, 3);

                    output[16] = new Vector2(4, 4);
                    output[17] = new Vector2(5, 4);

                    output[18] = new Vector2(1, 5);
                    output[19] = new Vector2(2, 5);
                    output[20] = new Vector2(3, 5);
                    output[21] = new Vector2(4, 5);
                    output[22] = new Vector2(5, 5);
                    output[23] = new Vector2(6, 5);

                    output[24] = new Vector2(2, 6);
                    output[25] = new Vector2(3, 6);
                    output[26] = new Vector2(4, 6);
                    output[27] = new Vector2(5, 6);
                    output[28] = new Vector2(6, 6);
                    output[29] = new Vector2(7, 6);
                }
                

            }
            else if(cLevel.shape == BlockPairsLevel.Shape.upArrow)
            {
                // Depending on the number of blocks we set the position of the cube
                if(numberOfBlocks == 10)
                {
                    output[0] = new Vector2(2, 0);
                    output[1] = new Vector2(2, 1);
                    output[2] = new Vector2(2, 2);
                    output[3] = new Vector2(2, 3);
                    output[4] = new Vector2(2, 4);
                    output[5] = new Vector2(2, 5);

                    output[6] = new Vector2(0, 3);
                    output[7] = new Vector2(4, 3);
                    output[8] = new Vector2(1, 4);
                    output[9] = new Vector2(3, 4);
                }
                else if(numberOfBlocks == 22)
                {
                    output[0] = new Vector2(2, 0);
                    output[1] = new Vector2(3, 0);
                    output[2] = new Vector2(4, 0);
                    output[3] = new Vector2(2, 1);
                    output[4] = new Vector2(3, 1);
                    output[5] = new Vector2(4, 1);
                    output[6] = new Vector2(0, 2);
                    output[7] = new Vector2(1, 2);
                    output[8] = new Vector2(2, 2);
                    output[9] = new Vector2(3, 2);
                    output[10] = new Vector2(4, 2);
                    output[11] = new Vector2(5, 2);
                    output[12] = new Vector2(6, 2);
                    output[13] = new Vector2(1, 3);
                    output[14] = new Vector2(2, 3);
                    output[15] = new Vector2(3, 3);
                    output[16] = new Vector2(4, 3);
                    output[17] = new Vector2(5, 3);
                    output[18] = new Vector2(2, 4);
                    output[19] = new Vector2(3, 4);
                    output[20] = new Vector2(4, 4);
                    output[21] = new Vector2(3, 5);
                }
            }
            else if(cLevel.shape == BlockPairsLevel.Shape.rightArrow)
            {
                // Depending on the number of blocks we set the position of the cube
                if(numberOfBlocks == 22)
                {
                    output[0] = new Vector2(0, 3);
                    output[1] = new Vector2(1, 3);
                    output[2] = new Vector2(2, 3);
                    output[3] = new Vector2(3, 3);
                    output[4] = new Vector2(4, 3);
                    output[5] = new Vector2(5, 3);
                    output[6] = new Vector2(6, 3);
                    output[7] = new Vector2(7, 3);
                    output[8] = new Vector2(8, 3);
                    output[9] = new Vector2(9, 3);
                    output[10] = new Vector2(5, 0);
                    output[11] = new Vector2(6, 0);
                    output[12] = new Vector2(6, 1);
                    output[13] = new Vector2(7, 1);
                    output[14] = new Vector2(7, 2);
                    output[15] = new Vector2(8, 2);
                    output[16] = new Vector2(5, 6);
                    output[17] = new Vector2(6, 6);
                    output[18] = new Vector2(6, 5);
                    output[19] = new Vector2(7, 5);
                    output[20] = new Vector2(7, 4);
                    output[21] = new Vector2(8, 4);
                }
                else if(numberOfBlocks == 34)
                {
                    output[0] = new Vector2(0, 3);
                    output[1] = new Vector2(1, 3);
                    output[2] = new Vector2(2, 3);
                    output[3] = new Vector2(3, 3);
                    output[4] = new Vector2(4, 3);
                    output[5] = new Vector2(5, 3);
                    output[6] = new Vector2(6, 3);
                    output[7] = new Vector2(7, 3);
                    output[8] = new Vector2(8, 3);
                    output[9] = new Vector2(9, 3);
                    output[10] = new Vector2(0, 4);
                    output[11] = new Vector2(1, 4);
                    output[12] = new Vector2(2, 4);
                    output[13] = new Vector2(3, 4);
                    output[14] = new Vector2(4, 4);
                    output[15] = new Vector2(5, 4);
                    output[16] = new Vector2(6, 4);
                    output[17] = new Vector2(7, 4);
                    output[18] = new Vector2(8, 4);
                    output[19] = new Vector2(0, 2);
                    output[20] = new Vector2(1, 2);
                    output[21] = new Vector2(2, 2);
                    output[22] = new Vector2(3, 2);
                    output[23] = new Vector2(4, 2);
                    output[24] = new Vector2(5, 2);
                    output[25] = new Vector2(6, 2);
                    output[26] = new Vector2(7, 2);
                    output[27] = new Vector2(8, 2);
                    output[28] = new Vector2(6, 1);
                    output[29] = new Vector2(6, 0);
                    output[30] = new Vector2(6, 5);
                    output[31] = new Vector2(6, 6);
                    output[32] = new Vector2(7, 1);
                    output[33] = new Vector2(7, 5);
                }
            }
            else if(cLevel.shape == BlockPairsLevel.Shape.hexagon)
            {
                // Depending on the number of blocks we set the position of the cube
                if(numberOfBlocks == 6)
                {
                    output[0] = new Vector2(0.5f, 0);
                    output[1] = new Vector2(1.5f, 0);
                    output[2] = new Vector2(0, 1);
                    output[3] = new Vector2(2, 1);
                    output[4] = new Vector2(0.5f, 2);
                    output[5] = new Vector2(1.5f, 2);
                }
                else if(numberOfBlocks == 18)
                {
                    output[0] = new Vector2(1f, 0);
                    output[1] = new Vector2(2f, 0);
                    output[2] = new Vector2(3f, 0);
                    output[3] = new Vector2(.5f, 1);
                    output[4] = new Vector2(1.5f, 1);
                    output[5] = new Vector2(2.5f, 1);
                    output[6] = new Vector2(3.5f, 1);
                    output[7] = new Vector2(0, 2);
                    output[8] = new Vector2(1, 2);
                    output[9] = new Vector2(3f, 2);
                    output[10] = new Vector2(4f, 2);
                    output[11] = new Vector2(.5f, 3);
                    output[12] = new Vector2(1.5f, 3);    
                    output[13] = new Vector2(2.5f, 3);
                    output[14] = new Vector2(3.5f, 3);
                    output[15] = new Vector2(1f, 4);
                    output[16] = new Vector2(2f, 4);
                    output[17] = new Vector2(3f, 4);
                }
                else if(numberOfBlocks == 36)
                {
                    output[0] = new Vector2(1.5f, 0);
                    output[1] = new Vector2(2.5f, 0);
                    output[2] = new Vector2(3.5f, 0);
                    output[3] = new Vector2(4.5f, 0);
                    output[4] = new Vector2(1f, 1);
                    output[5] = new Vector2(2f, 1);
                    output[6] = new Vector2(3f, 1);
                    output[7] = new Vector2(4f, 1);
                    output[8] = new Vector2(5f, 1);
                    output[9] = new Vector2(.5f, 2);
                    output[10] = new Vector2(1.5f, 2);
                    output[11] = new Vector2(2.5f, 2);  
                    output[12] = new Vector2(3.5f, 2);
                    output[13] = new Vector2(4.5f, 2);
                    output[14] = new Vector2(5.5f, 2);
                    output[15] = new Vector2(0, 3);
                    output[16] = new Vector2(1, 3);
                    output[17] = new Vector2(2, 3);
                    output[18] = new Vector2(4, 3);
                    output[19] = new Vector2(5, 3);
                    output[20] = new Vector2(6, 3);
                    output[21] = new Vector2(0.5f, 4);
                    output[22] = new Vector2(1.5f, 4);
                    output[23] = new Vector2(2.5f, 4);
                    output[24] = new Vector2(3.5f, 4);  
                    output[25] = new Vector2(4.5f, 4);
                    output[26] = new Vector2(5.5f, 4);
                    output[27] = new Vector2(1f, 5);
                    output[28] = new Vector2(2f, 5);
                    output[29] = new Vector2(3f, 5);
                    output[30] = new Vector2(4f, 5);
                    output[31] = new Vector2(5f, 5);
                    output[32] = new Vector2(1.5f, 6);
                    output[33] = new Vector2(2.5f, 6);
                    output[34] = new Vector2(3.5f, 6);
                    output[35] = new Vector2(4.5f, 6);
                }
            }
            else if(cLevel.shape == BlockPairsLevel.Shape.rhombus)
            {
                // Depending on the number of blocks we set the position of the cube
                if(numberOfBlocks == 8)
                {
                    output[0] = new Vector2(1, 0);
                    output[1] = new Vector2(2, .5f);
                    output[2] = new Vector2(3, 1);
                    output[3] = new Vector2(.5f, 1);
                    output[4] = new Vector2(2.5f, 2);
                    output[5] = new Vector2(0, 2);
                    output[6] = new Vector2(1, 2.5f);
                    output[7] = new Vector2(2, 3);
                }
                else if(numberOfBlocks == 16)
                {
                    output[0] = new Vector2(1.5f, 0);
                    output[1] = new Vector2(2.5f, .5f);
                    output[2] = new Vector2(3.5f, 1);
                    output[3] = new Vector2(4.5f, 1.5f);
                    output[4] = new Vector2(1, 1);
                    output[5] = new Vector2(2, 1.5f);
                    output[6] = new Vector2(3, 2);
                    output[7] = new Vector2(4, 2.5f);
                    output[8] = new Vector2(.5f, 2);
                    output[9] = new Vector2(1.5f, 2.5f);
                    output[10] = new Vector2(2.5f, 3);
                    output[11] = new Vector2(3.5f, 3.5f);  
                    output[12] = new Vector2(0, 3);
                    output[13] = new Vector2(1, 3.5f);
                    output[14] = new Vector2(2, 4);
                    output[15] = new Vector2(3, 4.5f);
                }
                else if(numberOfBlocks == 24)
                {
                    output[0] = new Vector2(2, 0);
                    output[1] = new Vector2(3, .5f);
                    output[2] = new Vector2(4, 1);
                    output[3] = new Vector2(5, 1.5f);
                    output[4] = new Vector2(6, 2);

                    output[5] = new Vector2(1.5f, 1);
                    output[6] = new Vector2(2.5f, 1.5f);
                    output[7] = new Vector2(3.5f, 2);
                    output[8] = new Vector2(4.5f, 2.5f);
                    output[9] = new Vector2(5.5f, 3);

                    output[10] = new Vector2(1, 2);
                    output[11] = new Vector2(2, 2.5f);
                    output[12] = new Vector2(4f, 3.5f);
                    output[13] = new Vector2(5, 4f);

                    output[14] = new Vector2(.5f, 3);
                    output[15] = new Vector2(1.5f, 3.5f);
                    output[16] = new Vector2(2.5f, 4);
                    output[17] = new Vector2(3.5f, 4.5f);
                    output[18] = new Vector2(4.5f, 5);

                    output[19] = new Vector2(0, 4);
                    output[20] = new Vector2(1, 4.5f);
                    output[21] = new Vector2(2, 5);
                    output[22] = new Vector2(3, 5.5f);  
                    output[23] = new Vector2(4, 6);
                }
            }

            // We return the Array
            return output; 
        }

        /// <summary>
        /// Returns the bounding size in block units: the largest x and y plus one. The z layout
        /// with 10 blocks gives {4, 4}.
        /// </summary>
        private float[] GetShapeSize(int numberOfBlocks, BlockPairsLevel.Shape shape)
        {

            // Get the array of possitions
            Vector2[] mPositions = GetPositionsInShape(numberOfBlocks, shape);

            float width = 0;
            float height = 0;
                
            for(int i=0; i < mPositions.Length; i++){

                // Width and height start at 0 and only grow, so a layout with no negative
                // coordinates is measured from its origin.
                if (mPositions[i].x > width){
                    width = mPositions[i].x;
                }
                if(mPositions[i].y > height)
                {
                    height = mPositions[i].y;
                }
            }


            // We return the Array
            return new float[] { width+1, height+1 };

        }                
    }
}
