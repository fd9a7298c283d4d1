/*
 * Declares a UserInfo record of account, course and currency details, and one static instance
 * shared through the class; Start and Update do nothing.
 */
using UnityEngine;
using System;

public class TestMCP : MonoBehaviour {

  public class UserInfo
  {
    public string loginSuccess;

    //User details
    public string username;
    public string firstName;
    public string lastName;
    public string courseName;
    public string courseCompletion;
    public bool isMentor;
    public string guid;
    public double zingBits;
    public double zingGold;
    public DateTime lastZingDay;
    public int currentZingDay;
    public Texture background;
    public string themeName;
  }
    
    /// <summary>
    /// Static, so every TestMCP shares one value, and it is null until some code assigns it.
    /// </summary>
    public static UserInfo userInfo;
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
