/*
 * Builds and runs a Unity grid of quad blocks for a line-connecting puzzle. UpdateGrid lays out
 * one block per map cell inside a fixed 8 by 8 area and marks the map's color sources. Pointer
 * input flows through StartWalk, then PathWalk for each hovered block, then StopWalk; together
 * they grow or trim the current path list and write each step into the level map (cLevel) as fill
 * or source cells. RedrawPath turns the path into straight runs and draws one line quad per run, a
 * corner quad at each turn and a head quad at the end; these quads are found again only by names
 * that encode color and shape. StopWalk detects a finished connection and, when no blank cells
 * remain outside the level editor, scores the level and hides the grid, while the remaining
 * methods support the editor: placing sources, clearing and exporting levels.
 */
using UnityEngine;
using System.Collections.Generic;
using Hive.Common;

namespace Games.RalraNexJr {
/// <summary>
/// The block pool (quads) is kept in row-major order by UpdateGrid, and several methods index or
/// scan it directly, so every walk, export or editor call assumes UpdateGrid has already run.
/// </summary>
public class GameGrid: MonoBehaviour {
    /// <summary>
    /// Level map mirrored by the blocks; assigned in UpdateGrid and read by almost every method
    /// here, so it must be set before any walk, export or editor call.
    /// </summary>
    MSGrid cLevel; // current level defined
    // the containers of grids.
    List<GameBlock> quads;
    // lvl status
    bool level_completed;
    string text_win_loose;

    /// <summary>
    /// Receives the select-line and line-complete sounds during walks.
    /// </summary>
    public GameManager myGM; // Game manager.
    public GameObject gridHolder; // Main Holder object for the grids.
    public GameObject gridBackground; // Background for the grids.
    public GameObject gridBackgroundLight;
    // Scripting for the path.
    bool walking;
    /// <summary>
    /// Blocks of the path being drawn, in drawing order: index 0 is the source the walk started on
    /// and the last entry is the head. StopWalk sets it to null after a completed connection, so
    /// code reading it checks for null or an empty list.
    /// </summary>
    public List<GameBlock> path;
    /// <summary>
    /// Color of the path being drawn; together with path_shape it is the match key in PathWalk and
    /// part of the names given to this path's line and corner quads.
    /// </summary>
    PositionColor path_color;
    PositionShape path_shape;
    /// <summary>
    /// Line quads for every path, each named "&lt;color&gt;_&lt;shape&gt;_path"; that name is the
    /// only link from a quad back to its path.
    /// </summary>
    List<GameObject> path_renderers;
    /// <summary>
    /// Corner quads for every path, named "Round_corner_&lt;color&gt;_&lt;shape&gt;" so RemoveTurns
    /// can find them by pair.
    /// </summary>
    List<GameObject> path_turns;
    /// <summary>
    /// Number of filled cells wiped when paths were discarded during this level; reset in
    /// UpdateGrid and turned into the win percentage in StopWalk.
    /// </summary>
    int blocks_failed;
    /// <summary>
    /// Number of discarded paths in this level; each one lowers the efficiency score sent with
    /// LevelComplete.
    /// </summary>
    int fails;
    /// <summary>
    /// Side length of one block in world units for the current map width; line, head and corner
    /// quads are all sized from it.
    /// </summary>
    float tile_size;



        /// <summary>
        /// One reusable quad that shows the end cap of the path being drawn; created on first use
        /// in UpdateGrid and moved and retextured by RedrawPath.
        /// </summary>
        public GameObject path_head;
    
    /// <summary>
    /// Creates the block and turn lists and the background quad when the component object is
    /// constructed; the background's texture and shader are loaded by name from Resources.
    /// </summary>
    public GameGrid() {
        quads = new List<GameBlock>();
            path_turns = new List<GameObject>();
      gridBackground = GameObject.CreatePrimitive(PrimitiveType.Quad); // Create background.
      gridBackground.name = "GridBackground";
      gridBackground.GetComponent<Renderer>().material.mainTexture=Resources.Load<Texture2D>("RalraNex/Textures/grid_bg");
      gridBackground.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
      gridBackground.GetComponent<Renderer>().material.color = Color.white;
  }

