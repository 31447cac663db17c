/*
 * Scene-wide holder of prefabs, sprites and particle systems assigned in the inspector, reached
 * through GetInstance. It also cuts tile and minimap sprites out of sheet textures loaded from
 * Resources, keeping one tile set and one minimap category at a time and rebuilding them only when
 * the requested index changes; GetTileSprite and GetMinimapSprite map game values onto those
 * lists.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ResourceManager : MonoBehaviour 
{
	static ResourceManager m_instance = null;

	ResourceManager()
	{

	}
	
	public static ResourceManager GetInstance()
	{
        if (m_instance == null)
        {
            // Looked up by object name on the first call and cached afterwards.
            m_instance = GameObject.Find("ResourceManager").GetComponent<ResourceManager>();
        }
        return m_instance;
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

    public GameForm m_gameForm;
	public TitleForm m_titleForm;
	public StageListItem m_stageListItem;
	public LevelListItem m_levelListItem;
	public StarGageControl m_starGageControl;
	public Toggle m_btnToggleHighlight;
	public NotifyText m_txtNoMoreMove;
	public StageListPopup m_stageListPopup;
	public OptionPopup m_optionPopup;
	public NoMoreMovePopup m_noMoreMovePopup;
	public ReviewPopup m_reviewPopup;
	public ResetAlertPopup m_resetAlertPopup;
	public ResultPopup m_resultPopup;
	public PausePopup m_pausePopup;
	public HelpPopup m_helpPopup;
	public GameBoard m_gameBoard;
	public MahjongTile m_mahjongTile;
	public BackgroundManager m_backgroundManager;
	public PocketButtonContainer m_gameMenuButtonGroup;
	public PocketButtonContainer m_controlMenuButtonGroup;

    public SpriteRenderer m_sprHintTile;
	
	public Sprite[]					m_sprCategoryIcon = new Sprite[GameDB.m_layoutNames.Length];
	public Sprite[]					m_sprCategoryName = new Sprite[GameDB.m_layoutNames.Length];
	public Sprite[]					m_sprCategoryAwardMark = new Sprite[2];
	public Sprite[]					m_sprLevelStar = new Sprite[(int)STAR_TYPE.Max];

	public ParticleSystem			m_ptcTileTail;
	public ParticleSystem			m_ptcTilePickOneShot;
	public ParticleSystem			m_ptcTilePickLoop;
	public ParticleSystem			m_ptcMatch;
	public ParticleSystem			m_ptcResultFireWork;
	public ParticleSystem			m_ptcStarGageTwinkle;

	public Sprite[]					m_spriteEmotions = new Sprite[5];

	int								m_nLoadedTileIndex = -1;
	List<Sprite>					m_lstTileSprite = new List<Sprite>();
	public void 		LoadTileSprites()
	{
		int nForceTileIndex = GameOption.GetInstance().tileIndex;
		// A tile option of 0 means the randomly chosen index is used instead.
		if(nForceTileIndex == 0)
		{
			nForceTileIndex = GameOption.GetInstance().randomTileIndex;
		}

		if(nForceTileIndex != m_nLoadedTileIndex)
		{
			UnLoadTileSprites();

			string strTilePath = "Images/Tiles/Tile" + nForceTileIndex;
			Texture2D tileTex = Resources.Load<Texture2D>(strTilePath);

			// The sheet is 7 columns on a 130-pixel pitch with 128-pixel cells, 43 of them used;
			// Unity rects start at the bottom left, so cell 36 sits at x 130, y 650.
			for(int a=0; a<(7 * 7) - 6; a++)
			{
				int nCellX = (a % 7) * 130;
				int nCellY = (a / 7) * 130;
				Sprite sprTile = Sprite.Create(tileTex, new Rect(nCellX, nCellY, 128, 128), new Vector2(0.328f, 0.5625f), 1f);
				sprTile.name = "tile" + a;
				sprTile.texture.filterMode = FilterMode.Bilinear;
				m_lstTileSprite.Add(sprTile);
			}
			// Recorded only after all sprites exist, so a repeat call with the same index does
			// nothing.
			m_nLoadedTileIndex = nForceTileIndex;
		}
	}

	public void			UnLoadTileSprites()
	{
		for(int a=0; a<m_lstTileSprite.Count; a++)
		{
			// Only the created sprites are destroyed here; the sheet texture is left to
			// UnloadUnusedAssets.
			Destroy(m_lstTileSprite[a]);
		}
		m_nLoadedTileIndex = -1;
		m_lstTileSprite.Clear();
		Resources.UnloadUnusedAssets();

	}

	public Sprite		GetTileSprite( int nTileType, int nSubTileType )
	{
		if(m_lstTileSprite.Count == 0)
		{
			LoadTileSprites();
		}

		if(nTileType == (int)InBoardTile.TileType.tile_flower)
		{
			// Flowers start at slot 35 and seasons at 39, offset by sub-type, e.g. sub-type 2
			// gives 37 or 41; other types index the list directly by type number.
			return m_lstTileSprite[35 + nSubTileType];
		}
		else if(nTileType == (int)InBoardTile.TileType.tile_season)
		{
			return m_lstTileSprite[39 + nSubTileType];
		}
		else
		{
			return m_lstTileSprite[nTileType];
		}
	}

	int								m_nLoadedMinimapIndex = -1;
	public List<Sprite>				m_lstMinimapSprite = new List<Sprite>();

	public void 		LoadMinimapSprites(int nCategoryIndex)
	{
		// -1 stands for no category, so nothing is loaded.
		if(nCategoryIndex == -1) return;

		if(nCategoryIndex != m_nLoadedMinimapIndex)
		{
			UnLoadMinimapSprites();

			string strMinimapName = "Images/Minimap/" + GameDB.m_layoutNames[nCategoryIndex] + "_merge";
			Texture2D minimapTex = Resources.Load<Texture2D>(strMinimapName);

			for(int a=0; a<GameDB.GetInstance().GetLayoutCount(nCategoryIndex); a++)
			{
				int nCellX = (a % 8) * 128;
				int nCellY = (a / 8) * 64;
				// 8 columns on a 128 by 64 pitch with 100 by 60 cells counted from the top: the y
				// flip puts cell 9 of a 512-high texture at x 128, y 388.
				Sprite sprMinimap = Sprite.Create(minimapTex, new Rect(nCellX, minimapTex.height - nCellY - 60, 100, 60), new Vector2(0.5f, 0.5f), 1f);
				sprMinimap.name = "minimap" + a;
				sprMinimap.texture.filterMode = FilterMode.Bilinear;
				m_lstMinimapSprite.Add(sprMinimap);
			}
			m_nLoadedMinimapIndex = nCategoryIndex;
		}
	}

	public void			UnLoadMinimapSprites()
	{
		for(int a=0; a<m_lstMinimapSprite.Count; a++)
		{
			Destroy(m_lstMinimapSprite[a]);
		}
		m_nLoadedMinimapIndex = -1;
		m_lstMinimapSprite.Clear();
		Resources.UnloadUnusedAssets();
	}

	public Sprite	GetMinimapSprite(int nLevel)
	{
		if(m_lstMinimapSprite.Count == 0)
		{
			// After an unload, or before any load, the stored index is -1, so this call loads
			// nothing and null is returned.
			LoadMinimapSprites(m_nLoadedMinimapIndex);
		}

		if(m_lstMinimapSprite.Count > 0)
		{
			return m_lstMinimapSprite[nLevel];
		}
		return null;
	}
}
