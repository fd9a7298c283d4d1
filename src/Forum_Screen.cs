/*
 * Draws a forum screen with Unity's immediate-mode GUI: a list of posts, one post with its
 * threaded comments, and forms for a new post or a reply. DoGUI runs on every GUI pass and
 * switches on internalState, so a click only changes that field (plus the selected post or
 * comment) and the next pass draws the other view. Network work is started as MCP coroutines
 * tagged with an action name, and ServerResponseReceived handles those same names, refetching the
 * post list after a change and then moving back to a list or post view. SortComments puts comments
 * into thread order before drawing, and ReplaceSpaces percent-encodes user text placed in request
 * strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Forum_Screen : MenuScreen
{
	/// <summary>
	/// Serializable so Unity can show and store the entries of the public friend list in the
	/// inspector.
	/// </summary>
	[Serializable]
	public class MyMessages
	{
		public string name;
		public string date;
		public string course;
		public string contact;
		public string email;
		public string phoneNumber;
	}
	/// <summary>
	/// Selects what DoGUI draws. Only displayPosts, newComment, newPost and readPost have a case
	/// there, so any other value draws just the title bar and the glass box.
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

	public List<MyMessages> friend;
	/// <summary>
	/// Cached screen size. DoGUI rebuilds the panel rects only when its width is zero (first pass)
	/// or differs from Screen.width, so a change in height alone keeps the old layout.
	/// </summary>
	Rect screenSize;
	Rect topPanelRect;
	Rect leftPanelRect;
	Rect rightPanelRect;
	Texture closeIconImage;
	private float teamButtonsWidth;
	private float bottomPanelSpacer;
	private float elementHeight;
	Texture loginButtonImage;
	/// <summary>
	/// scrollPosition1 scrolls the post list; scrollPosition2 scrolls the opened post and is reset
	/// to the top whenever a post is opened.
	/// </summary>
	Vector2 scrollPosition1 = new Vector2(0f, 0f);
	Vector2 scrollPosition2 = new Vector2(0f, 0f);
	MCP.ZingMessage selectedMessage;
	/// <summary>
	/// Set when the friend-accept coroutine is started so later passes don't start it again;
	/// nothing here clears it, so it runs at most once per screen instance.
	/// </summary>
	private bool hasTripped;
	/// <summary>
	/// Post shown in readPost. After a comment is sent it is swapped for the post with the same id
	/// in the refetched MCP.forumPosts.
	/// </summary>
	private WordPressPost selectedPost;
	/// <summary>
	/// Comment being replied to. readPost can also set a synthetic comment with id 0 that holds the
	/// post content; id 0 is sent as the parent, which makes the reply top-level.
	/// </summary>
	private WordPressPost.Comment selectedComment;
	/// <summary>
	/// Form text for newPost and newComment, cleared on cancel or after the server confirms the
	/// request.
	/// </summary>
	private string postTitle = string.Empty;
	private string postContent = string.Empty;
	private string commentContent = string.Empty;
	private InternalState internalState;

	private void Start()
	{
		base.Init();
		if (MCP.isJunior)
		{
			this.closeIconImage = (Resources.Load("JrAssets/GUI/icon_close") as Texture);
		}
		else
		{
			this.closeIconImage = (Resources.Load("GUI/menuicon_logout") as Texture);
		}
		this.loginButtonImage = (Resources.Load("right_arrow") as Texture);
		MenuScreen.news_infoImage = (Resources.Load("news_info") as Texture);
		MenuScreen.news_alertImage = (Resources.Load("news_alert") as Texture);
		MenuScreen.news_criticalImage = (Resources.Load("news_critical") as Texture);
		// Opens on the post list. The fetch below is tagged readAllPosts, which sets this same
		// state again when its ok response arrives.
		this.internalState = InternalState.displayPosts;
		base.StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "readAllPosts"));
	}

	private void Update()
	{
		base.UpdateScreen();
	}

	public override void DoGUI()
	{
		base.DoTitleBar(MCP.Text(1600));
		base.DoSideGizmo(true);
		// Worked example for a 1000x800 screen: topPanelRect is 780x640 at (110,110),
		// elementHeight 68, leftPanelRect width 160 so teamButtonsWidth 144, and rightPanelRect
		// 600x600 so bottomPanelSpacer 54.
		if (this.screenSize.width == 0f || Screen.width != this.screenSize.width)
		{
			this.screenSize = new Rect(0f, 0f, (float)Screen.width, (float)Screen.height);
			this.topPanelRect = new Rect(this.screenSize.width * 0.11f, this.screenSize.height * 0.1375f, this.screenSize.width * 0.78f, this.screenSize.height * 0.8f);
			this.leftPanelRect = new Rect(this.screenSize.width * 0.125f, this.screenSize.height * 0.225f, this.screenSize.width * 0.16f, this.screenSize.height * 0.75f);
			this.rightPanelRect = new Rect(this.screenSize.width * 0.285f, this.screenSize.height * 0.175f, this.screenSize.width * 0.6f, this.screenSize.height * 0.75f);
			this.elementHeight = this.screenSize.height * 0.085f;
			this.teamButtonsWidth = this.leftPanelRect.width * 0.9f;
			this.bottomPanelSpacer = this.rightPanelRect.height * 0.09f;
		}
		GUI.Box(this.topPanelRect, string.Empty, "GlassBox");
		float rowY;
		int postIndex;
		switch (this.internalState)
		{
		case InternalState.displayPosts:
			this.DoSideMenu();
			// Column headers. Each header x is 0.01 of the panel width more than its row cell
			// below, which matches the scroll view's own 0.01 offset, so headers and cells line
			// up.
			GUI.Box(new Rect(this.screenSize.width * 0.285f, this.screenSize.height * 0.175f, this.screenSize.width * 0.595f, this.screenSize.height * 0.075f), string.Empty, "PopOutGizmo_Header");
			GUI.BeginGroup(new Rect(this.screenSize.width * 0.285f, this.screenSize.height * 0.19f, this.screenSize.width * 0.595f, this.screenSize.height * 0.075f));
			GUI.Box(new Rect(this.rightPanelRect.width * 0.01f, 0f, this.rightPanelRect.width * 0.03f, this.rightPanelRect.width * 0.0325f), string.Empty, "PopOutGizmo_Header");
			GUI.Box(new Rect(this.rightPanelRect.width * 0.045f, 0f, this.rightPanelRect.width * 0.135f, this.rightPanelRect.width * 0.0325f), MCP.Text(1601), "PopOutGizmo_Header");
			GUI.Box(new Rect(this.rightPanelRect.width * 0.185f, 0f, this.rightPanelRect.width * 0.185f, this.rightPanelRect.width * 0.0325f), MCP.Text(1602), "PopOutGizmo_Header");
			GUI.Box(new Rect(this.rightPanelRect.width * 0.375f, 0f, this.rightPanelRect.width * 0.5f, this.rightPanelRect.width * 0.0325f), MCP.Text(1603), "PopOutGizmo_Header");
			GUI.EndGroup();
			GUI.Box(new Rect(this.screenSize.width * 0.285f, this.screenSize.height * 0.251f, this.screenSize.width * 0.57f, this.screenSize.height * 0.655f), string.Empty, "PopOutGizmo_Header");
			GUI.BeginGroup(this.rightPanelRect);
			// The guard makes AcceptFriend start once, even though the flag stays set for as long
			// as this view is drawn.
			if (MCP.friendsListNeedsUpdating && !this.hasTripped)
			{
				this.hasTripped = true;
				base.StartCoroutine(MCP.AcceptFriend());
			}
			// The scroll content height is at least 2000 and grows with the rows, so every row can
			// be scrolled into view. Each row is 0.0325 of the panel width tall.
			this.scrollPosition1 = GUI.BeginScrollView(new Rect(this.rightPanelRect.width * 0.01f, this.rightPanelRect.height * 0.1f, this.rightPanelRect.width * 0.905f, this.rightPanelRect.height * 0.875f), this.scrollPosition1, new Rect(0f, 0f, this.rightPanelRect.width * 0.8f, Mathf.Max(2000f, MCP.forumPosts == null ? 0f : MCP.forumPosts.Length * this.rightPanelRect.width * 0.0325f)), false, true);
			// Top of the current row inside the scroll content, advanced by one row height per
			// post.
			rowY = 0f;
			if (MCP.forumPosts != null)
			{
				postIndex = 0;
				while (postIndex < MCP.forumPosts.Length)
				{
					WordPressPost wordPressPost = MCP.forumPosts[postIndex];
					GUI.Box(new Rect(this.rightPanelRect.width * 0.035f, rowY, this.rightPanelRect.width * 0.135f, this.rightPanelRect.width * 0.0325f), wordPressPost.date.ToShortDateString(), "MessageBoxWhite");
					GUI.Box(new Rect(this.rightPanelRect.width * 0.175f, rowY, this.rightPanelRect.width * 0.185f, this.rightPanelRect.width * 0.0325f), wordPressPost.author.name, "MessageBoxWhite");
					GUI.Box(new Rect(this.rightPanelRect.width * 0.365f, rowY, this.rightPanelRect.width * 0.5f, this.rightPanelRect.width * 0.0325f), wordPressPost.title, "MessageBoxWhite");
					// An empty-label button as wide as all three cells is drawn over them, so a
					// click anywhere on the row opens that post.
					if (GUI.Button(new Rect(this.rightPanelRect.width * 0.035f, rowY, this.rightPanelRect.width * 0.83f, this.rightPanelRect.width * 0.0325f), string.Empty))
					{
						UnityEngine.Debug.Log("Post " + postIndex + " clicked");
						this.selectedPost = MCP.forumPosts[postIndex];
						this.internalState = InternalState.readPost;
						this.scrollPosition2 = Vector2.zero;
					}
					rowY += this.rightPanelRect.width * 0.0325f;
					postIndex++;
				}
			}
			GUI.EndScrollView();
			GUI.EndGroup();
			break;
		case InternalState.newComment:
			GUI.BeginGroup(this.topPanelRect);
			// Heading shows the text being answered: the chosen comment's content, or the post's
			// content when the synthetic id-0 comment is selected.
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f, 0f, this.topPanelRect.width * 0.45f, this.elementHeight * 2f), MCP.Text(1604) + " " + this.selectedComment.content);
			this.commentContent = GUI.TextField(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 1.5f, this.topPanelRect.width * 0.9f, this.elementHeight * 6f), this.commentContent);
			// Send buttons are drawn only while the text is non-empty, so an empty comment can't
			// be submitted.
			if (this.commentContent != null && this.commentContent != string.Empty)
			{
				// Two buttons send the same request: the wide labelled one and a small square to
				// its left, under the arrow icon drawn at the end of this case.
				if (base.DoButton(new Rect(this.topPanelRect.width * 0.05f + this.elementHeight * 0.8f, this.elementHeight * 8f, this.topPanelRect.width * 0.3f, this.elementHeight), MCP.Text(1605), "RedButtonLeft", true) || base.DoButton(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 8f, this.elementHeight * 0.85f, this.elementHeight), string.Empty, "RedButtonLeft", true))
				{
					// Without userInfo a fixed name is sent in place of the username.
					if (MCP.userInfo != null)
					{
						// State is not changed here. The addComment response starts a refetch
						// tagged updateSelectedPost, and ServerResponseReceived then reopens the
						// post.
						base.StartCoroutine(MCP.SendForumRequest(string.Concat(new object[]
						{
							"json=respond/submit_comment&parent=",
							this.selectedComment.id,
							"&content=",
							this.ReplaceSpaces(this.commentContent),
							"&name=",
							this.ReplaceSpaces(MCP.userInfo.username),
							"&post_id=",
							this.selectedPost.id
						}), "controller=respond&method=submit_comment", "addComment"));
					}
					else
					{
						base.StartCoroutine(MCP.SendForumRequest(string.Concat(new object[]
						{
							"json=respond/submit_comment&parent=",
							this.selectedComment.id,
							"&content=",
							this.ReplaceSpaces(this.commentContent),
							"&name=Jordan&post_id=",
							this.selectedPost.id
						}), "controller=respond&method=submit_comment", "addComment"));
					}
				}
			}
			// Cancel goes back to the post being read and drops the typed reply.
			if (base.DoButton(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.175f, this.elementHeight * 8f, this.topPanelRect.width * 0.135f, this.elementHeight), MCP.Text(1606), "BlueButton", true))
			{
				this.internalState = InternalState.readPost;
				this.commentContent = string.Empty;
			}
			// Drawn after the cancel button so the icon sits on top of its left end.
			GUI.DrawTexture(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.175f, this.elementHeight * 8f, this.elementHeight, this.elementHeight), this.closeIconImage, ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 8f, this.elementHeight * 0.8f, this.elementHeight * 0.8f), this.loginButtonImage, ScaleMode.ScaleToFit);
			GUI.EndGroup();
			break;
		case InternalState.newPost:
			GUI.BeginGroup(this.topPanelRect);
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f, 0f, this.topPanelRect.width * 0.45f, this.elementHeight), MCP.Text(1607));
			// The field starts just past the measured label and shrinks by the same width, so its
			// right edge stays at 0.95 of the panel. With a 780-pixel panel and an 80-pixel label:
			// x = 39 + 80 + 11.7 = 130.7, width = 702 - 80 - 11.7 = 610.3, right edge 741.
			this.postTitle = GUI.TextField(new Rect(this.topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1607))).x + this.topPanelRect.width * 0.015f, 0f, this.topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1607))).x - this.topPanelRect.width * 0.015f, this.elementHeight), this.postTitle);
			this.postContent = GUI.TextField(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 1.5f, this.topPanelRect.width * 0.9f, this.elementHeight * 6f), this.postContent);
			// Both title and content must be non-empty before the send buttons appear.
			if (this.postTitle != null && this.postTitle != string.Empty && this.postContent != null && this.postContent != string.Empty)
			{
				if (base.DoButton(new Rect(this.topPanelRect.width * 0.05f + this.elementHeight * 0.8f, this.elementHeight * 8f, this.topPanelRect.width * 0.3f, this.elementHeight), MCP.Text(1605), "RedButtonLeft", true) || base.DoButton(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 8f, this.elementHeight * 0.85f, this.elementHeight), string.Empty, "RedButtonLeft", true))
				{
					if (MCP.userInfo != null)
					{
						// On an ok response tagged addNewPost, the list is refetched and the form
						// is cleared by the readAllPostsAndResetForm step.
						base.StartCoroutine(MCP.SendForumRequest("json=posts/create_post&status=publish&title=" + this.ReplaceSpaces(this.postTitle) + "&content=" + this.ReplaceSpaces(this.postContent) + "&author=" + this.ReplaceSpaces(MCP.userInfo.username), "controller=posts&method=create_post", "addNewPost"));
					}
					else
					{
						base.StartCoroutine(MCP.SendForumRequest("json=posts/create_post&status=publish&title=" + this.ReplaceSpaces(this.postTitle) + "&content=" + this.ReplaceSpaces(this.postContent) + "&author=Jordan", "controller=posts&method=create_post", "addNewPost"));
					}
				}
			}
			// Cancel returns to the list and clears both form fields.
			if (base.DoButton(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.175f, this.elementHeight * 8f, this.topPanelRect.width * 0.135f, this.elementHeight), MCP.Text(1606), "BlueButton", true))
			{
				this.internalState = InternalState.displayPosts;
				this.postTitle = string.Empty;
				this.postContent = string.Empty;
			}
			GUI.DrawTexture(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.175f, this.elementHeight * 8f, this.elementHeight, this.elementHeight), this.closeIconImage, ScaleMode.ScaleToFit);
			GUI.DrawTexture(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 8f, this.elementHeight * 0.8f, this.elementHeight * 0.8f), this.loginButtonImage, ScaleMode.ScaleToFit);
			GUI.EndGroup();
			break;
		case InternalState.readPost:
			// Content area is fixed at 0.95 of the panel width and twice its height, whatever the
			// number of comments.
			this.scrollPosition2 = GUI.BeginScrollView(this.topPanelRect, this.scrollPosition2, new Rect(0f, 0f, this.topPanelRect.width * 0.95f, this.topPanelRect.height * 2f), false, false);
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f, 0f, this.topPanelRect.width * 0.45f, this.elementHeight), MCP.Text(1608));
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1609) + " ")).x, 0f, this.topPanelRect.width - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1608) + " ")).x, this.elementHeight), this.selectedPost.author.name);
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 1f, this.topPanelRect.width * 0.45f, this.elementHeight), MCP.Text(1610));
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f + GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1610))).x + this.topPanelRect.width * 0.015f, this.elementHeight * 1f, this.topPanelRect.width * 0.9f - GUI.skin.GetStyle("Label").CalcSize(new GUIContent(MCP.Text(1610))).x - this.topPanelRect.width * 0.015f, this.elementHeight), this.selectedPost.title, "PopOutGizmo_Header");
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 2f, this.topPanelRect.width * 0.9f, this.elementHeight), MCP.Text(1611));
			GUI.Label(new Rect(this.topPanelRect.width * 0.05f, this.elementHeight * 3f, this.topPanelRect.width * 0.9f, this.elementHeight * 4.5f), this.selectedPost.content, "PopOutGizmo_Header");
			// Copy of the comments in their current order, used as the lookup for the parent walk
			// below. The sorted result is written back to selectedPost.comments, so the sort runs
			// again on every pass.
			List<WordPressPost.Comment> allComments = new List<WordPressPost.Comment>();
			allComments.AddRange(this.selectedPost.comments);
			this.selectedPost.comments = this.SortComments(allComments, 0).ToArray();
			// Comments start just below the post body, which spans 3 to 7.5 element heights.
			float commentY = this.elementHeight * 7.5f;
			float indent = 40f;
			WordPressPost.Comment[] sortedComments = this.selectedPost.comments;
			for (int i = 0; i < sortedComments.Length; i++)
			{
				WordPressPost.Comment comment = sortedComments[i];
				// Each step up the parent chain adds 40 pixels: a top-level comment gets 0, a
				// reply to a reply gets 80.
				indent = 0f;
				WordPressPost.Comment pointer = comment;
				while (pointer.parent != 0)
				{
					pointer = allComments.Find((WordPressPost.Comment x) => x.id == pointer.parent);
					indent += 40f;
				}
				// The reply button sits 40 pixels left of the comment text. Clicking it makes this
				// comment the parent and opens newComment.
				if (GUI.Button(new Rect(this.topPanelRect.width * 0.05f + indent - 40f, commentY + this.topPanelRect.height * 0.05f, 40f, this.topPanelRect.height * 0.1f), "R", GUI.skin.GetStyle("RedButton")))
				{
					this.selectedComment = comment;
					this.internalState = InternalState.newComment;
				}
				GUI.Label(new Rect(this.topPanelRect.width * 0.05f + indent, commentY, this.topPanelRect.width * 0.9f, this.topPanelRect.height * 0.2f), comment.name + ": " + comment.content);
				// Rows advance by 0.1 of the panel height, even though each label is given 0.2.
				commentY += this.topPanelRect.height * 0.1f;
			}
			if (base.DoButton(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.175f, this.elementHeight * 8f, this.topPanelRect.width * 0.135f, this.elementHeight), MCP.Text(1606), "BlueButton", true))
			{
				this.internalState = InternalState.displayPosts;
			}
			// Replying to the post itself uses a synthetic comment with id 0, whose content is the
			// post text shown as the form heading.
			if (base.DoButton(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.32f, this.elementHeight * 8f, this.topPanelRect.width * 0.135f, this.elementHeight), MCP.Text(1612), "RedButton", true))
			{
				WordPressPost.Comment postComment = new WordPressPost.Comment();
				postComment.id = 0;
				postComment.content = this.selectedPost.content;
				this.selectedComment = postComment;
				this.internalState = InternalState.newComment;
			}
			if (base.DoButton(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.47f, this.elementHeight * 8f, this.topPanelRect.width * 0.135f, this.elementHeight), MCP.Text(1613), "RedButton", true))
			{
				// State is not changed here. The deletePost response refetches the list with
				// readAllPosts, which then shows the list.
				base.StartCoroutine(MCP.SendForumRequest("json=posts/delete_post&id=" + this.selectedPost.id, "controller=posts&method=delete_post", "deletePost"));
			}
			GUI.DrawTexture(new Rect(this.topPanelRect.width - this.topPanelRect.width * 0.175f, this.elementHeight * 8f, this.elementHeight, this.elementHeight), this.closeIconImage, ScaleMode.ScaleToFit);
			GUI.EndScrollView();
			break;
		}
	}

	/// <summary>
	/// Draws the two side buttons, list and new post. The one matching internalState uses the
	/// SelectedButton style and does nothing; the other is a red button that switches to its state.
	/// DoGUI calls this only from the displayPosts case.
	/// </summary>
	private void DoSideMenu()
	{
		GUI.BeginGroup(this.leftPanelRect);
		if (this.internalState == InternalState.displayPosts)
		{
			if (base.DoButton(new Rect(this.leftPanelRect.width * 0.5f - this.teamButtonsWidth * 0.5f, this.bottomPanelSpacer * 1.5f, this.teamButtonsWidth, this.bottomPanelSpacer), MCP.Text(1614), "SelectedButton", true))
			{
			}
		}
		else if (base.DoButton(new Rect(this.leftPanelRect.width * 0.5f - this.teamButtonsWidth * 0.5f, this.bottomPanelSpacer * 1.5f, this.teamButtonsWidth, this.bottomPanelSpacer), MCP.Text(1614), "RedButton", true))
		{
			this.internalState = InternalState.displayPosts;
		}
		if (this.internalState == InternalState.newPost)
		{
			if (base.DoButton(new Rect(this.leftPanelRect.width * 0.5f - this.teamButtonsWidth * 0.5f, this.bottomPanelSpacer * 6f, this.teamButtonsWidth, this.bottomPanelSpacer), MCP.Text(1615), "SelectedButton", true))
			{
			}
		}
		else if (base.DoButton(new Rect(this.leftPanelRect.width * 0.5f - this.teamButtonsWidth * 0.5f, this.bottomPanelSpacer * 6f, this.teamButtonsWidth, this.bottomPanelSpacer), MCP.Text(1615), "RedButton", true))
		{
			this.internalState = InternalState.newPost;
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Handles request results by the action name given when the coroutine was started. Only status
	/// "ok" changes anything; other statuses are just logged. Changes chain into a refetch:
	/// addNewPost leads to readAllPostsAndResetForm, addComment to updateSelectedPost, and
	/// deletePost to readAllPosts.
	/// </summary>
	public void ServerResponseReceived(string actionName, string status)
	{
		if (status == "ok")
		{
			UnityEngine.Debug.Log(actionName + ": ok");
			string action = actionName;
			if (action != null)
			{
				if (action == "addNewPost")
				{
					base.StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "readAllPostsAndResetForm"));
					return;
				}
				if (action == "addComment")
				{
					base.StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "updateSelectedPost"));
					return;
				}
				// Takes the post with the same id from the current MCP.forumPosts so the view
				// shows it with its new comment. If no post has that id, the list is shown
				// instead.
				if (action == "updateSelectedPost")
				{
					bool found = false;
					WordPressPost[] posts = MCP.forumPosts;
					for (int i = 0; i < posts.Length; i++)
					{
						WordPressPost wordPressPost = posts[i];
						if (wordPressPost.id == this.selectedPost.id)
						{
							this.selectedPost = wordPressPost;
							found = true;
							break;
						}
					}
					if (!found)
					{
						this.internalState = InternalState.displayPosts;
					}
					else
					{
						this.internalState = InternalState.readPost;
					}
					this.commentContent = string.Empty;
					return;
				}
				if (action == "deletePost")
				{
					base.StartCoroutine(MCP.GetForumPosts("json=1&count=-1", "readAllPosts"));
					return;
				}
				if (action == "readAllPosts")
				{
					this.internalState = InternalState.displayPosts;
					return;
				}
				// Any other action name is ignored.
				if (!(action == "readAllPostsAndResetForm"))
				{
					return;
				}
				this.internalState = InternalState.displayPosts;
				this.postTitle = string.Empty;
				this.postContent = string.Empty;
				return;
			}
		}
		else
		{
			UnityEngine.Debug.Log(actionName + ": " + status);
		}
	}

	/// <summary>
	/// Returns the comments under parent id in thread order: the direct children sorted by
	/// latestChildDate, newest first, each followed at once by its own sorted subtree. A comment
	/// with replies takes the latestChildDate of its first sorted child; a comment without replies
	/// takes its own date. Example: A (day 1) and B (day 2) are top-level, and C (day 3) replies to
	/// A; A gets 3 and B gets 2, so the order is A, C, B. With no children the method returns an
	/// empty list.
	/// </summary>
	private List<WordPressPost.Comment> SortComments(List<WordPressPost.Comment> list, int id)
	{
		List<WordPressPost.Comment> sorted = new List<WordPressPost.Comment>();
		List<WordPressPost.Comment> children = list.FindAll((WordPressPost.Comment x) => x.parent == id);
		if (children.Count == 0)
		{
			return children;
		}
		foreach (WordPressPost.Comment current in children)
		{
			// This first recursion only fills latestChildDate, which the sort below needs before
			// any output is built.
			List<WordPressPost.Comment> descendants = this.SortComments(list, current.id);
			if (descendants.Count > 0)
			{
				current.latestChildDate = descendants[0].latestChildDate;
			}
			else
			{
				current.latestChildDate = current.date;
			}
		}
		// c2 is compared with c1, so the order is descending and the thread with the most recent
		// activity comes first.
		children.Sort((WordPressPost.Comment c1, WordPressPost.Comment c2) => c2.latestChildDate.CompareTo(c1.latestChildDate));
		foreach (WordPressPost.Comment current2 in children)
		{
			sorted.Add(current2);
			// Each subtree is computed again here to build the output, and it is placed right
			// after its parent.
			List<WordPressPost.Comment> subtree = this.SortComments(list, current2.id);
			if (subtree.Count > 0)
			{
				sorted.AddRange(subtree);
			}
		}
		return sorted;
	}

	/// <summary>
	/// Uri.EscapeDataString percent-encodes the text, so spaces, &amp; and = in user input can't
	/// split the request string. For example "a b&amp;c" becomes "a%20b%26c".
	/// </summary>
	private string ReplaceSpaces(string s)
	{
		return Uri.EscapeDataString(s);
	}
}