    void Update()
    {

    }
    /*The update grid function will not change the block count, but will disable redundant blocks.*/
    public void UpdateGrid(MSGrid grid_map)
    {

        // Both failure counters restart with every level that is loaded.
        blocks_failed = 0;
        fails = 0;
        // The sizing is always in the same 8 by 8 square
        float width = 8;
        float height = 8;
        // Tile size is derived from the fixed 8-unit width and the number of columns, so wider
        // maps give smaller tiles.
        tile_size = Constants.GetTileSizeByWidth(width, grid_map.Map_width);
        // Tiles are placed within an area 0.36 units smaller than the background, which insets the
        // outer tile edges by 0.18 on each side of the background.
        float fittedX = width - 0.36f;
        float fittedY = height - 0.36f;
        gridBackground.gameObject.SetActive(true);
        gridBackground.transform.localScale = new Vector3(width, height);
        gridBackground.transform.position = new Vector3(0, 0, 0.2f);
        gridBackground.name = "grid_background";
        // Blocks are only ever added: a larger map grows the pool by the difference, while a
        // smaller map reuses the first width*height blocks and this loop leaves the others as they
        // were.
        int blockSize = grid_map.Map_width * grid_map.Map_height;
        if (blockSize > quads.Count) {
            BlockFactory(blockSize - quads.Count);
        } 
        // pointer walks the pool in row-major order, so the block for cell (k, j) is quads[k +
        // Map_width * j]; PathWalk depends on this same indexing for long drags.
        int pointer = 0;
        for (int j = 0; j < grid_map.Map_height; j++)
        {
            for (int k = 0; k < grid_map.Map_width; k++)
            {
                GameBlock block = quads[pointer++];
                MapPosition position = grid_map.GetPosition(k, j);
                // Worked example with tile_size 1 and k 0: 0 - 3.82 + 0.5 = -3.32, the center of
                // the first column; each further column adds 1.05, the extra 0.05 being the gap
                // between tiles.
                float x = k * (0.05f + tile_size) - fittedX / 2 + tile_size / 2; // Small hack to fit it.
                // Rows go downward from the top, so a smaller row index gives a larger y; IsTop
                // and the vertical line offsets rely on this.
                float y = -j * (0.05f + tile_size) + fittedY / 2 - tile_size / 2;

                block.grid_x = k;
                block.grid_y = j;
                block.transform.localPosition = new Vector3(x, y, 0);

                    block.gameObject.SetActive(true);
                block.transform.localScale = new Vector2(tile_size,tile_size);
                // Only ColorSource cells show a source; every other block has its source cleared
                // so nothing carries over from a previously loaded level.
                bool is_start = position.Type == PositionType.ColorSource;

                if (is_start)
                {

                    block.SetColorSource(true, position.Color, position.Shape);
                }
                else {
                    block.SetColorSource(false, PositionColor.None,PositionShape.None);
                } 
                block.myGrid = this;
                    // Every reused block also loses any finished-path background from the previous
                    // level.
                    block.SetColorBackground(PositionColor.None); // Nullify the background.
            }
        }
        // The loop above reads grid_map directly; cLevel is switched to the new map only once all
        // blocks are laid out.
        cLevel = grid_map;

        // Setup path renderers.
        path_renderers = new List<GameObject>();
        // Destroys the stored turn quads and resets every block's background before a new level
        // starts.
        RemoveAllPaths();
            // The head is created once and reused across levels; turning off its mesh collider
            // keeps it from receiving the pointer raycasts meant for the blocks below.
            if (path_head == null) {
                path_head = GameObject.CreatePrimitive(PrimitiveType.Quad);
                path_head.GetComponent<MeshCollider>().enabled = false;
            }
            // The head is sized like a tile plus the 0.05 gap, matching line and corner quads, and
            // stays hidden until a path is drawn.
            path_head.transform.localScale = new Vector3(tile_size + 0.05f, tile_size + 0.05f);
            path_head.SetActive(false);
    }
        /// <summary>
        /// Pause and Resume only toggle the public paused flag; no other state changes.
        /// </summary>
        public void Resume() {
            paused = false;
        }
        public void Pause() {
            paused = true;
        }
        public bool paused;

        /// <summary>
        /// Appends to_create quad blocks with a GameBlock component, each starting with the
        /// component disabled; position, scale, coordinates and activation are all set later by
        /// UpdateGrid.
        /// </summary>
        private void BlockFactory(int to_create)
        {
            for (int i = 0; i < to_create; i++)
            {
                GameObject temp = GameObject.CreatePrimitive(PrimitiveType.Quad);
                temp.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                GameBlock game_block = temp.AddComponent<GameBlock>();
                game_block.GetComponent<Renderer>().material.color = new Color(255, 255, 255, 1);
                game_block.myGrid = this;
                game_block.enabled = false;
                quads.Add(game_block);
            }
        }

        /*Allows to blank an element, if it is not actively participating. Removes color backgrounds too*/
    public void BlankGridElement(int posx, int posy)
    {
        // Scans the whole pool rather than indexing it, so every block carrying these coordinates
        // is updated; only visuals change, the level map is left as it is.
        foreach (GameBlock quad in quads)
        {
            if (quad.grid_x == posx && quad.grid_y == posy)
            {
                quad.UpdateVisuals(PositionColor.None, PositionType.Blank);
            }
        }
    }

    /* This method starts the walk, the walk uses mouse position rather than tracking the trigger events of Walk.
     Walk is set active when the block raycast returns whenever the mouse is near the block.  */

