/*
 * Runs a tunnel-picking game in Unity, where each level shows four miners, each joined by a
 * randomly zigzagging line to an endpoint, and only one of those lines ends at a treasure. Start
 * loads materials, creates the mine cart and builds three chunks spaced 10 units apart vertically;
 * gameChunkList keeps them ordered as above, current and below. Update is a three-state machine:
 * playing waits for a miner click, movingLevel slides the camera and cart one level down on a hit
 * or up on a miss, and generatingLevel adds a gem to the cart, deletes chunks that are no longer
 * adjacent and rebuilds the neighbours. DoGUI draws a side panel with the countdown, a fixed score
 * and a depth gauge derived from depthCounter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Games.TreasureHunter
{
    /// <summary>
    /// Update, DoGUI and the chunk builders all share state through the fields below. Start must
    /// run before Update, because Update indexes gameChunkList[1], which exists only after
    /// InitChunks and GenerateChunk have filled the list.
    /// </summary>
    public class GameManager : MenuScreen
    {
        /// <summary>
        /// gameState is never assigned in Start, so it begins at its default value, the first
        /// member, playing.
        /// </summary>
        public enum GameState
        {
            playing,
            movingLevel,
            generatingLevel,
        }

        /// <summary>
        /// Countdown in seconds. Start sets it to 60 and Update subtracts Time.deltaTime each frame
        /// until it drops below zero.
        /// </summary>
        private float roundTime;

        /// <summary>
        /// Level index, raised by one on a correct pick and lowered by one on a wrong one. The
        /// level's world y is depthCounter * -10, so depth 2 sits at y = -20, and DoGUI shows it as
        /// depth * 50 metres.
        /// </summary>
        private int depthCounter;

        /// <summary>
        /// Start sets this to 4. The column table and the 0..3 shuffles in the chunk builders are
        /// written for exactly four tunnels, so changing it means changing those tables too.
        /// </summary>
        private int numOfTunnels;

        /// <summary>
        /// Direction of the last move. movingLevel reads it to choose the camera direction, and
        /// DeleteChunk reads it to choose which chunks to remove.
        /// </summary>
        private bool movingDown;

        /// <summary>
        /// Number of vertices, and so of line segments, in each tunnel. Start sets it to 4, which
        /// the builders also use to divide the 6-unit chunk height into 1.5-unit bands.
        /// </summary>
        private int lineVerts;

        /// <summary>
        /// Camera and cart scroll speed in world units per second. Start assigns 15, replacing any
        /// value set before Start runs.
        /// </summary>
        public float speed;

        private Material pointIcon;

        /// <summary>
        /// Scratch reference reused while building chunks; after a build it points at the last
        /// miner created.
        /// </summary>
        private GameObject minerObj;

        private List<Material> minerMats;

        private List<Material> GemMats;

        private Material treasureMat;

        private Material bgMat;
        private Material lineMat;

        private GameObject treasureObj;
        
        /// <summary>
        /// One screen-high level. Its background, treasure, miners and tunnel holders are all
        /// parented under chunkHolder.
        /// </summary>
        public class GameChunk
        {
            public GameObject chunkHolder;
            public GameObject chunkBG;
            public List<Tunnel> tunnels;
            public GameObject treasure;
            /// <summary>
            /// Index into tunnels of the one tunnel whose path ends at the treasure.
            /// </summary>
            public int targetTunnel;
            /// <summary>
            /// One chunk spacing above the holder: holder y + 10.
            /// </summary>
            public Vector3 targetPos;
            /// <summary>
            /// Editor-only marker quads, filled only when Application.isEditor is true and
            /// otherwise left null.
            /// </summary>
            public List<GameObject> points;
        }

        /// <summary>
        /// A miner quad plus a holder object whose children are the line segments of that miner's
        /// path.
        /// </summary>
        public class Tunnel
        {
            public GameObject miner;
            public GameObject tunnel;
            public List<Vector3> Pos;
        }

        /// <summary>
        /// After Start, and after every generatingLevel step, this holds three chunks: [0] one
        /// level above the camera, [1] the current level and [2] one level below.
        /// </summary>
        private List<GameChunk> gameChunkList;

        /// <summary>
        /// Quad that follows the camera at x 6.5 and carries the collected gems as children.
        /// </summary>
        private GameObject mineCart;
        private Material mineCartMat;

        private GameState gameState;
        private Rect screenSize;

        private int mineCartCount;

        /// <summary>
        /// Set in playing when a correct pick is made and the cart holds fewer than ten gems, then
        /// consumed once in generatingLevel.
        /// </summary>
        private bool addTreasureToCart;

        /// <summary>
        /// Gem quads in the cart, oldest first, so index 0 is the first to be destroyed when the
        /// cap is exceeded.
        /// </summary>
        private List<GameObject> treasureInCart;
        private void Start()
        {

            roundTime = 60;

            numOfTunnels = 4;
            depthCounter = 0;

            lineVerts = 4;
            speed = 15f;

            gameChunkList = new List<GameChunk>();
            treasureInCart = new List<GameObject>();

            mineCartMat = Resources.Load("TreasureHunter/mineCartMat") as Material;
            lineMat = Resources.Load("TreasureHunter/lineMat") as Material;

            //Generate Mine Cart at begenning
            mineCart = GameObject.CreatePrimitive(PrimitiveType.Quad);
            // depthCounter is 0 here, so the cart starts at y 0, level with the first chunk.
            mineCart.transform.position = new Vector3(6.5f, depthCounter * -10, 1f);
            mineCart.transform.localScale = new Vector3(2f, 2f, 2f);
            mineCart.name = "Mine Cart";
            mineCart.GetComponent<Renderer>().material = mineCartMat;

            minerMats = new List<Material>();

            // Loads one miner material per tunnel, MinerMat0 to MinerMat3; GenerateChunk and
            // InitChunks index this list by tunnel number.
            for (int i = 0; i < numOfTunnels; i++)
            {
                string path = "TreasureHunter/MinerMat" + i;
                minerMats.Add(Resources.Load(path) as Material);
            }

            GemMats = new List<Material>();
            
            // Six gem materials; the builders pick one with Random.Range(0, 6), whose integer form
            // returns 0 to 5.
            for(int i = 0; i < 6; i++)
            {
                GemMats.Add(Resources.Load("TreasureHunter/GemMat" + i) as Material);
            }

            
            treasureMat = Resources.Load("TreasureHunter/Treasure") as Material;
            bgMat = Resources.Load("TreasureHunter/Background") as Material;
            pointIcon = Resources.Load("TreasureHunter/PointMat") as Material;

            // InitChunks must come first: it adds the level-0 chunk to the empty list, and
            // GenerateChunk then appends the chunk below and inserts the chunk above at index 0,
            // leaving the current chunk at index 1.
            InitChunks();

            GenerateChunk();
        }

        void Update()
        {
            switch (gameState)
            {
                case GameState.playing:
                    // Re-arms the target miner of the current chunk every frame, so a freshly
                    // generated chunk becomes clickable as soon as play resumes.
                    gameChunkList[1].tunnels[gameChunkList[1].targetTunnel].miner.GetComponent<MinerController>().targetActive = true;
                    for (int i = 0; i < numOfTunnels; i++)
                    {
                        // A miner that is clicked while armed is the target, and the pick counts
                        // as correct. Only the target miner of chunk [1] is armed by the line
                        // above, so any other clicked miner falls through to the wrong-pick
                        // branch.
                        if (gameChunkList[1].tunnels[i].miner.GetComponent<MinerController>().clicked && gameChunkList[1].tunnels[i].miner.GetComponent<MinerController>().targetActive)
                        {
                            depthCounter += 1;
                            movingDown = true;
                            Debug.Log("Target was clicked");
                            gameChunkList[1].tunnels[gameChunkList[1].targetTunnel].miner.GetComponent<MinerController>().targetActive = false;
                            // Requests a gem only while the cart holds fewer than ten, so reaching
                            // the cap stops new gems from being queued.
                            if(treasureInCart.Count < 10)
                            {
                                addTreasureToCart = true;
                            }

                            gameState = GameState.movingLevel;
                        }
                        else if (gameChunkList[1].tunnels[i].miner.GetComponent<MinerController>().clicked && !gameChunkList[1].tunnels[i].miner.GetComponent<MinerController>().targetActive)
                        {
                            // A wrong pick moves the player up one level. At depth 0 this makes
                            // depthCounter -1, and the camera then rises to y = 10.
                            depthCounter -= 1;
                            movingDown = false;
                            Debug.Log("Non Target was clicked");
                            gameChunkList[0].tunnels[gameChunkList[0].targetTunnel].miner.GetComponent<MinerController>().targetActive = false;
                            gameState = GameState.movingLevel;
                        }
                    }
                    break;

                case GameState.movingLevel:
                    if (movingDown)
                    {
                        // Moves down by speed * deltaTime each frame until the camera passes the
                        // target y. For example, going from y 0 to -10 at speed 15 and 60 fps
                        // takes 0.25 units per frame, about 40 frames.
                        if (Camera.main.transform.position.y > depthCounter * -10)
                        {
                            Camera.main.transform.Translate(0f, -speed * Time.deltaTime, 0f);
                            mineCart.transform.Translate(0f, -speed * Time.deltaTime, 0f);
                        }
                        else
                        {
                            // Snaps the camera and cart exactly to the level y, so that the
                            // overshoot from the last frame step does not build up. The camera
                            // keeps z -10.
                            Camera.main.transform.position = new Vector3(0f, depthCounter * -10, -10f);
                            mineCart.transform.position = new Vector3(mineCart.transform.position.x, depthCounter * -10, mineCart.transform.position.z);
                            gameState = GameState.generatingLevel;
                        }
                    }
                    else
                    {
                        // Mirror of the descent: rises until the camera y reaches depthCounter *
                        // -10 from below.
                        if (Camera.main.transform.position.y < depthCounter * -10)
                        {
                            Camera.main.transform.Translate(0f, speed * Time.deltaTime, 0f);
                            mineCart.transform.Translate(0f, speed * Time.deltaTime, 0f);
                        }
                        else
                        {
                            Camera.main.transform.position = new Vector3(0f, depthCounter * -10, -10f);
                            mineCart.transform.position = new Vector3(mineCart.transform.position.x, depthCounter * -10, mineCart.transform.position.z);
                            gameState = GameState.generatingLevel;
                        }
                    }
                    break;

                case GameState.generatingLevel:
                    // Runs before DeleteChunk, so gameChunkList[1] still refers to the chunk whose
                    // target was just clicked, and its gem material is the one copied into the
                    // cart.
                    if(addTreasureToCart)
                    {
                        GameObject treasureObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                        treasureObj.name = "Mine Cart Treasure";
                        // Parented before scaling, so the 0.35 local scale is multiplied by the
                        // cart's scale of 2, giving about 0.7 world units. The position below is
                        // set in world space.
                        treasureObj.transform.SetParent(mineCart.transform);
                        treasureObj.transform.localScale = new Vector3(0.35f, 0.35f, 0.25f);
                        // The integer overload of Random.Range excludes the upper bound, so the
                        // tilt is -45 to 44 degrees.
                        treasureObj.transform.Rotate(0f, 0f, Random.Range(-45, 45));
                        // Scatters the gem up to 0.65 to either side of the cart's centre, 0.5
                        // above it, and between 0.1 and 2.0 further along z.
                        treasureObj.transform.position = new Vector3(mineCart.transform.position.x + Random.Range(-0.65f, 0.65f), mineCart.transform.position.y + 0.5f, mineCart.transform.position.z + Random.Range(0.1f, 2.0f));
                        treasureObj.GetComponent<Renderer>().material = gameChunkList[1].treasure.GetComponent<Renderer>().material;
                        treasureInCart.Add(treasureObj);
                        // Keeps at most ten gems by destroying the oldest and removing it from the
                        // front of the list.
                        if(treasureInCart.Count > 10)
                        {
                            Destroy(treasureInCart[0]);
                            treasureInCart.RemoveAt(0);
                        }
                        addTreasureToCart = false;
                    }

                    // Order matters here. DeleteChunk trims the list down to the chunk now at the
                    // camera, and GenerateChunk then places new neighbours at depthCounter ± 1
                    // around it, restoring the three-chunk layout before play resumes.
                    DeleteChunk();
                    GenerateChunk();
                    gameState = GameState.playing;
                    break;
            }
            // The timer only feeds the panel text: the state machine above has already run this
            // frame, and once roundTime is below zero it simply stops decreasing.
            if(roundTime < 0)
            {
                return;
            }
            roundTime -= Time.deltaTime;
        }

        /// <summary>
        /// Draws a left-hand panel 17.5% of the screen wide. All rectangles inside BeginGroup are
        /// relative to that panel, and their sizes are fractions of its width and height.
        /// </summary>
        public override void DoGUI()
        {
            // Refreshes the cached screen rectangle on first use or when the screen width changes;
            // a change only to height does not trigger a refresh.
            if (screenSize.width == 0 || Screen.width != screenSize.width)
            {
                screenSize = new Rect(0, 0, Screen.width, Screen.height);
            }

            Rect outerRect;
            
            outerRect = new Rect(0 , 0, screenSize.width * 0.175f, screenSize.height);
            
            GUI.color = new Color(0f, 0f, 0f, 0.5f);
            GUI.Box(outerRect, string.Empty, "BoxCenterWhite");

            GUI.color = Color.white;

            GUI.BeginGroup(outerRect);
            // "F0" formats the remaining time rounded to whole seconds.
            string roundtmp = roundTime.ToString("F0");
            GUI.Label(new Rect(outerRect.width * 0.225f, outerRect.height * 0.05f, outerRect.width * 0.6f, outerRect.height * 0.1f), "TIME: " + roundtmp.ToUpper(), "MainLabelLeftWhite");
            GUI.Label(new Rect((outerRect.width * 0.275f), outerRect.height * 0.1f, outerRect.width * 0.6f, outerRect.height * 0.1f), "SCORE:", "MainLabelLeftWhite");
            // Centres the literal score "0" by moving its x back by half the width that the label
            // style measures for that text.
            GUI.Label(new Rect(outerRect.width * 0.5f - (GUI.skin.GetStyle("MainLabelLeftWhite").CalcSize(new GUIContent("0")).x * 0.5f), outerRect.height * 0.15f, outerRect.width * 0.6f, outerRect.height * 0.1f), "0", "MainLabelLeftWhite");

            GUI.color = new Color(0f, 0f, 0f, 0.85f);
            GUI.Box(new Rect(outerRect.width * 0.225f, outerRect.height * 0.25f, outerRect.width * 0.075f, outerRect.height * 0.7f), string.Empty, "BoxCenterWhite");
            GUI.color = new Color(0.9453f, 0.0f, 0.3867f);
            // The depth gauge is 70% of the panel height split into seven cells, so each cell is
            // 10% of the panel height.
            float heightTmp = (outerRect.height * 0.7f) / 7;
            float yPosTmp = outerRect.height * 0.25f;
            // Chooses which cell to highlight. Negative depths stick to the top cell, depths 0 to
            // 3 use their own cell, and deeper levels stay on cell 3 while the labels scroll
            // instead.
            if(depthCounter < 0)
            {
                yPosTmp = outerRect.height * 0.25f;
            }
            else if(depthCounter < 4)
            {
                yPosTmp = (outerRect.height * 0.25f) + (depthCounter * heightTmp);
            }
            else
            {
                yPosTmp = (outerRect.height * 0.25f) + (3 * heightTmp);
            }
            GUI.Box(new Rect(outerRect.width * 0.225f, yPosTmp, outerRect.width * 0.075f, heightTmp), string.Empty, "BoxCenterWhite");
            GUI.color = Color.white;
            for (int i = 0; i < 7; i++)
            {
                string depthCount = (i * 50).ToString();
                // Past depth 3, every label shifts by 50 m per extra level. At depth 5 the labels
                // read 100 m to 400 m, and the highlighted cell 3 shows 250 m, matching 5 * 50.
                if(depthCounter > 3)
                {
                    depthCount = ((i * 50) + ((depthCounter-3)*50)).ToString();
                }
                GUI.Label(new Rect((outerRect.width * 0.35f), outerRect.height * 0.25f + (i * heightTmp), outerRect.width * 0.50f, outerRect.height * 0.10f), depthCount + "m", "MainLabelLeftWhite");
            }
            


            GUI.EndGroup();
        }

        /// <summary>
        /// Builds two new chunks around the current depth: one one level below, appended to
        /// gameChunkList, and one one level above, inserted at index 0. It assumes exactly one
        /// chunk is already in the list, so that chunk ends up at index 1.
        /// </summary>
        private void GenerateChunk()
        {
            float height = 6f;
            // With lineVerts 4, each vertex band is 6 / 4 = 1.5 units tall.
            float lineHeight = height / lineVerts;

            float width = 9f;
            float tunnelWidth = width / numOfTunnels;
            // 9 units split into 4 columns of 2.25, so each vertex may land up to 1.125 either
            // side of its column centre and stays inside its column.
            float tunnelRandom = (tunnelWidth * 1) / 2;

            // Centres of the four 2.25-wide columns spanning x from -4.5 to 4.5.
            float[] avaliablePoints = new float[numOfTunnels];
            avaliablePoints[0] = -3.375f;
            avaliablePoints[1] = -1.125f;
            avaliablePoints[2] = 1.125f;
            avaliablePoints[3] = 3.375f;
            
            // Row i collects shuffled permutations of 0..3; only its first four entries are read
            // below, as pointPicker[vertex][tunnel]. Because those four entries form a
            // permutation, the four tunnels use four different columns at each vertex step.
            List<List<int>> pointPicker = new List<List<int>>();

            int randomTmp = 0;
            for (int i = 0; i < lineVerts; i++)
            {
                for (int j = 0; j < numOfTunnels; j++)
                {
                    List<int> pointPickerTmp = new List<int>();
                    pointPickerTmp.Add(0);
                    pointPickerTmp.Add(1);
                    pointPickerTmp.Add(2);
                    pointPickerTmp.Add(3);
                    // Each inner pass appends another empty list and another shuffled 0..3 to row
                    // i. Rows past lineVerts stay empty and are never read.
                    pointPicker.Add(new List<int>());
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    pointPickerTmp.Clear();
                }
            }

            GameChunk tmp = new GameChunk();
            
            tmp.chunkHolder = new GameObject();
            tmp.chunkHolder.name = "Game Chunk";
            // One level below the current depth: at depthCounter 0 this is y = -10.
            float spawnHeight = (depthCounter + 1) * -10;
            tmp.chunkHolder.transform.position = new Vector3(0, spawnHeight, 0f);
            tmp.tunnels = new List<Tunnel>();
            // The integer Random.Range gives 0 to numOfTunnels - 1, so exactly one tunnel in the
            // chunk is the target.
            tmp.targetTunnel = Random.Range(0, numOfTunnels);

            tmp.treasure = GameObject.CreatePrimitive(PrimitiveType.Quad);
            tmp.treasure.name = "Treasure";
            tmp.treasure.GetComponent<Renderer>().material = GemMats[Random.Range(0, 6)];
            tmp.treasure.transform.SetParent(tmp.chunkHolder.transform);

            tmp.chunkBG = GameObject.CreatePrimitive(PrimitiveType.Quad);
            tmp.chunkBG.name = "Background";
            tmp.chunkBG.GetComponent<Renderer>().material = bgMat;
            tmp.chunkBG.transform.position = new Vector3(0, (depthCounter + 1) * -10, 5);
            // Sizes the background to the orthographic view: 2 * orthographicSize tall and that
            // height times the screen aspect wide. With orthographicSize 5 it would be 10 units
            // tall, matching the chunk spacing.
            double height2 = Camera.main.orthographicSize * 2.0;
            double width2 = height2 * Screen.width / Screen.height;
            tmp.chunkBG.transform.localScale = new Vector3((float)width2, (float)height2, 0.1f);
            tmp.chunkBG.transform.SetParent(tmp.chunkHolder.transform);

            for (int i = 0; i < numOfTunnels; i++)
            {
                Tunnel tunnelTmp = new Tunnel();

                minerObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                minerObj.name = "Miner " + i;
                // Spaces the miners 2 units apart, centred on 0: x = -3, -1, 1, 3 for four
                // tunnels, 4 units above the chunk's centre.
                minerObj.transform.position = new Vector3(0 - (numOfTunnels - 1) + (i * 2), tmp.chunkHolder.transform.position.y + 4, 1f);
                minerObj.transform.SetParent(tmp.chunkHolder.transform);
                minerObj.AddComponent<MinerController>();
                minerObj.GetComponent<Renderer>().material = minerMats[i];
                tunnelTmp.miner = minerObj;

                GameObject tunnelHolder = new GameObject();
                tunnelHolder.name = "Tunnel " + i;
                tunnelHolder.transform.SetParent(tmp.chunkHolder.transform);
                
                // Each segment starts where the previous one ended, beginning at the miner, so the
                // tunnel forms one connected path.
                Vector3 posPrevious = minerObj.transform.position;
                
                for (int j = 0; j < lineVerts; j++)
                {
                    Vector3 pos = Vector3.zero;
                    // The last vertex ends the path: the target tunnel stops at the treasure, 4
                    // below the chunk centre, and the others stop at 3.75 below.
                    if (j == (lineVerts - 1))
                    {
                        if (i == tmp.targetTunnel)
                        {
                            // The treasure quad itself is moved here, so the target path ends
                            // exactly at the treasure.
                            tmp.treasure.transform.position = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), tmp.chunkHolder.transform.position.y - 4, 1f);
                            pos = tmp.treasure.transform.position;
                        }
                        else
                        {
                            pos = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), tmp.chunkHolder.transform.position.y - 3.75f, 1f);
                        }
                    }
                    else
                    {
                        // Intermediate vertex j falls in the band from (j + 1) * 1.5 to (j + 2) *
                        // 1.5 below the miner. With the miner at chunk y + 4, vertex 0 lies
                        // between +2.5 and +1, and vertex 2 between -0.5 and -2.
                        pos = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), Random.Range(minerObj.transform.position.y - ((j + 1) * lineHeight), minerObj.transform.position.y - ((j + 2) * lineHeight)), 1f);
                    }
                    
                    // Marker quads are created only when running in the editor, tinted by tunnel
                    // index, and placed on each vertex.
                    if (Application.isEditor)
                    {
                        GameObject point = GameObject.CreatePrimitive(PrimitiveType.Quad);
                        point.name = "Point " + j;
                        Color color;
                        if (i == 0)
                        {
                            color = Color.green;
                        }
                        else if (i == 1)
                        {
                            color = Color.blue;
                        }
                        else if (i == 2)
                        {
                            color = Color.red;
                        }
                        else
                        {
                            color = Color.yellow;
                        }

                        point.GetComponent<Renderer>().material.color = color;
                        point.transform.position = new Vector3(pos.x, pos.y, 1f);
                        point.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                        point.transform.SetParent(tmp.chunkHolder.transform);

                        tmp.points = new List<GameObject>();
                        tmp.points.Add(point);
                        
                    }

                    
                    // Each segment is its own GameObject with a two-point LineRenderer, parented
                    // under the tunnel holder so it is destroyed along with it.
                    GameObject lineObj = new GameObject();
                    LineRenderer lines = lineObj.AddComponent<LineRenderer>();
                    lineObj.transform.SetParent(tunnelHolder.transform);
                    lineObj.name = "Line " + j;
                    lines.SetWidth(0.05f, 0.05f);
                    lines.SetVertexCount(2);
                    lines.SetPosition(0, new Vector3(posPrevious.x, posPrevious.y, 1f));
                    lines.SetPosition(1, new Vector3(pos.x, pos.y, 1f));
                    
                    posPrevious = pos;
                }
                tunnelTmp.tunnel = tunnelHolder;
                tmp.tunnels.Add(tunnelTmp);
            }

            tmp.targetPos = new Vector3(tmp.chunkHolder.transform.position.x, tmp.chunkHolder.transform.position.y + 10, 1f);

            // Appended after the chunk already in the list, so it becomes the last entry, the
            // chunk below.
            gameChunkList.Add(tmp);

            //Create second chunk
            pointPicker = new List<List<int>>();

            for (int i = 0; i < lineVerts; i++)
            {
                for (int j = 0; j < numOfTunnels; j++)
                {
                    List<int> pointPickerTmp = new List<int>();
                    pointPickerTmp.Add(0);
                    pointPickerTmp.Add(1);
                    pointPickerTmp.Add(2);
                    pointPickerTmp.Add(3);
                    pointPicker.Add(new List<int>());
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    pointPickerTmp.Clear();
                }
            }

            GameChunk tmp1 = new GameChunk();

            tmp1.chunkHolder = new GameObject();
            tmp1.chunkHolder.name = "Game Chunk 1";

            // One level above the current depth: at depthCounter 0 this is y = +10. The
            // construction that follows repeats the chunk below, only at this height.
            float spawnHeight1 = (depthCounter - 1) * -10f;
            tmp1.chunkHolder.transform.position = new Vector3(0, spawnHeight1, 0f);
            tmp1.tunnels = new List<Tunnel>();
            tmp1.targetTunnel = Random.Range(0, numOfTunnels);
            Debug.Log("Adding top tunnel target: " + tmp1.targetTunnel);
            tmp1.treasure = GameObject.CreatePrimitive(PrimitiveType.Quad);
            tmp1.treasure.name = "Treasure";
            tmp1.treasure.GetComponent<Renderer>().material = GemMats[Random.Range(0, 6)];
            tmp1.treasure.transform.SetParent(tmp1.chunkHolder.transform);

            tmp1.chunkBG = GameObject.CreatePrimitive(PrimitiveType.Quad);
            tmp1.chunkBG.name = "Background";
            tmp1.chunkBG.GetComponent<Renderer>().material = bgMat;
            tmp1.chunkBG.transform.position = new Vector3(0, (depthCounter-1) * -10, 5);
            double height3 = Camera.main.orthographicSize * 2.0;
            double width3 = height3 * Screen.width / Screen.height;
            tmp1.chunkBG.transform.localScale = new Vector3((float)width3, (float)height3, 0.1f);
            tmp1.chunkBG.transform.SetParent(tmp1.chunkHolder.transform);

            for (int i = 0; i < numOfTunnels; i++)
            {
                Tunnel tunnelTmp1 = new Tunnel();

                minerObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                minerObj.name = "Miner " + i;
                minerObj.transform.position = new Vector3(0 - (numOfTunnels - 1) + (i * 2), tmp1.chunkHolder.transform.position.y + 4, 1f);
                minerObj.transform.SetParent(tmp1.chunkHolder.transform);
                minerObj.AddComponent<MinerController>();
                minerObj.GetComponent<Renderer>().material = minerMats[i];
                tunnelTmp1.miner = minerObj;

                GameObject tunnelHolder = new GameObject();
                tunnelHolder.name = "Tunnel " + i;
                tunnelHolder.transform.SetParent(tmp1.chunkHolder.transform);

                Vector3 posPrevious = minerObj.transform.position;

                for (int j = 0; j < lineVerts; j++)
                {
                    Vector3 pos = Vector3.zero;
                    if (j == (lineVerts - 1))
                    {
                        if (i == tmp1.targetTunnel)
                        {
                            tmp1.treasure.transform.position = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), tmp1.chunkHolder.transform.position.y - 4, 1f);
                            pos = tmp1.treasure.transform.position;
                        }
                        else
                        {
                            pos = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), tmp1.chunkHolder.transform.position.y - 3.75f, 1f);
                        }
                    }
                    else
                    {
                        pos = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), Random.Range(minerObj.transform.position.y - ((j + 1) * lineHeight), minerObj.transform.position.y - ((j + 2) * lineHeight)), 1f);
                    }

                    if (Application.isEditor)
                    {
                        GameObject point = GameObject.CreatePrimitive(PrimitiveType.Quad);
                        point.name = "Point " + j;
                        Color color;
                        if (i == 0)
                        {
                            color = Color.green;
                        }
                        else if (i == 1)
                        {
                            color = Color.blue;
                        }
                        else if (i == 2)
                        {
                            color = Color.red;
                        }
                        else
                        {
                            color = Color.yellow;
                        }

                        point.GetComponent<Renderer>().material.color = color;
                        point.transform.position = new Vector3(pos.x, pos.y, 1f);
                        point.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                        point.transform.SetParent(tmp1.chunkHolder.transform);

                        tmp1.points = new List<GameObject>();
                        tmp1.points.Add(point);
                    }

                    GameObject lineObj = new GameObject();
                    LineRenderer lines = lineObj.AddComponent<LineRenderer>();
                    lineObj.transform.SetParent(tunnelHolder.transform);
                    lineObj.name = "Line " + j;
                    lines.SetWidth(0.05f, 0.05f);
                    lines.SetVertexCount(2);
                    lines.SetPosition(0, new Vector3(posPrevious.x, posPrevious.y, 1f));
                    lines.SetPosition(1, new Vector3(pos.x, pos.y, 1f));

                    posPrevious = pos;
                }

                tunnelTmp1.tunnel = tunnelHolder;
                tmp1.tunnels.Add(tunnelTmp1);
            }

            tmp1.targetPos = new Vector3(tmp1.chunkHolder.transform.position.x, tmp1.chunkHolder.transform.position.y + 10, 1f);

            // Inserting at index 0 pushes the existing current chunk to index 1, giving the
            // above/current/below order that Update and DeleteChunk index by.
            gameChunkList.Insert(0, tmp1);
        }

        /// <summary>
        /// Builds the level-0 chunk at the world origin and adds it to the empty list. It uses the
        /// same layout as GenerateChunk with the chunk centre fixed at y 0, and Start calls it
        /// once, before the first GenerateChunk.
        /// </summary>
        private void InitChunks()
        {
            float height = 6f;
            float lineHeight = height / lineVerts;

            float width = 9f;
            float tunnelWidth = width / numOfTunnels;
            float tunnelRandom = (tunnelWidth * 1) / 2;

            float[] avaliablePoints = new float[numOfTunnels];
            avaliablePoints[0] = -3.375f;
            avaliablePoints[1] = -1.125f;
            avaliablePoints[2] = 1.125f;
            avaliablePoints[3] = 3.375f;

            List<List<int>> pointPicker = new List<List<int>>();

            int randomTmp = 0;
            for (int i = 0; i < lineVerts; i++)
            {
                for (int j = 0; j < numOfTunnels; j++)
                {
                    List<int> pointPickerTmp = new List<int>();
                    pointPickerTmp.Add(0);
                    pointPickerTmp.Add(1);
                    pointPickerTmp.Add(2);
                    pointPickerTmp.Add(3);
                    pointPicker.Add(new List<int>());
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    randomTmp = Random.Range(0, pointPickerTmp.Count);
                    pointPicker[i].Add(pointPickerTmp[randomTmp]);
                    pointPickerTmp.RemoveAt(randomTmp);
                    pointPickerTmp.Clear();
                }
            }

            GameChunk tmp = new GameChunk();

            // A new GameObject sits at the origin, so this chunk is at y 0 with no explicit
            // positioning.
            tmp.chunkHolder = new GameObject();
            tmp.chunkHolder.name = "First Game Chunk";

            tmp.tunnels = new List<Tunnel>();
            tmp.targetTunnel = Random.Range(0, numOfTunnels);

            tmp.treasure = GameObject.CreatePrimitive(PrimitiveType.Quad);
            tmp.treasure.name = "Treasure";
            tmp.treasure.GetComponent<Renderer>().material = GemMats[Random.Range(0, 6)];
            tmp.treasure.transform.SetParent(tmp.chunkHolder.transform);

            tmp.chunkBG = GameObject.CreatePrimitive(PrimitiveType.Quad);
            tmp.chunkBG.name = "Background";
            tmp.chunkBG.GetComponent<Renderer>().material = bgMat;
            tmp.chunkBG.transform.position = new Vector3(0, 0, 5);
            double height2 = Camera.main.orthographicSize * 2.0;
            double width2 = height2 * Screen.width / Screen.height;
            tmp.chunkBG.transform.localScale = new Vector3((float)width2, (float)height2, 0.1f);
            tmp.chunkBG.transform.SetParent(tmp.chunkHolder.transform);

            for (int i = 0; i < numOfTunnels; i++)
            {
                Tunnel tunnelTmp = new Tunnel();

                minerObj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                minerObj.name = "Miner " + i;
                // The literal heights 4, -4 and -3.75 below are the GenerateChunk offsets with the
                // chunk centre at 0.
                minerObj.transform.position = new Vector3(0 - (numOfTunnels - 1) + (i * 2), 4, 1f);
                minerObj.transform.SetParent(tmp.chunkHolder.transform);
                minerObj.AddComponent<MinerController>();
                minerObj.GetComponent<Renderer>().material = minerMats[i];
                tunnelTmp.miner = minerObj;

                GameObject tunnelHolder = new GameObject();
                tunnelHolder.name = "Tunnel " + i;
                tunnelHolder.transform.SetParent(tmp.chunkHolder.transform);

                Vector3 posPrevious = minerObj.transform.position;

                for (int j = 0; j < lineVerts; j++)
                {
                    Vector3 pos = Vector3.zero;
                    if (j == (lineVerts - 1))
                    {
                        if (i == tmp.targetTunnel)
                        {
                            tmp.treasure.transform.position = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), -4, 1f);
                            pos = tmp.treasure.transform.position;
                        }
                        else
                        {
                            pos = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), -3.75f, 1f);
                        }
                    }
                    else
                    {
                        pos = new Vector3(Random.Range(avaliablePoints[pointPicker[j][i]] - tunnelRandom, avaliablePoints[pointPicker[j][i]] + tunnelRandom), Random.Range(minerObj.transform.position.y - ((j + 1) * lineHeight), minerObj.transform.position.y - ((j + 2) * lineHeight)), 1f);
                    }

                    if (Application.isEditor)
                    {
                        GameObject point = GameObject.CreatePrimitive(PrimitiveType.Quad);
                        point.name = "Point " + j;
                        Color color;
                        if (i == 0)
                        {
                            color = Color.green;
                        }
                        else if (i == 1)
                        {
                            color = Color.blue;
                        }
                        else if (i == 2)
                        {
                            color = Color.red;
                        }
                        else
                        {
                            color = Color.yellow;
                        }

                        point.GetComponent<Renderer>().material.color = color;
                        point.transform.position = new Vector3(pos.x, pos.y, 1f);
                        point.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
                        point.transform.SetParent(tmp.chunkHolder.transform);

                        tmp.points = new List<GameObject>();
                        tmp.points.Add(point);

                    }


                    GameObject lineObj = new GameObject();
                    LineRenderer lines = lineObj.AddComponent<LineRenderer>();
                    lineObj.transform.SetParent(tunnelHolder.transform);
                    lineObj.name = "Line " + j;
                    lines.SetWidth(0.05f, 0.05f);
                    lines.SetVertexCount(2);
                    lines.SetPosition(0, new Vector3(posPrevious.x, posPrevious.y, 1f));
                    lines.SetPosition(1, new Vector3(pos.x, pos.y, 1f));

                    posPrevious = pos;
                }
                tunnelTmp.tunnel = tunnelHolder;
                tmp.tunnels.Add(tunnelTmp);
            }

            tmp.targetPos = new Vector3(tmp.chunkHolder.transform.position.x, tmp.chunkHolder.transform.position.y + 10, 1f);

            // The list is empty at this point, so this chunk is index 0 until GenerateChunk
            // inserts the chunk above it.
            gameChunkList.Add(tmp);
        }

        /// <summary>
        /// Shrinks the three-chunk list to the single chunk the camera has just reached. The old
        /// current chunk, at index 1, is always removed, and movingDown decides which neighbour
        /// goes with it.
        /// </summary>
        private void DeleteChunk()
        {
            Destroy(gameChunkList[1].treasure);
            Destroy(gameChunkList[1].chunkBG);
            for (int i = 0; i < numOfTunnels; i++)
            {
                Destroy(gameChunkList[1].tunnels[i].miner);
                Destroy(gameChunkList[1].tunnels[i].tunnel);
            }
            Destroy(gameChunkList[1].chunkHolder);
            // After this removal the list is [above, below].
            gameChunkList.RemoveAt(1);

            // Moving down keeps the chunk below, so the chunk above, now at index 0, is removed
            // and the former chunk below becomes the sole entry.
            if (movingDown)
            {
                Destroy(gameChunkList[0].treasure);
                Destroy(gameChunkList[0].chunkBG);
                for (int i = 0; i < numOfTunnels; i++)
                {
                    Destroy(gameChunkList[0].tunnels[i].miner);
                    Destroy(gameChunkList[0].tunnels[i].tunnel);
                }
                Destroy(gameChunkList[0].chunkHolder);
                gameChunkList.RemoveAt(0);
            }
            else
            {
                // Moving up keeps the chunk above, so the chunk below, now at index 1, is removed
                // instead, starting with its editor markers when there are any.
                if (gameChunkList[1].points != null)
                {
                    for(int i = 0; i < gameChunkList[1].points.Count; i++)
                    {
                        Destroy(gameChunkList[1].points[i]);
                    }
                    gameChunkList[1].points.Clear();
                }

                Destroy(gameChunkList[1].treasure);
                Destroy(gameChunkList[1].chunkBG);
                for (int i = 0; i < numOfTunnels; i++)
                {
                    Destroy(gameChunkList[1].tunnels[i].miner);
                    Destroy(gameChunkList[1].tunnels[i].tunnel);
                }
                Destroy(gameChunkList[1].chunkHolder);
                gameChunkList.RemoveAt(1);
            }
        }
    }
}
