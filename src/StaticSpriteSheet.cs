/*
 * Selects an avatar or theme image from one of three sprite atlases loaded from Resources and
 * applies it to this object's renderer, with a matching colored background on a separate quad.
 * Start loads the atlases and builds the six-entry color table. It then applies a default pick, or
 * the saved avatar from MCP.userInfo when there is one. PickSprite and PickSpriteImage both turn a
 * grid cell into a flat sprite index through GetZingerIndex. They store that sprite's texture and
 * its rectangle as fractions of the texture in the public selected fields for callers to read.
 * GetXTileCount and GetYTileCount report the grid size of the avatarSheet entry at currentSheet,
 * which only Start and PickSpriteImage set.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticSpriteSheet : MonoBehaviour 
{
    public int _uvTieX = 1;
    public int _uvTieY = 1;
    private Renderer _myRenderer;
   
    /// <summary>
    /// Inspector-assigned backgrounds; Start copies each one into the MonsterColor entry of the
    /// same name.
    /// </summary>
    public Texture backTexGreen;
    public Texture backTexYellow;
    public Texture backTexOrange;
    public Texture backTexMagenta;
    public Texture backTexPurple;
    public Texture backTexBlue;

  private Texture2D destTex;

    public GameObject backgroundQuad;

    /// <summary>
    /// Grid size of one sheet, read by GetXTileCount and GetYTileCount through currentSheet.
    /// </summary>
    [System.Serializable] public class AvatarSheet{
        public Texture sheetTexture;
        public int tilesX;
        public int tilesY;
    }

    /// <summary>
    /// A named color with channels on a 0–255 scale and the background shown with it; PickSprite
    /// looks entries up by their position in monsterColors.
    /// </summary>
    [System.Serializable] public class MonsterColor{
        public string color;
        public int r;
        public int g;
        public int b;
        public Texture backgroundTex;
        /// <summary>
        /// Divides each channel by 512, so results stay at or below about 0.5: Yellow (242, 186,
        /// 29) gives about 0.47, 0.36 and 0.06. A zero channel stays 0.
        /// </summary>
        public Color GetColor(){
            float rValue = 0;
            float gValue = 0;
            float bValue = 0;
            if (r != 0) rValue = r/512f;
            if (g != 0) gValue = g/512f;
            if (b != 0) bValue = b/512f;
            return new Color(rValue, gValue, bValue);
        }
    }

  void Start()
  {
      // GetZingerIndex's flat indices are positions in these arrays, so the order LoadAll returns
      // decides which sprite a grid cell picks.
      zingerSprites = Resources.LoadAll<Sprite>("monster-zingers/zingers_sheet2048");
      mfSprites = Resources.LoadAll<Sprite>("monster-zingers/playericon_mf_sheet");
      themeSprites = Resources.LoadAll<Sprite>("monster-zingers/bg_sheet2");

      // Starts on the last configured sheet, so the tile-count getters report that sheet until
      // PickSpriteImage changes it.
      currentSheet = avatarSheet.Length-1;
      // Cell (0,0) with color index 0 is the default; a saved avatar below then overrides it.
      PickSprite(0,0,0, currentSheet);

      //If we have the user information, load the selected avatar and theme
      if (MCP.userInfo != null && MCP.userInfo.myAvatar !=null){
          PickSprite(MCP.userInfo.myAvatar.indexX, MCP.userInfo.myAvatar.indexY,  MCP.userInfo.myAvatar.indexColor, MCP.userInfo.myAvatar.sheetIndex);
      }


      // List position is the color index used by PickSprite and saved avatars: 0 Green, 1 Yellow,
      // 2 Orange, 3 Magenta, 4 Purple, 5 Blue. Appending keeps these; reordering changes what a
      // stored indexColor means.
      monsterColors = new List<MonsterColor>();
      MonsterColor mc = new MonsterColor();
      mc.color = "Green";
      mc.r = 110;
      mc.g = 214;
      mc.b = 0;
        mc.backgroundTex = backTexGreen;
      monsterColors.Add(mc);

       mc = new MonsterColor();
      mc.color = "Yellow";
      mc.r = 242;
      mc.g = 186;
        mc.b = 29;
        mc.backgroundTex = backTexYellow;
      monsterColors.Add(mc);

       mc = new MonsterColor();
      mc.color = "Orange";
      mc.r = 240;
      mc.g = 94;
      mc.b = 21;
        mc.backgroundTex = backTexOrange;
      monsterColors.Add(mc);

       mc = new MonsterColor();
      mc.color = "Magenta";
      mc.r = 242;
      mc.g = 0;
      mc.b = 99;
        mc.backgroundTex = backTexMagenta;
      monsterColors.Add(mc);

       mc = new MonsterColor();
      mc.color = "Purple";
      mc.r = 196;
      mc.g = 23;
      mc.b = 221;
        mc.backgroundTex = backTexPurple;
      monsterColors.Add(mc);

       mc = new MonsterColor();
      mc.color = "Blue";
      mc.r = 0;
      mc.g = 116;
      mc.b = 221;
        mc.backgroundTex = backTexBlue;
      monsterColors.Add(mc);
       

      // With no saved avatar, the background quad shows index 5, the Blue entry.
      if (MCP.userInfo == null || MCP.userInfo.myAvatar == null)
          backgroundQuad.GetComponent<Renderer>().material.mainTexture = monsterColors[5].backgroundTex;
  }

    /// <summary>
    /// Row-major lookup, row times columns plus column, with 8 columns for sheet 0, 2 for sheet 1
    /// and 3 for sheet 2. Sheet 0 at x=3, y=2 gives 19; sheet 2 at x=1, y=1 gives 4. Any other
    /// sheet index returns 0, and results are not range-checked here.
    /// </summary>
    int GetZingerIndex(int indexX, int indexY, int sheetIndex){
        int index = 0;

      switch (sheetIndex)
      {
        case 0: //Monsters
          index = (indexY * 8) + (indexX);
          break;
        case 1: //Monsters Full
          index = (indexY * 2) + (indexX);
          break;
        case 2: //Themes
          index = (indexY * 3) + indexX;
          break;
        default:
          break;
      }

      return index;
    }

    public void PickSprite(int indexX, int indexY, int monsterColor, int sheetIndex)
    {
      // These are set before the range check, so they change even when no sprite is applied.
      // Dividing by 255 maps channels to 0–1: Green's r of 110 becomes about 0.43.
      selectedBackground = monsterColors[monsterColor].backgroundTex;
      selectedAvatarColor = new Color(monsterColors[monsterColor].r / 255f, monsterColors[monsterColor].g / 255f, monsterColors[monsterColor].b / 255f);
      
      int index = GetZingerIndex(indexX, indexY, sheetIndex);

      // The bound is taken from zingerSprites for every sheet; an index outside it leaves the
      // avatar, its rect and both renderers as they were.
      if (index >= 0 && index < zingerSprites.Length)
      {
          switch (sheetIndex)
          {
          case 0: //Monsters
              selectedAvatar = zingerSprites[index].texture;
              selectedAvatarSpriteRect = zingerSprites[index].rect;
              // Turns the pixel rectangle into fractions of the atlas size: x of 512 in a
              // 2048-wide texture becomes 0.25, and a width of 256 becomes 0.125. Each case
              // repeats this for its own array.
              selectedAvatarSpriteRect.x = selectedAvatarSpriteRect.x/zingerSprites[index].texture.width;
              selectedAvatarSpriteRect.width = selectedAvatarSpriteRect.width/zingerSprites[index].texture.width;
              selectedAvatarSpriteRect.y = selectedAvatarSpriteRect.y/zingerSprites[index].texture.height;
              selectedAvatarSpriteRect.height = selectedAvatarSpriteRect.height/zingerSprites[index].texture.height;
              break;
          case 1: //Monsters Full
              selectedAvatar = mfSprites[index].texture;
              selectedAvatarSpriteRect = mfSprites[index].rect;
              selectedAvatarSpriteRect.x = selectedAvatarSpriteRect.x/mfSprites[index].texture.width;
              selectedAvatarSpriteRect.width = selectedAvatarSpriteRect.width/mfSprites[index].texture.width;
              selectedAvatarSpriteRect.y = selectedAvatarSpriteRect.y/mfSprites[index].texture.height;
              selectedAvatarSpriteRect.height = selectedAvatarSpriteRect.height/mfSprites[index].texture.height;
              break;
          case 2: //Themes
              selectedAvatar = themeSprites[index].texture;
              selectedAvatarSpriteRect = themeSprites[index].rect;
              selectedAvatarSpriteRect.x = selectedAvatarSpriteRect.x/themeSprites[index].texture.width;
              selectedAvatarSpriteRect.width = selectedAvatarSpriteRect.width/themeSprites[index].texture.width;
              selectedAvatarSpriteRect.y = selectedAvatarSpriteRect.y/themeSprites[index].texture.height;
              selectedAvatarSpriteRect.height = selectedAvatarSpriteRect.height/themeSprites[index].texture.height;
              break;
          default:
              break;
          }

          // Both renderers change together, and only once a sprite index has passed the check.
          backgroundQuad.GetComponent<Renderer>().material.mainTexture = monsterColors[monsterColor].backgroundTex;
          gameObject.GetComponent<Renderer>().material.mainTexture = selectedAvatar;
      }
       
   }

 /// <summary>
 /// Changes only the avatar texture, its rect and this object's renderer; the selected background,
 /// the color and the background quad stay as they were. It records sheetIndex as currentSheet for
 /// the tile-count getters. With no range check, an index outside the chosen array throws
 /// IndexOutOfRangeException.
 /// </summary>
 public void PickSpriteImage(int indexX, int indexY, int sheetIndex){
  currentSheet = sheetIndex;
  int index = GetZingerIndex(indexX, indexY, sheetIndex);

  switch (sheetIndex)
  {
    case 0: //Monsters
      selectedAvatar = zingerSprites[index].texture;
      selectedAvatarSpriteRect = zingerSprites[index].rect;
      selectedAvatarSpriteRect.x = selectedAvatarSpriteRect.x/zingerSprites[index].texture.width;
      selectedAvatarSpriteRect.width = selectedAvatarSpriteRect.width/zingerSprites[index].texture.width;
      selectedAvatarSpriteRect.y = selectedAvatarSpriteRect.y/zingerSprites[index].texture.height;
      selectedAvatarSpriteRect.height = selectedAvatarSpriteRect.height/zingerSprites[index].texture.height;
      break;
    case 1: //Monsters Full
      selectedAvatar = mfSprites[index].texture;
      selectedAvatarSpriteRect = mfSprites[index].rect;
      selectedAvatarSpriteRect.x = selectedAvatarSpriteRect.x/mfSprites[index].texture.width;
      selectedAvatarSpriteRect.width = selectedAvatarSpriteRect.width/mfSprites[index].texture.width;
      selectedAvatarSpriteRect.y = selectedAvatarSpriteRect.y/mfSprites[index].texture.height;
      selectedAvatarSpriteRect.height = selectedAvatarSpriteRect.height/mfSprites[index].texture.height;
      break;
    case 2: //Themes
      selectedAvatar = themeSprites[index].texture;
      selectedAvatarSpriteRect = themeSprites[index].rect;
      selectedAvatarSpriteRect.x = selectedAvatarSpriteRect.x/themeSprites[index].texture.width;
      selectedAvatarSpriteRect.width = selectedAvatarSpriteRect.width/themeSprites[index].texture.width;
      selectedAvatarSpriteRect.y = selectedAvatarSpriteRect.y/themeSprites[index].texture.height;
      selectedAvatarSpriteRect.height = selectedAvatarSpriteRect.height/themeSprites[index].texture.height;
      break;
    default:
      break;
  }

  gameObject.GetComponent<Renderer>().material.mainTexture = selectedAvatar;
 }

  public int GetNumSpriteSheets()
  {
    return avatarSheet.Length;
  }

  /// <summary>
  /// Comes from the Inspector-configured avatarSheet entry, separate from the column counts written
  /// into GetZingerIndex.
  /// </summary>
  public int GetXTileCount()
  {
    return avatarSheet[currentSheet].tilesX;
  }

  public int GetYTileCount()
  {
    return avatarSheet[currentSheet].tilesY;
  }

  public Texture selectedAvatar;
  public Texture selectedBackground;
  public Sprite selectedAvatarSprite;
  public Sprite selectedBackgroundSprite;
  /// <summary>
  /// The selected sprite's region as 0–1 fractions of its texture, filled by both pick methods.
  /// </summary>
  public Rect selectedAvatarSpriteRect;
  public Color selectedAvatarColor;
  
    public AvatarSheet[] avatarSheet;
    public List<MonsterColor> monsterColors;

    private Color[] pix;
    private Vector2 offset;
    private int currentSheet;

    public Sprite[] zingerSprites;
    public Sprite[] mfSprites;
    public Sprite[] themeSprites;

}
