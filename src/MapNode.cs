/*
 * Drives one clickable map node. Each frame, Update uses the loaded scene to decide whether clicks
 * are accepted, and OnMouseDown routes a click, by nodeType, to the object tagged MapCamera.
 * BuildSubNodes turns the serialized SubNode list into quad objects, draws a line quad from this
 * node to each one, attaches a new MapNode to each, and picks its texture and unlockState from the
 * day records in MCP.userInfo. The static isEditor flag is shared by every node and switches on
 * position tracking, dragging and line recalculation. The static textures are only read here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MapNode : MonoBehaviour
{
    /// <summary>
    /// In editor mode these copy the world position every frame, and BuildSubNodes uses posX and
    /// posY as the start point of each line.
    /// </summary>
    public float posX;
    public float posY;
    public float posZ;

    public Vector3 mousePos;
    public static bool isEditor;

    public enum UnlockState
    {
        locked,
        unlocked,
        collected,
        normal
    }

    /// <summary>
    /// normal is the starting value, and Init restores it; BuildSubNodes sets locked, unlocked or
    /// collected only on the sub-nodes' components.
    /// </summary>
    public UnlockState unlockState = UnlockState.normal;

    public static Texture gameUnlockIcon;
    public static Texture zbRewardIcon;

    public static Texture lockedChestIcon;
    public static Texture openChestIcon;

    public static Texture gameLockedIcon;
    public static Texture zbRewardLockIcon;

    public static Texture unlockedChestIcon;
    public static Texture zbRewardCompletedIcon;
    public static Texture gameCompletedIcon;   

    /// <summary>
    /// ob is filled by BuildSubNodes; posX, posY and posZ become the quad's localPosition under its
    /// parent.
    /// </summary>
    [System.Serializable]
    public class SubNode
    {        
        public GameObject ob;
        public float posX;
        public float posY;
        public float posZ;
        public Vector3 localScale;
        public Transform parent;
        public ZingMapNodeType nodeType;
    }

    public List<SubNode> subNodes;

    public ZingMapNodeType nodeType;
    public int dayIndex;

    public enum ZingMapNodeType
    {
        currentInsightDay,
        currentDay,
        futureDay,
        friendDay,
        insightDay,
        insightFuture,
        pastDay,
        Behavioural,
        Game,
        ZbUnlock,
        Chest
    }

    public bool bMovementEnabled;

    /// <summary>
    /// Replaces subNodes with an empty list, so any serialized entries are lost; BuildSubNodes then
    /// has nothing to build until the list is filled again.
    /// </summary>
    public void Init()
    {
        unlockState = UnlockState.normal;
        subNodes = new List<SubNode>();        
    }

    /// <summary>
    /// In scenes other than the three named below, bMovementEnabled keeps whatever value it last
    /// had, which starts as false.
    /// </summary>
    void Update()
    {
        if(isEditor)
        {
            posX = transform.position.x;
            posY = transform.position.y;
            posZ = transform.position.z;
        }

        // These two scenes read PlayerController, and they need an object tagged
        // PlayerController. On the course map clicks follow the map's own switch.
        if (Application.loadedLevelName == "Main_Screen" || Application.loadedLevelName == "Main_Screen_Blank")
            bMovementEnabled = GameObject.FindGameObjectWithTag("PlayerController").GetComponent<PlayerController>().arrived;
        else if (Application.loadedLevelName == "MyZing_Screen")
            bMovementEnabled = GameObject.FindGameObjectWithTag("MapCamera").GetComponent<ZingMap>().GetMouseClickEnabled();
    }

    /// <summary>
    /// The quads made by CreatePrimitive carry a MeshCollider, so sub-nodes receive this callback
    /// too. The two type checks below do not overlap, so a click opens at most one popup.
    /// </summary>
    void OnMouseDown()
    {
        if(bMovementEnabled)
        {
            if(nodeType == ZingMapNodeType.currentDay || nodeType == ZingMapNodeType.currentInsightDay || nodeType == ZingMapNodeType.insightDay ||
                nodeType == ZingMapNodeType.friendDay || nodeType == ZingMapNodeType.ZbUnlock)
            {
                // With DontRequireReceiver, nothing happens if no ShowPopUp method exists on that
                // object; the node itself is passed as the argument.
                GameObject.FindGameObjectWithTag("MapCamera").SendMessage("ShowPopUp", this, SendMessageOptions.DontRequireReceiver);
            }

            // Reward nodes open the popup that reads the selected node.
            if(nodeType == ZingMapNodeType.Game || nodeType == ZingMapNodeType.Chest || nodeType == ZingMapNodeType.Behavioural)
            {
                GameObject.FindGameObjectWithTag("MapCamera").GetComponent<ZingMap>().ShowSubPopUp(this, transform);
            }
        }
    }

    public void BuildSubNodes()
    {
        if (subNodes != null)
        {
            int index = 0;

            foreach (SubNode node in subNodes)
            {
                // Each call creates new objects, so calling it twice duplicates the quads and
                // overwrites the ob references.
                node.ob = GameObject.CreatePrimitive(PrimitiveType.Quad);
                node.ob.layer = LayerMask.NameToLayer("Map");

                // Entries with no parent take the parent field of the entry before them, which may
                // itself be null, but only from index 2 on; entries 0 and 1 without a parent stay
                // at the scene root.
                if (node.parent != null)
                    node.ob.transform.parent = node.parent;
                else if (index > 1)
                    node.ob.transform.parent = subNodes[index - 1].parent;
                

                node.ob.transform.localScale = node.localScale;
                node.ob.transform.localPosition = new Vector3(node.posX, node.posY, node.posZ);
                node.ob.name = "Day " + dayIndex + " SubNode";

                GameObject lineOb = GameObject.CreatePrimitive(PrimitiveType.Quad);
                lineOb.GetComponent<Renderer>().sharedMaterial = Resources.Load("Materials/transparent") as Material;

                // v is this node's own position fields and v1 is the sub-node's local position;
                // the line is then placed in node.parent's local space.
                Vector2 v = new Vector2(posX, posY);
                Vector2 v1 = new Vector2(node.posX, node.posY);

                float distance = Vector2.Distance(v, v1);

                // Your desired forward vector
                Vector2 forward = -Vector2.right;
                // Step 1
                float angle = Vector2.Angle(v1 - v, forward);
                // Step 2
                Vector3 cross = Vector3.Cross(v1 - v, Vector2.right);
                // Vector2.Angle is unsigned (0–180 from the -x axis), and the cross product's z
                // equals -(v1 - v).y, so directions pointing downward get 360 minus the angle.
                // Example: from (0,0) to (0,1) the angle is 90 and stays 90; from (0,0) to (0,-1)
                // it is 90, becomes 270, and the Rotate below turns by -270.
                if (cross.z > 0)
                    angle = 360f - angle;

                // The line always uses this entry's own parent field, even when the sub-node took
                // the previous entry's parent; a null value leaves it at the root.
                lineOb.transform.parent = node.parent;

                lineOb.transform.Rotate(new Vector3(0, 0, 1), -angle);

                // The midpoint of the two points, converted to a Vector3 with z = 0.
                lineOb.transform.localPosition = v + (v1 - v) / 2;
                lineOb.name = "midLine";
                lineOb.layer = LayerMask.NameToLayer("Map");

                // Reading .material makes a per-renderer copy of the transparent material set just
                // above, so this texture affects only this line.
                lineOb.GetComponent<Renderer>().material.mainTexture = Resources.Load("MapIcons/mapline_magenta") as Texture;
                // The length is shortened by 0.1 units; a distance under 0.1 gives a negative x
                // scale.
                lineOb.transform.localScale = new Vector3(distance - 0.1f, 0.1f, 0.1f);    

                // Only nodeType and dayIndex are copied. The new component's subNodes is null, so
                // BuildSubNodes on it does nothing.
                node.ob.AddComponent<MapNode>().nodeType = node.nodeType;
                node.ob.GetComponent<MapNode>().dayIndex = dayIndex;

                if (node.nodeType == ZingMapNodeType.ZbUnlock)
                {
                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                    node.ob.GetComponent<Renderer>().material.mainTexture = Resources.Load("MapIcons/zingbit_locked") as Texture;
                }

                // Day records are matched where record dayIndex equals this dayIndex + 1. The
                // flags (completed, collected) choose the state: (1,0) is unlocked, (0,0) is
                // locked and (1,1) is collected. Any other pair keeps the primitive's default look
                // and the normal state. If several records match, the last one wins. int.Parse
                // throws on non-numeric text, and records with a null field are skipped.
                if (node.nodeType == ZingMapNodeType.Behavioural)
                {
                    if (MCP.userInfo != null)
                    {
                        foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                        {
                            if (day.dayIndex != null && day.completed != null && day.collected != null)
                            {
                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 1 && int.Parse(day.collected) == 0)
                                {                                    
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = zbRewardIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.unlocked;
                                }

                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 0 && int.Parse(day.collected) == 0)
                                {
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = zbRewardLockIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.locked;
                                }                                

                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 1 && int.Parse(day.collected) == 1)
                                {
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = zbRewardCompletedIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.collected;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without userInfo the generic reward texture is shown, and unlockState
                        // stays normal.
                        node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                        node.ob.GetComponent<Renderer>().material.mainTexture = Resources.Load("MapIcons/zingbit_reward") as Texture;
                    }
                }

                // Same matching and flag rules as Behavioural, with the game icons.
                if (node.nodeType == ZingMapNodeType.Game)
                {
                    if (MCP.userInfo != null)
                    {
                        foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                        {
                            if (day.dayIndex != null && day.completed != null && day.collected != null)
                            {
                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 1 && int.Parse(day.collected) == 0)
                                {
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = gameUnlockIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.unlocked;
                                }

                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 0 && int.Parse(day.collected) == 0)
                                {
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = gameLockedIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.locked;
                                }

                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 1 && int.Parse(day.collected) == 1)
                                {
                                    Debug.Log("Completed Index = " + day.dayIndex + " DayIndex = " + (dayIndex + 1));
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = gameCompletedIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.collected;
                                }
                            }
                        }
                    }
                    else
                    {
                        node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                        node.ob.GetComponent<Renderer>().material.mainTexture = Resources.Load("MapIcons/zingbit_reward") as Texture;
                    }
                }

                // Unlike the two branches above, there is no texture when userInfo is null. Any
                // record with a null field sets the locked chest, whatever its day, and a later
                // matching record can still replace it.
                if (node.nodeType == ZingMapNodeType.Chest)
                {
                    if (MCP.userInfo != null)
                    {
                        foreach (MCP.MapDay day in MCP.userInfo.memberProfile.mapAchievements.mapDays)
                        {
                            if (day.dayIndex != null && day.completed != null && day.collected != null)
                            {
                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 1 && int.Parse(day.collected) == 0)
                                {
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = unlockedChestIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.unlocked;
                                }

                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 0 && int.Parse(day.collected) == 0)
                                {
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = lockedChestIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.locked;
                                }

                                if (int.Parse(day.dayIndex) == (dayIndex + 1) && int.Parse(day.completed) == 1 && int.Parse(day.collected) == 1)
                                {
                                    Debug.Log("Completed Index = " + day.dayIndex + " DayIndex = " + (dayIndex + 1));
                                    node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                    node.ob.GetComponent<Renderer>().material.mainTexture = openChestIcon;
                                    node.ob.GetComponent<MapNode>().unlockState = UnlockState.collected;
                                }
                            }
                            else
                            {
                                node.ob.GetComponent<Renderer>().material = Resources.Load("Materials/transparent") as Material;
                                node.ob.GetComponent<Renderer>().material.mainTexture = lockedChestIcon;
                                node.ob.GetComponent<MapNode>().unlockState = UnlockState.locked;
                            }
                        }
                    }
                }

                // Counts entries for the parent fallback above.
                index++;
            }
        }
    }

    void OnMouseDrag()
    {
        //Editor
        if(isEditor)
        {
            // The node is dragged by moving its parent, and the parent's z is kept. This needs a
            // non-null parent and an object named MapCamera with a Camera.
            Vector3 position = GameObject.Find("MapCamera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            position.z = gameObject.transform.parent.position.z;
            gameObject.transform.parent.position = position;  
        }
    }

    void OnMouseUp()
    {
        if(isEditor)
        {
            // Runs once the button is released after an editor drag.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LevelEditor.LevelEditor>().ReCalcLines();
            Debug.Log("Recalc called");
        }
    }
}
