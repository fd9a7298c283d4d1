/*
 * Grows a tree of cube GameObjects: Start creates root node 0, and each press of Add Client adds a
 * child under every node whose primary key matches the typed text. All nodes live in one static
 * list, new keys come from the static nodeIndex counter, and a child's secondary key holds its
 * parent's primary key, which OnDrawGizmos uses to draw parent-child lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class MLM_Simulation : MonoBehaviour
{
	public class MasterNode
	{
		public static List<MLM_Simulation.Node> nodeList;
	}

	public class Node
	{
		public int primaryKey;
		public int secondaryKey;
		public GameObject ob;

		public void SetPrimaryKey(int key)
		{
			primaryKey = key;
		}

		public int GetPrimaryKey()
		{
			return primaryKey;
		}

		public void SetSecondaryKey(int key)
		{
			secondaryKey = key;
		}

		public int GetSecondaryKey()
		{
			return secondaryKey;
		}

		public void AddClient()
		{
			// The shared counter makes each new primary key one higher than the last, so keys stay
			// unique across all nodes.
			nodeIndex++;
			MLM_Simulation.Node node =  new MLM_Simulation.Node();
			node.SetPrimaryKey(nodeIndex);
			node.SetSecondaryKey(primaryKey);
			MasterNode.nodeList.Add(node);
			Visualize(node, nodeIndex, GetSecondaryKey());
		}

		public void Visualize(Node curNode, int pK, int sK)
		{
			// The new node was added to the list just before, so this search finds it and builds
			// its cube, parented under this node's cube.
			foreach(Node fa in MasterNode.nodeList) {
				if(fa.GetPrimaryKey() == pK){
					curNode.ob = GameObject.CreatePrimitive(PrimitiveType.Cube);
					curNode.ob.name = "Pk = " + pK + " Sk = " + sK;
					curNode.ob.transform.parent = ob.transform;
					curNode.ob.transform.localPosition = new Vector3(1/MLM_Simulation.nodeIndex, (-sK - 1), 0 );
				}
			}

		}
	}

	private string nodeToEdit = string.Empty;

	public static int nodeIndex = 0;

	void OnDrawGizmos()
	{
		// Gizmos can be drawn in the editor before Start has built the list.
		if(MasterNode.nodeList == null)
			return;
		Gizmos.color = Color.yellow;
		foreach(Node h in MasterNode.nodeList){
			Node compareNode = h;
			foreach(Node n in MasterNode.nodeList){
				if(compareNode.GetPrimaryKey() == n.GetSecondaryKey()){
					Gizmos.DrawLine(compareNode.ob.transform.position, n.ob.transform.position);
				}
				compareNode = h;
			}
		}
	}

	void Start ()
	{
		MasterNode.nodeList =  new List<MLM_Simulation.Node>();
		MLM_Simulation.Node nodeObj = new MLM_Simulation.Node();
		nodeObj.ob = GameObject.CreatePrimitive(PrimitiveType.Cube);
		nodeObj.SetPrimaryKey(0);
		MasterNode.nodeList.Add(nodeObj);
	}

	void OnGUI()
	{
		nodeToEdit = GUI.TextField(new Rect(150, 0, 50, 50),nodeToEdit,10);
		if(GUI.Button(new Rect(0,0,150,50),"Add Client")){
			// Matches are gathered first and AddClient runs afterwards because AddClient appends
			// to nodeList, and changing a List inside a foreach over it throws. Text that is not
			// an integer matches nothing.
			List<MLM_Simulation.Node> nodesToEdit = new List<MLM_Simulation.Node>();
			int editKey;
			bool validKey = int.TryParse(nodeToEdit, out editKey);
			foreach(MLM_Simulation.Node nodes in MasterNode.nodeList)
			{
				if(validKey && nodes.GetPrimaryKey() == editKey){
					nodesToEdit.Add(nodes);
				}
			}
			foreach(MLM_Simulation.Node ns in nodesToEdit)
			{
				ns.AddClient();
			}
		}
	}


	void Update ()
	{
	
	}
}
