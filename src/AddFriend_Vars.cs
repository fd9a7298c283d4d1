/*
 * Declares the state shared by both halves of the add-friend screen: the shapes that search JSON
 * is parsed into, the avatar textures Update prepares for drawing, scrolling values, and the flags
 * and timers that control the search, request button and popup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Variables for the add friend page
/// </summary>
public partial class AddFriend : MenuScreen
{
    /// <summary>
    /// JsonMapper fills "user" from the reply. selectedIndex is only screen state, where -1 means
    /// no row is chosen.
    /// </summary>
    public class RootObject
    {
        public List<SearchResult> user;

        public int selectedIndex;
    }

    public class SearchResult
    {
        public string userName;
        public string firstName;
        public string lastName;
        public string created;
        public string courseName;
        public string goals;
        public string aboutMe;
        /// <summary>
        /// Held as a string and parsed as an integer only when it is displayed.
        /// </summary>
        public string currentZingDay;
    }

    private Texture friendAvatarImage; //  Texture for avatar image
    private Texture friendAvatarBackground; //  Texture for avatar background
    private Rect friendAvatarRect; //  Rect for avatar
    private Color friendAvatarColor; //  Color for avatar image

    private string[] usernamesFound;
    private bool searching;

    private float searchScrollHeight;
    private Vector2 searchScrollPos;
    private Vector2 searchScrollVel;
    private float searchScrollTime;
    private Rect searchScrollRect;

    private string usernameToSearch = string.Empty;
    /// <summary>
    /// Starts equal to the initial selectedIndex, so no profile is requested at startup.
    /// </summary>
    private int prevSelectedIndex = -1;
    private RootObject searchResults;

    private bool showSentPopup;
    private string messageButtonTitle = "Send Request";
    private float messageButtonTimer = 3.0f;

    [System.NonSerialized]
    public MCP.MyAvatar myAvatar;
    public GameObject avatarPrefab;

    [System.NonSerialized]
    public MCP.MemberProfile memberProfile;
    private MCP.MemberProfile prevMemberProfile;
    private string messageToSend;
    /// <summary>
    /// False means Update must pick the avatar sprite again on its next run.
    /// </summary>
    private bool avatarUpdated;
}