    public void StartWalk(GameBlock block)
    {
            // Called when the pointer goes down on a block; what happens depends on whether a path
            // is already in progress and on the clicked cell's type in the map.
            myGM.SoundSelectLine();
        MapPosition pos = cLevel.GetPosition(block.grid_x, block.grid_y);

    /* This code creates a restore point. Sometimes, people are clicking and mistakingly deleting the unfinished paths instead.
     This provides some leniency, if someone is done with the line, they can click and it will become blank, but restore the path
     only if it hasn't been finished. In that case, just remove every line to make room for the new one.
     */
        if (path != null && path.Count>0 ) {
            // The map cell of the path's first block, whose color and shape identify the path
            // currently held in 'path'.
            MapPosition first = cLevel.GetPosition(path[0].grid_x, path[0].grid_y);
           
            // if we are starting a new path on the block that has is already assigned to a different path.
            if(pos.Type==PositionType.ColorSource || pos.Type==PositionType.ColorFill && (pos.Color!=first.Color || pos.Shape!=first.Shape)) { 
                // if we are starting a new path on a different colored node
                    RemovePath(pos.Color, pos.Shape);
                    // Fill cells removed from the map for either pair are added to blocks_failed,
                    // while fails grows by one for the whole teardown.
                    blocks_failed += cLevel.RemoveAllFillsWithColorAndShape(pos.Color, pos.Shape); // remove whatever was attached to this
                    RemovePath(first.Color, first.Shape);
                    // The current path's cells are cleared from the map and the list emptied; a
                    // new path starts below only if the clicked cell is a source.
                    cLevel.ClearGridPath(path);
                    path.Clear();
                    blocks_failed += cLevel.RemoveAllFillsWithColorAndShape(first.Color, first.Shape);
                    fails++;
            }
            else if ( pos.Type == PositionType.ColorFill && pos.PosX==path[path.Count-1].grid_x && pos.PosY == path[path.Count - 1].grid_y) {
            
                // Clicking the current head resumes the walk with the path unchanged.
                walking = true;
            }
            else if (pos.Type == PositionType.ColorFill) { // if there is already something in the location
                                                           // we are extending the line, and not removing it, but we are walking
                                                           // So, we remove appropriate tiles from the current path.
                int index = 0;
                // Cuts the path after the clicked block. Example: path [S, A, B, C], clicking B:
                // index becomes 2, C's map cell is blanked, then RemoveRange(3, 1) leaves [S, A,
                // B]. The search starts at 1, so if no match is found index stays 0, nothing is
                // removed and walking still resumes.
                for (int i = 1; i < path.Count; i++) { // match 
                    var p = path[i];
                    MapPosition positionPath = cLevel.GetPosition(p.grid_x, p.grid_y);
                    if (positionPath.PosX == pos.PosX && positionPath.PosY == pos.PosY) { //split on this by keeping this object.
                        index = i;
                    }
                    else if(index>0) { // signal that the object is getting removed.
                        cLevel.SetPosition(positionPath.PosX, positionPath.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
                    }
                }
                if (index > 0) {
                    // Drops everything after the clicked block, then redraws the shortened path.
                    path.RemoveRange(index+1, path.Count - 1 -index);
                    RedrawPath();
                }
                walking = true;
            }
        }
        else if (pos.Type == PositionType.ColorFill || pos.Type== PositionType.ColorSource) {// if no path was set up, then we still need to remove the fill from the working path. 
            RemovePath(pos.Color, pos.Shape);
            int failed_removed = cLevel.RemoveAllFillsWithColorAndShape(pos.Color, pos.Shape);
            blocks_failed += failed_removed;
            if (failed_removed > 0)
            {
                fails++;
            }
        }
        // Starting on a source, after any cleanup above, begins a fresh path holding only this
        // block; clicking a fill never starts a new path.
        if(pos.Type==PositionType.ColorSource){ // if we started on the block that is a source, then restart walk.
            walking = true;
            path = new List<GameBlock>();
            path.Add(block);
            path_color = pos.Color;
            path_shape = pos.Shape;
            block.color_fill_path = new ColorShapePair(path_color, path_shape);
        }
    }
    /* Continue walk, is done on every update. It removes unnessesary paths if they are hovered symmetrically, also
     * creats the path,
     */
    public void PathWalk(GameBlock block)
    {
        // Called for each hovered block; nothing happens until StartWalk has set walking.
        if (walking)
        { // only if we have called start walk.
            MapPosition current_position = cLevel.GetPosition(block.grid_x, block.grid_y);
            // The current head of the path, used as the reference for retracting and extending.
            GameBlock last_path = path[path.Count - 1];
            MapPosition last_position = cLevel.GetPosition(last_path.grid_x, last_path.grid_y);
            // Hovering a cell already painted with the path's own pair, fill or source, retracts
            // the path back to that block when it sits before the head.
            if (
                current_position.Type != PositionType.Blank
                && current_position.Color == path_color
                && current_position.Shape == path_shape)
            {
                // IF we start mixing lines
                // get index of block
                int index = 0;
                // Linear search; when the block is not in the path, index ends equal to path.Count
                // and the retract branch below is skipped.
                for (index = 0; index < path.Count; index++)
                {
                    if (path[index] == block)
                    {
                        break;
                    }
                }
                // if the block is in the middle.
                if (index < path.Count - 1)
                {

                    // remove bottom block
                    for (int i = index + 1; i < path.Count; i++)
                    {
                        var p = path[i];
                        MapPosition position = cLevel.GetPosition(p.grid_x, p.grid_y);
                        // Source cells keep their source type in the map; only fill cells after
                        // the hovered block are blanked.
                        if (position.Type != PositionType.ColorSource)
                        {
                            cLevel.SetPosition(position.PosX, position.PosY, PositionType.Blank, PositionColor.None, PositionShape.None);
                        }
                    }
                    // Example: with 5 blocks and the pointer back over index 1, RemoveRange(2, 3)
                    // leaves the first two blocks.
                    path.RemoveRange(index + 1, path.Count - index - 1); 
                    RedrawPath(); 
                    
                    return;
                }

            }
            // if we are hovering over a blank space, or over a source, which is the same color as the block.
            if (current_position.Type == PositionType.Blank || ( current_position.Type==PositionType.ColorSource
                && current_position.Color == path_color
                && current_position.Shape==path_shape))
            { // we remove tiles only from the path, tiles on the board some remain, if desired
                // Once the head is a matching source and is not the lone starting block, the
                // connection is complete and further hovering adds nothing.
                if (last_position.Type == PositionType.ColorSource
                    && last_position.Color == path_color
                    && last_position.Shape == path_shape && path.Count > 1) {
                    return; // link is complete.
                }
                    
            // make sure tehy are reachable
            int dist_x = Mathf.Abs(current_position.PosX-last_path.grid_x);
                int dist_y = Mathf.Abs(current_position.PosY-last_path.grid_y) ;
                if (dist_x+dist_y ==1) {
                   // if the distance is one in the 
                    
                    path.Add(block);
                    block.color_fill_path = new ColorShapePair(path_color, path_shape);
                    PositionType type = PositionType.ColorFill;
                    // A matching source keeps its source type in the map when the path reaches it,
                    // so it stays a source rather than becoming a fill.
                    if (current_position.Type == PositionType.ColorSource) {
                        type = PositionType.ColorSource;
                    }
                    cLevel.SetPosition(current_position.PosX, current_position.PosY, type, path_color, path_shape);
                    RedrawPath();
                    
                }
                // The pointer skipped several cells along a column, so the cells in between are
                // filled one at a time. The step (current - last) / dist_y is +1 or -1 in integer
                // division; e.g. head at row 2 and pointer at row 5 tries rows 3, 4 and 5.
                if (dist_x == 0 && dist_y > 1)
                { // even for long drags.
                    for (int i = 1; i <= dist_y; i++)
                    {
                        MapPosition candidate = cLevel.GetPosition(last_path.grid_x, last_path.grid_y + (current_position.PosY - last_path.grid_y) / dist_y * i);
                       
                        // Only blank candidates are added; the first non-blank cell, even a
                        // matching source, ends the run.
                        if (candidate.Type == PositionType.Blank)
                        {
                            // Row-major lookup, the same order UpdateGrid used to lay out the
                            // pool.
                            GameBlock gridBlock = quads[candidate.PosX + cLevel.Map_width * candidate.PosY];
                            path.Add(gridBlock);
                            gridBlock.color_fill_path = new ColorShapePair(path_color, path_shape);
                            PositionType type = PositionType.ColorFill;
                            if (candidate.Type == PositionType.ColorSource)
                            {
                                type = PositionType.ColorSource;
                            }
                            cLevel.SetPosition(candidate.PosX, candidate.PosY, type, path_color, path_shape);
                            RedrawPath();
                        } else
                        {
                            break;
                        }
                    }

                }
                // Same as above for a jump along a row; jumps that change both row and column by
                // more than a single step add nothing.
                if (dist_y == 0 && dist_x > 1)
                {

                    for (int i = 1; i <= dist_x; i++)
                    {
                        MapPosition candidate = cLevel.GetPosition(last_path.grid_x + (current_position.PosX - last_path.grid_x) / dist_x * i, last_path.grid_y);

                        if (candidate.Type == PositionType.Blank)
                        {
                            GameBlock gridBlock = quads[candidate.PosX + cLevel.Map_width * candidate.PosY];
                            path.Add(gridBlock);
                            gridBlock.color_fill_path = new ColorShapePair(path_color, path_shape);
                            PositionType type = PositionType.ColorFill;
                            if (candidate.Type == PositionType.ColorSource)
                            {
                                type = PositionType.ColorSource;
                            }
                            cLevel.SetPosition(candidate.PosX, candidate.PosY, type, path_color, path_shape);
                            RedrawPath();
                        }
                        else
                        {
                            break;
                        }
                    }

                }
                }

          
            // The head is read again after any change; it is shown while the path has more than
            // one block and does not end on a matching source, that is, while the connection is
            // still open.
            last_path = path[path.Count - 1];
            last_position = cLevel.GetPosition(last_path.grid_x, last_path.grid_y);
           if( path.Count>1 && !(last_position.Type==PositionType.ColorSource 
                && last_position.Color == path_color
                && last_position.Shape == path_shape)){
            path_head.SetActive(true);
            }
            else {
                path_head.SetActive(false);
            }
        }

    }


    public void StopWalk(GameBlock block)
    {
        // Called on pointer release; the walk ends either way.
        walking = false;
        // A path of zero or one block, such as a tap on a source, is thrown away along with its
        // line quads and map cells.
        if (path == null || path.Count < 2)
        {
            RemovePath(path_color, path_shape);
            if (path != null)
            {
                cLevel.ClearGridPath(path);
                path.Clear();
        }
            path_head.SetActive(false);
            return;
    }
        GameBlock b0 = path[0];
        GameBlock b1 = path[path.Count - 1];
        MapPosition pos0 = cLevel.GetPosition(b0.grid_x, b0.grid_y);
        MapPosition pos1 = cLevel.GetPosition(b1.grid_x, b1.grid_y);

        // A connection counts only when the last block is a source of the same pair and a cell
        // other than the starting one.
        if (pos1!= pos0 && pos1.Type == PositionType.ColorSource && pos1.Color == path_color && pos1.Shape == path_shape)
        { // if the position is the same color and not the same source, connect
            myGM.SoundLineComplete();
            // The level is won when the map has no blank cells left, except when the main camera's
            // game manager is in the level editor state.
            if (!cLevel.HasBlanks() && GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManager>().gameState!= GS.LevelEditor)
            {
                // Worked example for a 5x5 map: count 25, (int)sqrt gives 5, so each fail costs
                // 100 / 5 = 20 and two fails give efficiency 60; blocks_failed 4 halves to 2,
                // percentage 0.08 and the message shows 92% with "GOOD". Efficiency has no lower
                // bound, so enough fails make it negative.
                int count = cLevel.Map_width * cLevel.Map_height;
                blocks_failed /= 2;
                float percentage = ((float)blocks_failed / count);
                int efficiency = 100 - fails * (100 / (int)Mathf.Sqrt(count));
                Debug.Log("Calling level finished.");
                // Broadcast with DontRequireReceiver, so nothing fails if no component under the
                // main camera handles LevelComplete.
                GameObject.FindGameObjectWithTag("MainCamera")
                        .BroadcastMessage("LevelComplete", efficiency, SendMessageOptions.DontRequireReceiver);
                GameManager.message = "Win total percetage " + ((1 - percentage) * 100) + "% " + GetLevelStatus(1 - percentage);
                HideAndDisable();
            }
            // Every block of the finished path gets the path color as background, which marks it
            // as connected.
            foreach(GameBlock gm in path) {
                gm.SetColorBackground(path_color);
            }
                // The split is used here only for logging the number of straight runs.
                var all_paths =QuadLineRenderer.SplitToStraigthLines(path);
            Debug.Log("Paths to decorate :" + all_paths.Count );

            // Clearing path sends the next StartWalk down its no-path branch; the finished path's
            // line quads stay in path_renderers under their pair's name.
            path = null;
            path_color = PositionColor.None;
            path_shape = PositionShape.None;
        }
        // The head is hidden when nothing is being drawn; an unfinished path keeps the head as
        // PathWalk left it.
        if (path == null || path.Count==0) {
            path_head.SetActive(false);
        }
    }
        /// <summary>
        /// Maps the share of cells that were never wiped to a label: exactly 1 gives "PERFECT",
        /// above 0.8 "GOOD", above 0.6 "OKAY", anything else "COMPLETE"; a value of exactly 0.8
        /// falls to "OKAY".
        /// </summary>
        public string GetLevelStatus(float percent) {
            if (percent == 1) return "PERFECT";
            if (percent > 0.8f) return "GOOD";
            if (percent > 0.6) return "OKAY";
            Debug.Log("LevelComplete!");
            return "COMPLETE";
        }
    

    
    // Redraws the path on the grid depending on the current list of paths.
    public void RedrawPath()
    {
        // Splits the path into straight runs with QuadLineRenderer.SplitToStraigthLines; one line
        // quad of the current pair is kept per run.
        List<List<GameBlock>> paths = QuadLineRenderer.SplitToStraigthLines(path);

        List<GameObject> renderers = GetCurrentPathRenderers();
        // A positive difference creates line quads and a negative one destroys the surplus, after
        // which the list is fetched again so it matches the runs one to one.
        AddRemovePathRenderers(paths.Count - renderers.Count);
        renderers = GetCurrentPathRenderers();
        // All corners of the current pair are destroyed and rebuilt on every redraw.
        RemoveTurns(path_color,path_shape); // Remove everything turns.
        for (int i = 0; i < paths.Count; i++) {
            var paht = paths[i];
            var renderer = renderers[i];
            GameBlock start = paht[0];
            GameBlock end = paht[paht.Count - 1];
            var is_horizontal = start.grid_y == end.grid_y;
            var scaleFactor = 0f;
            // Each run end that is a source lengthens the line by half a tile, so the line reaches
            // into the source tile.
            var offsetFactor = (start.IsColorSource() ? tile_size / 2 : 0) + (end.IsColorSource() ? tile_size / 2 : 0);
            var distance_x = Mathf.Abs(start.grid_x - end.grid_x);
            var distance_y = Mathf.Abs(start.grid_y - end.grid_y);
        
            // Every run but the last ends in a turn; the corner goes on the run's end block,
            // oriented from the run's start and from the far end of the next run.
            bool is_turn = paths.Count > 1 && !(i == paths.Count - 1);
            if (is_turn) {
                var next_path = paths[i + 1];
                GameBlock start_curve = next_path[next_path.Count - 1];// last block of the next segment
                CreateTurn(end, start, start_curve);
            }
            // A single-block run has distance 0 and places no line quad.
            if (is_horizontal && distance_x > 0) // if the lines is closed line then it is needed to not draw.
            { // render a horizontal line element.
                var position = FindMiddlePointHorizontal(start.transform.localPosition, end.transform.localPosition);
                // the gap is 0.05f
                scaleFactor = (distance_x-1) * (0.05f + tile_size) + offsetFactor; // find correct offset.
                var centering_offset_x = 0f;
                // A source end lengthens the line on that side only, so to keep the other end
                // fixed the center shifts a quarter tile toward the source: left when the source
                // is the left end, right otherwise.
                if (start.IsColorSource() && IsLeft(start, end)) {
                    centering_offset_x -= tile_size / 4;
                }
                    if (start.IsColorSource() && !IsLeft(start, end))
                    {
                        centering_offset_x +=tile_size / 4;
                    }
                if (end.IsColorSource() && IsLeft(end, start)) {
                    centering_offset_x -= tile_size / 4;
                }
                    if (end.IsColorSource() && !IsLeft(end, start))
                    {
                        centering_offset_x += tile_size / 4;
                    }
                if (scaleFactor > 0) scaleFactor += 0.0125f;
                // Line thickness is a tile plus the 0.05 gap, matching the head and corner quads;
                // z -0.15 places lines in front of the blocks at z 0.
                renderer.transform.localScale = new Vector3(scaleFactor, tile_size + 0.05f);
                renderer.transform.localPosition = new Vector3(position.x + centering_offset_x,position.y, -0.15f);
                // Horizontal lines use the texture with the "_90" suffix.
                renderer.GetComponent<Renderer>().material.mainTexture = GetTextureForPath(false, true);

            }
            // Vertical runs mirror the horizontal case; IsTop means a smaller row index, which
            // UpdateGrid places higher, so a source above shifts the line up by a quarter tile.
            if (!is_horizontal && distance_y > 0)
            { // render a vertical line element.
                var position = FindMiddlePointVertical(start.transform.localPosition, end.transform.localPosition);
                scaleFactor = (distance_y-1) * (0.05f + tile_size) + offsetFactor;
                var centering_offset_y = 0f;
                // Position Center Y Line
                if (start.IsColorSource() && IsTop(start, end))
                {
                    centering_offset_y +=tile_size / 4;
                } if (start.IsColorSource() && !IsTop(start, end))
                {
                    centering_offset_y -=tile_size / 4;
                }
                if (end.IsColorSource() && IsTop(end, start))
                {
                    centering_offset_y += tile_size / 4;
                }
                if (end.IsColorSource() && !IsTop(end, start))
                {
                    centering_offset_y -= tile_size / 4;
                }
                if (scaleFactor > 0) scaleFactor += 0.0125f;
                renderer.transform.localScale = new Vector3(tile_size + 0.05f, scaleFactor);
                renderer.transform.localPosition = new Vector3(position.x, position.y+centering_offset_y , -0.15f);
                renderer.GetComponent<Renderer>().material.mainTexture = GetTextureForPath(true, false);

            }
            // check if it's a head
            if (i == paths.Count - 1) {
            // if this is the last path. 
            // Place the path head at the end of the drawn line.
                ApplyHead(start, end);
                    // The head sits on the last block of the last run, slightly in front of the
                    // block.
                    path_head.SetActive(true);
                    path_head.transform.localPosition = end.transform.localPosition + new Vector3(0,0,-0.15f);
                }
        }

    }
        /// <summary>
        /// True when the first block is in a smaller column than the second.
        /// </summary>
        private bool IsLeft(GameBlock block_one, GameBlock block_two) {
            if (block_one.grid_x<block_two.grid_x) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when the first block is in a smaller row index, which is higher on screen.
        /// </summary>
        private bool IsTop(GameBlock block_one, GameBlock block_two)
        {
            if (block_one.grid_y < block_two.grid_y)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Plain average of x and y; z is taken from the first point.
        /// </summary>
        private Vector3 FindMiddlePointHorizontal(Vector3 point_one, Vector3 point_two) {
            var x = (point_one.x + point_two.x) /2;
            var y = (point_one.y + point_two.y) / 2;
            var z = point_one.z;
            return new Vector3(x,y,z);
        }
        /// <summary>
        /// Keeps the first point's x and averages only y, since a vertical run shares one column.
        /// </summary>
        private Vector3 FindMiddlePointVertical(Vector3 point_one, Vector3 point_two)
        {
            return new Vector3(point_one.x, (point_one.y/2 + point_two.y/2), point_one.z);
        }

        /// <summary>
        /// Picks the head texture from the path color and the direction from run start to end: a
        /// run heading down gives "&lt;color&gt;_End_Top", because CompareBlocks reports the start
        /// as above the end. A single-block run compares a block to itself and gives "Bottom".
        /// </summary>
        private void ApplyHead(GameBlock start_path, GameBlock end_path) {
            var result = CompareBlocks(start_path, end_path);
            path_head.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Materials/" + path_color+"_End_"+result);
            path_head.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
            path_head.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
        }

        /// <summary>
        /// Adds one corner quad over the turning block. Example: arriving from above ("Top") and
        /// leaving to the right ("Right") gives "&lt;color&gt;_Top_Right_Corner"; when the arrival
        /// is horizontal the outgoing direction is named first, so the vertical direction always
        /// leads.
        /// </summary>
        private void CreateTurn(GameBlock block_for_turn, GameBlock start_curve_path, GameBlock end_curve_path) {
            var result_start = CompareBlocks(start_curve_path, block_for_turn);
            var result_end = CompareBlocks(end_curve_path, block_for_turn);
            // Named by pair, not by position, so RemoveTurns can later destroy every corner of
            // this pair.
            var name = "Round_corner_"+path_color+"_"+path_shape;

            var texture = string.Empty;
            if (result_start == "Top" || result_start == "Bottom") {
                texture = path_color + "_" + result_start +"_"+ result_end + "_Corner";
            } else {
                texture = path_color +"_"+ result_end + "_" + result_start + "_Corner";
            }

            var turn = GameObject.CreatePrimitive(PrimitiveType.Quad);
            var localScale = block_for_turn.transform.localScale;
            turn.transform.localScale = new Vector3(localScale.x + 0.05f, localScale.y + 0.05f, localScale.z);
          
            turn.name = name;
            var position = block_for_turn.transform.localPosition;
            turn.transform.localPosition = new Vector3(position.x,position.y, -0.15f);
            path_turns.Add(turn);
            turn.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>("RalraNex/Materials/"+ texture);
            turn.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
            // Corner colliders are turned off so corners do not take the pointer raycasts meant
            // for the blocks.
            turn.GetComponent<Renderer>().GetComponent<Collider>().enabled = false;
            turn.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
        }
        /// <summary>
        /// Says where the first block lies relative to the second: same column gives "Top" or
        /// "Bottom", same row gives "Left" or "Right", anything else "Undefined"; identical
        /// coordinates give "Bottom".
        /// </summary>
        private string CompareBlocks(GameBlock one, GameBlock two) {
            if (one.grid_x==two.grid_x) {
                if (one.grid_y<two.grid_y) {
                    return "Top";
                } else
                {
                    return "Bottom";
                }
            }
            if (one.grid_y == two.grid_y)
            {
                if (one.grid_x < two.grid_x)
                {
                    return "Left";
                }
                else
                {
                    return "Right";
                }
            }
            return "Undefined";
        }
        
    /// <summary>
    /// Only the horizontal flag changes the result; vertical lines use the plain
    /// "&lt;color&gt;_line" texture.
    /// </summary>
    private Texture2D GetTextureForPath(bool vertical, bool horizontal) {
        var extension = string.Empty;
            if (horizontal)
            {
                extension = "_90";
            }
        return Resources.Load<Texture2D>("RalraNex/Materials/" + path_color +"_line"+extension);
    }
        // Remove turns of current color.
    public void RemoveTurns(PositionColor color, PositionShape shape) { // removes all turns with the specified color and shape

            // Matches are collected first and removed in a second pass, because a List cannot be
            // modified while it is being enumerated.
            var garbage = new List<GameObject>();
            foreach (var obj in path_turns) {
                if (obj.name == "Round_corner_"+color+"_"+shape) {
                    garbage.Add(obj);
                }
            }
            foreach (var obj in garbage) {
                path_turns.Remove(obj);
                Destroy(obj);
            }
    }
    /*Adds or removes existing renderers to accomodate for the current path spread. */
    public void AddRemovePathRenderers(int count) {

        // count is the number of runs minus the number of line quads already carrying the current
        // pair's name.
        if (count == 0) return;
        if (count > 0) { 
        // add game objects.
            for (int i = 0; i < count; i++) {
                GameObject go = GameObject.CreatePrimitive(PrimitiveType.Quad);
                // New quads take the current pair's name so GetCurrentPathRenderers and RemovePath
                // can find them.
                go.name = path_color + "_" +path_shape+"_path";
                go.transform.localScale = new Vector3(tile_size, tile_size * 1, 1);
                go.transform.position = new Vector3(0, 0, -0.15f);
                go.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Transparent");
                go.GetComponent<Renderer>().material.SetColor("_Color", Color.white);
                // Line quad colliders are turned off so lines do not block raycasts to the blocks.
                go.GetComponent<Renderer>().GetComponent<Collider>().enabled = false;
                path_renderers.Add(go);
            }
        }
        else {
        // remove game objects.
            RemovePath(path_color,path_shape, Mathf.Abs(count));
        }

    }

    /// <summary>
    /// Maps the path color to RGB, dividing 0 to 255 channel values by 255 into Unity's 0 to 1
    /// range; any unlisted color, None included, gives grey.
    /// </summary>
    private Color getColorByCurrentPath() {
        switch (path_color)
        {
            case PositionColor.Blue:
                return new Color(103f / 255, 191f / 255, 244f / 255);
            case PositionColor.Green:
                return new Color(141f / 255, 222f / 255, 54f / 255);
            case PositionColor.Red:
                return Color.red;

            case PositionColor.Yellow:
                return Color.yellow;

            case PositionColor.Magenta:
                return new Color(245f / 255, 54f / 255, 132f / 255);

            case PositionColor.Black:
                return Color.black;

            case PositionColor.Gray:
                return Color.gray;

            case PositionColor.Cyan:
                return Color.cyan;

            case PositionColor.Orange:
                return new Color(255f / 255, 150f / 255, 72f / 255);

            case PositionColor.Purple:
                return new Color(185f / 255, 63f / 255, 199f / 255);

            case PositionColor.Brown:
                return new Color(130F / 255, 95f / 255, 0 / 255);

            default:
                return Color.grey;
    }
}
        // Removes path and source of a certain block.
    public void RemovePathAndSources(GameBlock gameBlock) {
            // Removes a block's whole pair: its line and corner quads, its fill cells in the map,
            // and then both of its sources.
            MapPosition position = cLevel.GetPosition(gameBlock.grid_x, gameBlock.grid_y);
            RemovePath(position.Color, position.Shape); // Remove the entire path,
            cLevel.RemoveAllFillsWithColorAndShape(position.Color, position.Shape); // remove the stuff inside the path
            RemoveBothSources(gameBlock);
        }

    
        /* Removes sources with the same color-shape pair*/
    public void RemoveBothSources(GameBlock gameBlock)
        {
            // The pair to remove comes from the block's source data when it is a source, otherwise
            // from the path fill it carries.
            MapPosition position = cLevel.GetPosition(gameBlock.grid_x, gameBlock.grid_y);
            cLevel.RemoveAllFillsWithColorAndShape(position.Color, position.Shape); // remove the stuff inside the path
            PositionColor color = PositionColor.None;
            PositionShape shape = PositionShape.None;
            if (gameBlock.IsColorSource())
            {
                color = gameBlock.color_shape.color;
                shape = gameBlock.color_shape.shape;
            }
            else {
                color = gameBlock.color_fill_path.color;
                shape = gameBlock.color_fill_path.shape;
            }


            foreach (var block in quads)
            {
                // Blocks without a source are skipped; every source of the pair is cleared both on
                // the block and in the level map.
                if (block.color_shape==null) continue;
                if (block.color_shape.color == color && block.color_shape.shape==shape)
                {
                    block.SetColorBackground(PositionColor.None); // Nullify the background.
                    block.RemoveColorSource();
                    MapPosition targetPositionAll = cLevel.GetPosition(block.grid_x, block.grid_y);
                    targetPositionAll.SetType(PositionType.Blank, PositionColor.None, PositionShape.None);
                    block.color_fill_path = null;
                    block.color_shape = null;
                
           }

        }

    }

        /// <summary>
        /// True when the block's cell is neither fill nor source; stops at the first block with
        /// matching coordinates and returns true when none matches.
        /// </summary>
        public bool IsEmpty(GameBlock gameBlock) {
            foreach (var block in quads) {
                if (block.grid_x == gameBlock.grid_x && block.grid_y == gameBlock.grid_y) {
                    MapPosition position = cLevel.GetPosition(block.grid_x, block.grid_y);
                    return position.Type!= PositionType.ColorFill && position.Type != PositionType.ColorSource;
                }
            }
            return true;
        }

    /// <summary>
    /// Destroys the pair's corners, resets the backgrounds of blocks carrying the pair, then
    /// destroys line quads named for the pair. count 0 removes them all; otherwise the first count
    /// in list order go, so count 2 with 5 quads leaves 3.
    /// </summary>
    public void RemovePath(PositionColor color, PositionShape shape, int count =0)
        {
            RemoveTurns(color,shape);
            foreach (var block in quads) {
                if (block.color_fill_path!=null && block.color_fill_path.color == color && block.color_fill_path.shape == shape)
                block.SetColorBackground(PositionColor.None); // Nullify the background.
            }

            var search_terms = color + "_" + shape + "_path"; // The active Game objects to remove.
            var active_path_renderers = new List<GameObject>();
            foreach (var go in path_renderers)
            {
                if (go.name == search_terms)
                {
                    active_path_renderers.Add(go);
                }
            }
            // i counts every matching quad, so the limit is applied in list order.
            int i = 0;
            foreach (var go in active_path_renderers)
            {
                if (count == 0 || i < count)
                {
                    Destroy(go);
                    path_renderers.Remove(go);
                }
                i++;
            }
        }

        // Clears paths on the blocks and removes path renderers.
   public void RemoveAllPaths() {
            // path_renderers is first created in UpdateGrid, so this can run before any level is
            // loaded.
            if (path_renderers != null)
            {
                foreach (var go in path_renderers)
                {
                    Destroy(go);
                }
                path_renderers.Clear();
            }
            foreach (var turn in path_turns) {
                Destroy(turn);
            }
            path_turns.Clear();
            foreach (var block in quads)
            {
                block.SetColorBackground(PositionColor.None); // Nullify the background.
            }

        }
        // Removes the color sources from all blocks.
        public void RemoveAllColorSources()
        {
            // Calls RemoveColorSource on every pooled block; the level map is not changed here.
            foreach (var block in quads)
            {
                block.RemoveColorSource();
            }

        }
        /// <summary>
        /// Returns a new list holding only the line quads named for the current path's pair.
        /// </summary>
        public List<GameObject> GetCurrentPathRenderers() {
            var search_terms = path_color + "_" + path_shape + "_path"; // Name of the active path renderers.
            var active_path_renderers = new List<GameObject>();
            foreach (var go in path_renderers)
            {
                if (go.name == search_terms)
                {
                    active_path_renderers.Add(go);
                }
            }
            return active_path_renderers;
        }
        // Go through each grid element and disable it.

        public void DisableGrid() {
            // Only active blocks get can_click set to false; inactive pooled blocks are left as
            // they are.
            foreach (var block in quads) {
                if (block.gameObject.activeSelf) {
                    block.can_click = false;
                }
            }
        }
        public void Terminate() {
            // Stops a coroutine started on this component under the name "EnableGrids", if there
            // is one, then clears all lines, corners and sources.
            StopCoroutine("EnableGrids");
            RemoveAllPaths();
            RemoveAllColorSources();
        }

        // Disable level grid after the level is done.
        public void HideAndDisable()
        {
            // Deactivates every pooled block and the background; UpdateGrid activates the ones it
            // needs again.
            foreach (var block in quads) {
                block.gameObject.SetActive(false);
            }
            gridBackground.SetActive(false);

        }

        // Copies the solution to the clipboard if the grid is filled.
        public void ExportSolutionToClipBoard()
        {
            // A solution is exported only when the map has no blank cells; the result goes to the
            // static GameManager.clipBoard and message fields.
            if (cLevel.HasBlanks()) {
                GameManager.message= "invalid solution";
                return;
            }
            GameManager.clipBoard = cLevel.ExportForServer();
            GameManager.message = "copied to clipboard";
        }

        public void ExportToClipboard()
        {
            // A level is valid when it has at most two sources per allowed color. Example: width 5
            // allows 4 colors, so up to 8 sources; 9 sources give diff -1 and "invalid level".
            var max_colors = MaxColors();
            var current_colors = GetColorSourceCount();
            var diff = max_colors * 2 - current_colors;
            if (diff >= 0)
            {
                // The pair count passed is current_colors / 2 in integer division, so 7 sources
                // export as 3 pairs.
                var exp= cLevel.Export(current_colors / 2);
                GameManager.clipBoard = exp;
                GameManager.message = "copied to clipboard";
            }
            else
            {
                GameManager.message = "invalid level";
            }

        }

    /*Runs when the input field is requested.*/
    public void RequestColorSourceInput(GameBlock gameBlock){
            // Places a source on the clicked block using the first predefined pair that does not
            // yet have both of its sources, updating both the block and the map.
            myGM.SoundSelectLine();
        var max_colors = MaxColors();
        var current_colors = GetColorSourceCount();
        var diff = max_colors * 2 - current_colors;
       Debug.Log(diff);
        // Returns when the number of sources placed equals exactly 2 * (width - 1).
        if(diff==0) return; // if all the color sources were used up
        PositionColor empty_color = PositionColor.None;
        PositionShape empty_shape = PositionShape.None;
        foreach (var pair in cLevel.predef_sequences) {
            if (!HasColorSourceStartAndEnd(pair)) {
                empty_color = pair.color;
                empty_shape = pair.shape;
                break;
            }
        }

		// When every predefined pair already has both sources, empty_color stays None and nothing
		// is placed.
		if (empty_color != PositionColor.None && empty_shape != PositionShape.None) {
			gameBlock.SetColorSource (true, empty_color, empty_shape);
			cLevel.SetPosition (gameBlock.grid_x, gameBlock.grid_y, PositionType.ColorSource, empty_color, empty_shape);
	       }

}
    /* Makes sure that color sources are always placed after something.*/
public void RequestColorSourceInputAtTheEnd(GameBlock gameBlock){
        // Acts only when the clicked block is part of the current path; the source then goes on
        // the path's last block, not on the clicked one.
        if(path == null || !path.Exists(p => {
            return p.grid_x == gameBlock.grid_x && p.grid_y == gameBlock.grid_y;
        }))
            return;
        var max_colors = MaxColors();
        var current_colors = GetColorSourceCount();
        var diff = max_colors * 2 - current_colors;
        Debug.Log(diff);
        if(diff==0) return; // if all the color sources were used up
        PositionColor empty_color = PositionColor.None;
        PositionShape empty_shape = PositionShape.None;
        foreach (var pair in cLevel.predef_sequences) {
            if (!HasColorSourceStartAndEnd(pair)) {
                empty_color = pair.color;
                empty_shape = pair.shape;
                break;
            }
        }
        if (path == null)
        {
            return;
        }
    if(path.Count==0) {return;}
		if (empty_color != PositionColor.None && empty_shape != PositionShape.None) {
			var last_block = path [Mathf.Max(0, path.Count - 1)];

			last_block.SetColorSource(true, empty_color, empty_shape);
			cLevel.SetPosition(last_block.grid_x, last_block.grid_y, PositionType.ColorSource, empty_color, empty_shape);
	       }

}

/// <summary>
/// True only for exactly two source blocks of the pair; one or three give false.
/// </summary>
public bool HasColorSourceStartAndEnd(ColorShapePair pair){
        var count=0;
        foreach (var block in quads) {
            if (block.IsColorSource() && block.color_shape.color == pair.color && block.color_shape.shape == pair.shape) {
                count++;
            }
        }
        return count == 2;
}
        /// <summary>
        /// Allowed number of colors is the map width minus one, e.g. 5 for a 6-wide map.
        /// </summary>
        private int MaxColors()
        {
            return cLevel.Map_width-1;
        }
        /// <summary>
        /// Counts source blocks across the whole pool.
        /// </summary>
        private int GetColorSourceCount()
        {
            var count = 0;
            foreach (var block in quads)
            {
                if (block.IsColorSource())
                {
                    count++;
                }
            }
            return count;
        }

    /* Blanks the level position of the given block. */
    public void UpdateLevelState(GameBlock quad) {
            // Blanks the cell in the level map only; the block's visuals are not changed.
            cLevel.SetPosition(quad.grid_x, quad.grid_y, PositionType.Blank, PositionColor.None, PositionShape.None);

        }

        public string Save() {
            // Exports with the maximum color count for this width, whereas ExportToClipboard
            // passes the number of placed pairs.
            return cLevel.Export(MaxColors());
        }

        public void Clear() {
            // Clears all lines, corners and sources, then blanks the level map itself.
            RemoveAllPaths();
            RemoveAllColorSources();
            cLevel.SetBlank();
        }

        // Debug only function.
    private void PrintGrid() {
        // Logs coordinates, blockType and flipped for each active block.
        foreach (var block in quads) {
            if (block.gameObject.activeSelf){
                Debug.Log(block.grid_x+"x"+block.grid_y + " =?"+block.blockType+" " + block.flipped);
            }
        }
    }



}
}
