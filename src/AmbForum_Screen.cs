/*
 * Runs a forum screen. Start fetches all posts, DoGUI draws one of four views chosen by
 * internalState (post list, post reader with threaded comments, new post form, reply form), and
 * ServerResponseReceived moves between views after server calls finish. Buttons either change
 * internalState or start MCP coroutines whose last argument is an action name.
 * ServerResponseReceived switches on those same strings, and some of them start a further fetch
 * before the view changes. selectedPost and selectedComment carry the chosen post and reply target
 * from the list and reader into the reply form. While the public comingSoon flag is true, only a
 * placeholder panel is drawn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AmbForum_Screen : MyZingTeam_Screen 
{
	#region Classes
	[Serializable]
	public class MyMessages
	{
		public string 		name;
		public string 		date;
		public string 		course;
		public string 		contact;
		public string 		email;
		public string 		phoneNumber;
	}
	#endregion
	    
	#region Variables
	public List<MyMessages>				friend;
	private Rect 						screenSize;
	private Rect 						topPanelRect;
	private Rect 						leftPanelRect;
	private Rect						rightPanelRect;
	private Texture 					closeIconImage;
	 
	private float 						localTeamButtonsWidth;
	private float 						localBottomPanelSpacer;	
	private float 						elementHeight;

	private Texture 					loginButtonImage;

	private Vector2 					scrollPosition1;
	private Vector2 					scrollPosition2;

	private MCP.ZingMessage 			selectedMessage;
	/// <summary>
	/// Set once the friend-accept coroutine has been started. This way the post list starts
	/// MCP.AcceptFriend at most once per screen instance while MCP.friendsListNeedsUpdating stays
	/// true.
	/// </summary>
	private bool 						hasTripped;

	/// <summary>
	/// Start replaces this with displayPosts. displayContacts and contactContact have no case in
	/// DoGUI's switch, so in those states only the back panel is drawn.
	/// </summary>
	private InternalState 				internalState = InternalState.displayContacts;
	#endregion

	#region Initialization

	void Start()
	{
		Init ();

		SetState(AmbCentralState.forum);                // sets the state of the button bar at the bottom

		if(MCP.isJunior)
		{
			closeIconImage = Resources.Load("JrAssets/GUI/icon_close") as Texture;
		}
		else
		{
			closeIconImage = Resources.Load("GUI/menuicon_logout") as Texture;
		}

		// Drawn over the small arrow submit button in the reply form.
		loginButtonImage = Resources.Load("right_arrow") as Texture;

		// Stores the news icons in MenuScreen's static fields, so they are shared with whatever
		// reads those fields.
		MenuScreen.news_infoImage = Resources.Load("news_info") as Texture;
		MenuScreen.news_alertImage = Resources.Load("news_alert") as Texture;
		MenuScreen.news_criticalImage = Resources.Load("news_critical") as Texture;

		internalState = InternalState.displayPosts;

		// The action name "readAllPosts" makes ServerResponseReceived show the post list once the
		// fetch succeeds. Rows are then read from MCP.forumPosts on each draw.
		StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "readAllPosts"));
	}

	#endregion

	#region DrawGUI

	/// <summary>
	/// Form text kept between frames. Each field is cleared when its form is closed or when a
	/// successful submit finishes.
	/// </summary>
	private string postTitle = string.Empty;
	private string postContent = string.Empty;
	private string commentContent = string.Empty;
	
	/// <summary>
	/// Header column positions and widths, as fractions of rightPanelRect.width. The message header
	/// width is scaled by a further 0.7 where it is drawn, and the post rows use their own literal
	/// fractions rather than these fields.
	/// </summary>
	private float dateOffsetX = 0.045f;
	private float dateWidth = 0.165f;
	private float senderOffsetX = 0.215f;
	private float senderWidth = 0.165f;
	private float messageOffsetX = 0.385f;
	private float messageWidth = 0.490f;
	
	/// <summary>
	/// Set from the clicked list row and read by the reader and the reply form. After a comment is
	/// added, it is replaced by the refetched post with the same id.
	/// </summary>
	private WordPressPost selectedPost = null;
	/// <summary>
	/// Reply target: either a real comment or, from the post's Reply button, a new comment with id
	/// 0 whose content is the post text, so the reply is sent with parent=0.
	/// </summary>
	private WordPressPost.Comment selectedComment = null;
	
	/// <summary>
	/// Public, so Unity can set it from the inspector. While it is true, DoGUI skips the forum
	/// entirely and draws only the Coming Soon panel.
	/// </summary>
	public bool comingSoon = true;
	
	public override void DoGUI()
	{		
		base.DoGUI();
		
		if (!comingSoon)
		{
			// Layout is recomputed on the first frame (width still 0) and whenever the screen
			// width changes; a change in height alone keeps the old rects. At 1000x600,
			// topPanelRect becomes (15, 82.5, 970, 504), elementHeight is 51 and each post row is
			// 32.5 high.
			if(screenSize.width == 0 || Screen.width != screenSize.width)
			{
				screenSize = new Rect(0, 0, Screen.width, Screen.height);
				
				topPanelRect = new Rect(screenSize.width * 0.015f, screenSize.height * 0.1375f, screenSize.width * 0.970f, screenSize.height * 0.84f);
				
				leftPanelRect = new Rect(screenSize.width * 0.03f, screenSize.height * 0.225f, screenSize.width * 0.16f, screenSize.height  * 0.75f);
				rightPanelRect = new Rect(0, screenSize.height * 0.175f, screenSize.width, screenSize.height * 0.75f);
				
				elementHeight = screenSize.height * 0.085f;
				
				localTeamButtonsWidth = leftPanelRect.width * 0.9f;
				
				localBottomPanelSpacer = rightPanelRect.height * 0.09f;
			}
			
			// Everything inside this group is offset down by 10% of the screen height, so every
			// rect below is relative to that origin.
			GUI.BeginGroup(new Rect(screenSize.width * 0.00f, screenSize.height * 0.1f, screenSize.width * 1.0f, screenSize.height * 1.0f));
			
			// Top panel
			GUI.Box(topPanelRect, string.Empty, "BackPanel");
			
			// Each case draws one view. Buttons in a view only change internalState or start
			// requests, so the new view takes over from the next GUI pass.
			switch (internalState)
			{
				case InternalState.displayPosts:
					DoSideMenu();
					
					// Left side
					GUI.Box(new Rect(screenSize.width * 0.200f, screenSize.height * 0.176f, screenSize.width * 0.77f, screenSize.height * 0.075f), string.Empty, "Heading1LeftWhite");
					
					GUI.BeginGroup(new Rect(screenSize.width * 0.210f, screenSize.height * 0.19f, screenSize.width * 0.77f, screenSize.height * 0.075f));		
					
					GUI.Box(new Rect(rightPanelRect.width * 0.01f, 0, rightPanelRect.width * 0.03f, rightPanelRect.width * 0.0325f), string.Empty, "Heading1LeftWhite");

					GUI.Box(new Rect(rightPanelRect.width * dateOffsetX, 0, rightPanelRect.width * dateWidth, rightPanelRect.width * 0.0325f), MCP.Text(MCP.TextIndex.FORUM_DATE), "Heading1LeftWhite");
					GUI.Box(new Rect(rightPanelRect.width * senderOffsetX, 0, rightPanelRect.width * senderWidth, rightPanelRect.width * 0.0325f), MCP.Text(MCP.TextIndex.FORUM_SENDER), "Heading1LeftWhite");
					GUI.Box(new Rect(rightPanelRect.width * messageOffsetX, 0, rightPanelRect.width * 0.7f * messageWidth, rightPanelRect.width * 0.0325f), MCP.Text(MCP.TextIndex.FORUM_MESSAGE), "Heading1LeftWhite");
					
					GUI.EndGroup();
					
					// Right side
					GUI.Box(new Rect(screenSize.width * 0.200f, screenSize.height * 0.251f, screenSize.width * 0.77f, screenSize.height * 0.69f), string.Empty, "Heading1LeftWhite");

					GUI.BeginGroup(rightPanelRect);

					// Drawing the list also starts any pending friend acceptance, once, guarded by
					// hasTripped.
					if(MCP.friendsListNeedsUpdating && !hasTripped)
					{
						hasTripped = true;
						StartCoroutine(MCP.AcceptFriend());
					}
					
					// Tints what BeginScrollView draws. The colour is reset to white before the
					// rows are drawn.
					GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
					
					// The content height is at least 2000 units and grows with the rows, so every
					// row can be scrolled to.
					scrollPosition1 = GUI.BeginScrollView(new Rect(
							rightPanelRect.width * 0.21f,
							rightPanelRect.height * 0.11f,
							rightPanelRect.width*0.75f,
							rightPanelRect.height*0.89f), 
							scrollPosition1,
							new Rect(0,0,rightPanelRect.width*0.8f,Mathf.Max(2000, MCP.forumPosts == null ? 0 : MCP.forumPosts.Length * rightPanelRect.width * 0.0325f)), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
					
					GUI.color = Color.white;
					
					float cursorY = 0;
					
					// While no posts are loaded (null), the list stays empty and the content keeps
					// its 2000-unit minimum height.
					if (MCP.forumPosts != null) {
						for (int i = 0; i < MCP.forumPosts.Length; ++i) {
							WordPressPost post = MCP.forumPosts[i];
							
							GUI.Box(new Rect(rightPanelRect.width * 0.035f, cursorY, rightPanelRect.width * 0.135f, rightPanelRect.width * 0.0325f), post.date.ToShortDateString(), "Heading1LeftWhite");
							GUI.Box(new Rect(rightPanelRect.width * 0.175f, cursorY, rightPanelRect.width * 0.185f, rightPanelRect.width * 0.0325f), post.author.name, "Heading1LeftWhite");
							GUI.Box(new Rect(rightPanelRect.width * 0.365f, cursorY, rightPanelRect.width * 0.500f, rightPanelRect.width * 0.0325f), post.title, "Heading1LeftWhite");
							
							// An empty-label button covering all three boxes makes the whole row
							// clickable. A click opens the post in the reader with its scroll
							// reset to the top.
							if (GUI.Button(new Rect(rightPanelRect.width * 0.035f, cursorY, rightPanelRect.width * 0.830f, rightPanelRect.width * 0.0325f), string.Empty)) {
								Debug.Log("Post " + i + " clicked");
								selectedPost = MCP.forumPosts[i];
								internalState = InternalState.readPost;
								scrollPosition2 = Vector2.zero;
							}

							cursorY += rightPanelRect.width * 0.0325f;
						}
					}
					
					GUI.EndScrollView();
					
					GUI.EndGroup();
					
					break;
				
				// The header quotes the target comment's content, so selectedComment must be set
				// before entering this state; the reader's R and Reply buttons do this.
				case InternalState.newComment:
					GUI.BeginGroup(topPanelRect);
					
					GUI.Label(new Rect(topPanelRect.width * 0.05f, 0, topPanelRect.width * 0.45f, elementHeight*2.0f), MCP.Text(MCP.TextIndex.FORUM_REPLY_TO) + " " + selectedComment.content);
					
					commentContent = GUI.TextField(new Rect(topPanelRect.width * 0.05f, elementHeight * 1.5f, topPanelRect.width * 0.900f, elementHeight * 6.0f), commentContent);
					
					// Submit buttons appear only once some text has been typed. The wide text
					// button and the small arrow button to its left both send the same request.
					if (commentContent != null && commentContent != string.Empty) {
						if (DoButton(new Rect(topPanelRect.width * 0.05f + elementHeight * 0.8f, elementHeight * 8, topPanelRect.width * 0.3f, elementHeight),
									  MCP.Text(MCP.TextIndex.SUBMIT_REPLY), "MainButton", true) || DoButton(new Rect(topPanelRect.width * 0.05f, elementHeight * 8, elementHeight * 0.85f, elementHeight), string.Empty, "MainButton", true)) {
							// Logged-in users reply under their escaped username; without
							// MCP.userInfo, the name ForumGuest is sent instead. parent is the
							// target comment's id, or 0 when replying to the post itself.
							if (MCP.userInfo != null) {
								string eventString = "json=respond/submit_comment" +
									"&parent=" + selectedComment.id +
									"&content=" + ReplaceSpaces(commentContent) +
									"&name=" + ReplaceSpaces(MCP.userInfo.username) +
									"&post_id=" + selectedPost.id;
								
								// On success, "addComment" refetches all posts and then reopens
								// this post with its new comment through "updateSelectedPost".
								StartCoroutine(MCP.SendForumRequest(eventString, "controller=respond&method=submit_comment", "addComment"));
							}
							else {
								string eventString = "json=respond/submit_comment" +
									"&parent=" + selectedComment.id +
									"&content=" + ReplaceSpaces(commentContent) +
									"&name=ForumGuest" + // patch to get ZingSocial reply working properly
									"&post_id=" + selectedPost.id;
								
								StartCoroutine(MCP.SendForumRequest(eventString, "controller=respond&method=submit_comment", "addComment"));
							}
						}
					}
					
					// Close returns to the post reader and discards the typed reply.
					if (DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.175f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight),
						MCP.Text(MCP.TextIndex.CLOSE), "MainButton", true)) {
						internalState = InternalState.readPost;
						commentContent = string.Empty;
					}

					// The close icon is drawn after its button, so it sits on top of the button's
					// left part.
					GUI.DrawTexture(new Rect(topPanelRect.width - topPanelRect.width * 0.175f, elementHeight * 8, elementHeight, elementHeight), closeIconImage, ScaleMode.ScaleToFit);
					GUI.DrawTexture(new Rect(topPanelRect.width * 0.05f, elementHeight * 8, elementHeight*0.8f, elementHeight*0.8f), loginButtonImage, ScaleMode.ScaleToFit);

					GUI.EndGroup();
					break;
				
				// A new post can be sent only when both the title and the message are non-empty.
				case InternalState.newPost:
					GUI.BeginGroup(topPanelRect);
					
					GUI.Label(new Rect(topPanelRect.width * -0.15f, 0, topPanelRect.width * 0.450f, elementHeight), MCP.Text(MCP.TextIndex.SUBJECT));
					// The title field starts just right of the measured width of the Subject label
					// and shrinks by the same amount. Its right edge therefore stays at 95% of the
					// panel width.
					postTitle = GUI.TextField(new Rect(topPanelRect.width * 0.006f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(MCP.TextIndex.SUBJECT))).x, topPanelRect.height * 0.100f,
													   topPanelRect.width * 0.959f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(MCP.TextIndex.SUBJECT))).x - topPanelRect.width * 0.015f, elementHeight), postTitle);
					
					GUI.Label(new Rect(topPanelRect.width * -0.125f, topPanelRect.height * 0.200f, topPanelRect.width * 0.450f, elementHeight), MCP.Text(MCP.TextIndex.MESSAGE));
					postContent = GUI.TextField(new Rect(topPanelRect.width * 0.05f, elementHeight * 3.0f, topPanelRect.width * 0.900f, elementHeight * 4.5f), postContent);
					
					if (postTitle != null && postTitle != string.Empty && postContent != null && postContent != string.Empty) {
						if (DoButton(new Rect(topPanelRect.width * 0.01f + elementHeight * 0.8f, elementHeight * 8, topPanelRect.width * 0.2f, elementHeight),
							MCP.Text(MCP.TextIndex.SUBMIT_REPLY), "MainButton", true)) {
							// author is the escaped username, or ForumGuest when no user is logged
							// in. Every new post is sent with status=publish.
							if (MCP.userInfo != null) {
								string eventString = "json=posts/create_post" +
									"&status=publish" +
									"&title=" + ReplaceSpaces(postTitle) +
									"&content=" + ReplaceSpaces(postContent) +
									"&author=" + ReplaceSpaces(MCP.userInfo.username);
								
								// On success, "addNewPost" refetches posts with
								// "readAllPostsAndResetForm", which returns to the list and clears
								// both fields.
								StartCoroutine(MCP.SendForumRequest(eventString, "controller=posts&method=create_post", "addNewPost"));
							}
							else {
								string eventString = "json=posts/create_post" +
									"&status=publish" +
									"&title=" + ReplaceSpaces(postTitle) +
									"&content=" + ReplaceSpaces(postContent) +
									"&author=" + ReplaceSpaces("ForumGuest"); // patch to get ZingSocial replies working properly
								
								StartCoroutine(MCP.SendForumRequest(eventString, "controller=posts&method=create_post", "addNewPost"));
							}
						}
					}
					
					// Close goes back to the list and clears both fields without sending anything.
					if (DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.185f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight),
						MCP.Text(MCP.TextIndex.CLOSE), "MainButton", true)) {
						internalState = InternalState.displayPosts;
						
						postTitle = string.Empty;
						postContent = string.Empty;
					}

					GUI.EndGroup();
					break;
				
				// Draws the selected post and its threaded comments inside one scroll view whose
				// content height is fixed at twice the panel height.
				case InternalState.readPost:
					GUI.color = new Color(0.2f, 0.66f, 1.0f, 1.0f);
					
					scrollPosition2 = GUI.BeginScrollView(topPanelRect, scrollPosition2, new Rect(0,0,topPanelRect.width * 0.95f, topPanelRect.height * 2.0f), "VerticalScrollbarWhite", "VerticalScrollbarWhite");
					
					GUI.color = Color.white;
					
					GUI.Label(new Rect(topPanelRect.width * 0.050f, 0, topPanelRect.width * 0.450f, elementHeight), MCP.Text(MCP.TextIndex.FROM), "Heading1LeftWhite");
					GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Heading1LeftWhite").CalcSize(new GUIContent(MCP.Text(MCP.TextIndex.FORUM_FROM) + " ")).x, 0,
						               topPanelRect.width - GUI.skin.GetStyle("Heading1LeftWhite").CalcSize(new GUIContent(MCP.Text(MCP.TextIndex.FROM) + " ")).x,
					                   elementHeight), selectedPost.author.name, "Heading1LeftWhite");
					
					GUI.Label(new Rect(topPanelRect.width * 0.050f, elementHeight * 1, topPanelRect.width * 0.450f, elementHeight), MCP.Text(MCP.TextIndex.FORUM_SUBJECT), "Heading1LeftWhite");
					GUI.Label(new Rect(topPanelRect.width * 0.05f + GUI.skin.GetStyle("Heading1LeftWhite").CalcSize(new GUIContent(MCP.Text(MCP.TextIndex.FORUM_SUBJECT))).x + topPanelRect.width * 0.015f, elementHeight * 1,
										topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(MCP.TextIndex.FORUM_SUBJECT))).x - topPanelRect.width * 0.015f, elementHeight), selectedPost.title, "Heading1LeftWhite");
					
					GUI.Label(new Rect(topPanelRect.width * 0.050f, elementHeight * 2, topPanelRect.width * 0.900f, elementHeight), MCP.Text(MCP.TextIndex.MESSAGE), "Heading1LeftWhite");
					GUI.Label(new Rect(topPanelRect.width * 0.05f, elementHeight * 3, topPanelRect.width * 0.9f, elementHeight * 4.5f), selectedPost.content, "Heading1LeftWhite");
					
					// Sort comments according to the mostly recently updated date
					List<WordPressPost.Comment> allComments = new List<WordPressPost.Comment>();
					// Copying the comments into a list lets SortComments and the parent lookup
					// below search them. The sorted array replaces selectedPost.comments on every
					// frame this view is drawn.
					allComments.AddRange(selectedPost.comments);
					selectedPost.comments = SortComments(allComments, 0).ToArray();
					
					// Loop through the comments and display them (nested relations are indented by 40 units)
					float commentCursorY = elementHeight * 7.5f;
					float nestedCommentOffset = 40;
					
					foreach (WordPressPost.Comment currentComment in selectedPost.comments) {
						WordPressPost.Comment comment = currentComment;
						
						// Depth is counted by walking parent ids up through allComments until a
						// top-level comment (parent 0) is reached. Each step indents 40 units, so
						// a reply to a reply sits 80 units in.
						nestedCommentOffset = 0;
						
						while (comment.parent != 0) {
							comment = allComments.Find(delegate (WordPressPost.Comment x) {
								return x.id == comment.parent;
							});
							
							nestedCommentOffset += 40;
						}
						
						// The R button sits in the 40 units to the left of the comment text and
						// makes this comment the reply target.
						if (GUI.Button(new Rect(topPanelRect.width * 0.05f + nestedCommentOffset - 40, commentCursorY + topPanelRect.height * 0.05f, 40, topPanelRect.height * 0.1f), "R", GUI.skin.GetStyle("MainButton"))) {
							selectedComment = currentComment;
							internalState = InternalState.newComment;
						}
						GUI.Label(new Rect(topPanelRect.width * 0.05f + nestedCommentOffset, commentCursorY, topPanelRect.width * 0.9f, topPanelRect.height * 0.2f), currentComment.name + ": " + currentComment.content, "Heading1LeftWhite");
						
						commentCursorY += topPanelRect.height * 0.1f;
					}
					
					if (DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.175f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight),
						MCP.Text(MCP.TextIndex.CLOSE), "MainButton", true)) {
						internalState = InternalState.displayPosts;
					}
					
					// Reply answers the post itself. The new comment's id 0 makes the request send
					// parent=0, and its content is the post text, so the form quotes the post.
					if (DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.320f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight),
						MCP.Text(MCP.TextIndex.REPLY), "MainButton", true)) {
						WordPressPost.Comment comment = new WordPressPost.Comment();
						comment.id = 0;
						comment.content = selectedPost.content;
						selectedComment = comment;
						internalState = InternalState.newComment;
					}

					// Delete sends a request for this post. On success, "deletePost" refetches the
					// posts and returns to the list through "readAllPosts".
					if (DoButton(new Rect(topPanelRect.width - topPanelRect.width * 0.470f, elementHeight * 8, topPanelRect.width * 0.135f, elementHeight),
						MCP.Text(MCP.TextIndex.DELETE), "MainButton", true)) {
						StartCoroutine(MCP.SendForumRequest("json=posts/delete_post&id=" + selectedPost.id, "controller=posts&method=delete_post", "deletePost"));
					}
					
					GUI.DrawTexture(new Rect(topPanelRect.width - topPanelRect.width * 0.175f, elementHeight * 8, elementHeight, elementHeight), closeIconImage, ScaleMode.ScaleToFit);
					
					GUI.EndScrollView();
					
					break;
			}
			
			GUI.EndGroup();
		} else
		{
			GUI.Box(	new Rect(Screen.width*0.02f, Screen.height*0.1f+Screen.height*0.075f+Screen.width*0.02f, Screen.width*0.96f, Screen.height-(Screen.height*0.1f+Screen.height*0.075f+Screen.width*0.02f)-Screen.width*0.02f),
				string.Empty, "BackPanel");

			GUI.Label(new Rect(Screen.width*0.4f, Screen.height*0.4f, Screen.width*0.2f, Screen.height*0.2f), "Coming Soon", "Heading1CenterCyan");
		}
	}

	/// <summary>
	/// Draws the See All and New Message buttons in the left panel. Each button changes
	/// internalState only when the screen is not already in that button's target view, so pressing
	/// it there does nothing.
	/// </summary>
	void DoSideMenu()
	{
		GUI.BeginGroup(leftPanelRect);
		
		if (internalState == InternalState.displayPosts)
		{
			if (DoButton(new Rect(leftPanelRect.width*0.5f-localTeamButtonsWidth*0.5f, localBottomPanelSpacer*1.5f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(MCP.TextIndex.SEE_ALL), "MainButton", true))
			{
				
			}
		}
		else
		{
			if (DoButton(new Rect(leftPanelRect.width*0.5f-localTeamButtonsWidth*0.5f, localBottomPanelSpacer*1.5f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(MCP.TextIndex.SEE_ALL), "MainButton", true))
			{
				internalState = InternalState.displayPosts;
			}
		}
		
		if (internalState == InternalState.newPost)
		{
			if (DoButton(new Rect(leftPanelRect.width*0.5f-localTeamButtonsWidth*0.5f, localBottomPanelSpacer*3.0f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(MCP.TextIndex.NEW_MESSAGE), "MainButton", true))
			{
				
			}
		}
		else
		{
			if (DoButton(new Rect(leftPanelRect.width*0.5f-localTeamButtonsWidth*0.5f, localBottomPanelSpacer*3.0f, localTeamButtonsWidth, localBottomPanelSpacer), MCP.Text(MCP.TextIndex.NEW_MESSAGE), "MainButton", true))
			{
				internalState = InternalState.newPost;
			}
		}
		
		GUI.EndGroup();
	}

	#endregion
	
	/// <summary>
	/// Handles request results by action name; the names are the last arguments passed to
	/// GetForumPosts and SendForumRequest in this class. Any status other than "ok" is only logged
	/// and leaves the view unchanged, and an unknown name with "ok" is logged and ignored.
	/// </summary>
	public void ServerResponseReceived(string actionName, string status)
	{
		if (status == "ok")
		{
			Debug.Log(actionName + ": ok");
			
			switch (actionName) {				
			case "addNewPost":
				StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "readAllPostsAndResetForm"));
				break;

			case "addComment":
				StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "updateSelectedPost"));
				break;

			// Rebinds selectedPost to the refetched post with the same id, so the reader shows the
			// new comment. If that post is gone, the list is shown instead, and either way the
			// reply text is cleared.
			case "updateSelectedPost":
				bool foundPost = false;
				
				foreach (WordPressPost post in MCP.forumPosts) {
					if (post.id == selectedPost.id) {
						selectedPost = post;
						foundPost = true;
						break;
					}
				}
				
				if (!foundPost) {
					internalState = InternalState.displayPosts;
				}
				else {
					internalState = InternalState.readPost;
				}
				
				commentContent = string.Empty;
				break;

			case "deletePost":
				StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "readAllPosts"));
				break;

			case "readAllPosts":
				internalState = InternalState.displayPosts;
				break;

			case "readAllPostsAndResetForm":
				internalState = InternalState.displayPosts;
				postTitle = string.Empty;
				postContent = string.Empty;
				break;
			}
		}
		else
		{
			Debug.Log(actionName + ": " + status);
		}
	}
	
	/// <summary>
	/// Returns the comments under parent id in display order: siblings with the most recent
	/// activity first, each followed at once by its own sorted descendants. For example, A (id 1,
	/// top-level, day 1) with reply B (id 2, parent 1, day 5) and C (id 3, top-level, day 3) gives
	/// A a latest date of day 5 and C day 3, so the order is A, B, C.
	/// </summary>
	private List<WordPressPost.Comment> SortComments(List<WordPressPost.Comment> list, int id)
	{	
		// Create a return list
		List<WordPressPost.Comment> result = new List<WordPressPost.Comment>();
		
		// Find all the comments that have the specified id as a parent
		List<WordPressPost.Comment> comments = list.FindAll(delegate (WordPressPost.Comment x) {
			return x.parent == id;
		});
		
		// We are finished if no comments are found
		if (comments.Count == 0) {
			// An empty match list is returned directly. It is a fresh list from FindAll, so
			// callers can treat it like result.
			return comments;
		}
		
		// Loop through the comments and make recursive calls to find all children
		// As we do so, record the latest child date
		foreach (WordPressPost.Comment comment in comments) {
			List<WordPressPost.Comment> children = SortComments(list, comment.id);
			
			if (children.Count > 0) {
				// After sorting, children[0] is the reply with the latest activity, so its
				// latestChildDate passes upward through the whole thread. A comment with no
				// replies uses its own date.
				comment.latestChildDate = children[0].latestChildDate;
			} else {
				comment.latestChildDate = comment.date;
			}
		}
		
		// Now sort the comments based on the latest updated date
		comments.Sort(delegate (WordPressPost.Comment c1, WordPressPost.Comment c2) {
			// Comparing c2 to c1 sorts in descending order, so the most recently active thread
			// comes first.
			return c2.latestChildDate.CompareTo(c1.latestChildDate); });
		
		// Now that the comments are sorted, deal with nested comments
		foreach (WordPressPost.Comment comment in comments) {
			result.Add(comment);
			
			// This second recursive call rebuilds the subtree in the same sorted order and appends
			// it directly after its parent comment.
			List<WordPressPost.Comment> nestedComments = SortComments(list, comment.id);
			
			if (nestedComments.Count > 0)
				result.AddRange(nestedComments);
		}
		
		return result;
	}
	
	private string ReplaceSpaces(string s)
	{
		// The whole value is escaped, e.g. "a & b" becomes "a+%26+b".
		return WWW.EscapeURL(s);
	}

	/// <summary>
	/// Take me back to ZingSocial
	/// </summary>
	public override void Back()
	{
		Application.LoadLevel("ZingSocial_Screen");
	}

	/// <summary>
	/// The views of this screen. DoGUI has a case only for displayPosts, readPost, newPost and
	/// newComment.
	/// </summary>
	private enum InternalState
	{
		displayContacts,
		displayPosts,
		contactContact,
		newComment,
		newPost,
		readPost
	}
}
