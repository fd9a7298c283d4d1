/*
 * Slides a GUI panel, drawn at negative x just off the left edge, into view by translating
 * GUI.matrix. The Next button flips next and back, and Update eases positionVec.x toward 0.33 of
 * the screen width or back to 0.
 */
using UnityEngine;
 
//Testing GUI and  Matrix Translate with SmoothStep animation 
public class TestAnimateGUI : MonoBehaviour {
    Matrix4x4 trsMatrix ;
    Vector3 positionVec;
    bool next = false;
    bool back = true;
 
    void Start () {
        trsMatrix=Matrix4x4.identity;
        positionVec=Vector3.zero;
    }
 
    void Update () {
        if(next){
            // With t = deltaTime*10, at 60 fps t is about 0.167, which SmoothStep turns into about
            // 0.074. Each frame therefore covers roughly 7% of the remaining gap, approaching the
            // target without jumping.
            positionVec.x = Mathf.SmoothStep(positionVec.x, Screen.width * 0.33F,Time.deltaTime*10);
            trsMatrix.SetTRS(positionVec,Quaternion.identity,Vector3.one);
        }
        else if(back)
        {
            positionVec.x = Mathf.SmoothStep(positionVec.x, 0,Time.deltaTime*10);
            trsMatrix.SetTRS(positionVec,Quaternion.identity,Vector3.one);
        }
    }
 
    void OnGUI () {
        GUI.matrix=trsMatrix;
        if (GUI.Button (new Rect (0,0,Screen.width * 0.05f,Screen.width * 0.05f),"Next")) {
            next = !next;
            // The two flags start opposite and flip together, so exactly one is true.
            back = !back;
        }
        
        GUI.Box (new Rect (-Screen.width *0.33F,0,(Screen.width * 0.33F),Screen.width * 0.05F), "ZingUP");
 
        GUI.Box (new Rect (-Screen.width *0.33F,Screen.width * 0.05F,(Screen.width * 0.33F),(Screen.height - Screen.width * 0.05F)), "Click on the 'Next' button to change the Text Area.");
 
        // Restores the identity matrix so GUI drawn afterwards is not shifted.
        GUI.matrix=Matrix4x4.identity;
    }   
}
