using System;
using UnityEngine;

/// <summary>
/// The player's settings, kept across runs in a file of the save folder. Every setter saves.
/// </summary>
[Serializable]
public class GameOption
{
    public const int TileSetCount = 3;          // Images/Tiles/Tile1..Tile3
    public const int BackgroundCount = 3;       // Images/Backgrounds/Background0..Background2
    const string SaveFileName = "gameoption.dat";

    static GameOption m_instance = null;

    /// <summary>
    /// Loaded on first use, and again when the save folder changes; without a file, the defaults.
    /// </summary>
    public static GameOption GetInstance()
    {
        string strPath = GameUtil.GetSaveFileNameWithPath(SaveFileName);
        if (m_instance == null || m_instance.m_strLoadedPath != strPath)
        {
            m_instance = Load(strPath);
            m_instance.m_strLoadedPath = strPath;
        }
        return m_instance;
    }

    static GameOption Load(string strPath)
    {
        return GameUtil.LoadFromFile<GameOption>(strPath) ?? new GameOption();
    }

    void Save()
    {
        GameUtil.SaveToFile(this, m_strLoadedPath);
    }

    [NonSerialized] string m_strLoadedPath;

    float m_fBackgroundSoundRatio = 1f;
    float m_fEffectSoundRatio = 1f;
    float m_fTileShadowRatio = 0.5f;
    bool m_bUseDefaultHighlight = false;
    bool m_bUseAutoZoomIn = true;
    bool m_bUseAutoReshuffle = true;
    bool m_bShowGage = true;
    TileMatchAnimation m_tileMatchAnimationType = TileMatchAnimation.Default;
    LanguageType m_languageType = LanguageType.English;
    int m_nBackgroundIndex = 0;
    int m_nTileIndex = 0;
    int m_nRandomTileIndex = 1;
    BoardOutAnimationType m_boardOutAnimationType = BoardOutAnimationType.AnimationRandom;
    BoardShuffleAnimationType m_boardShuffleAnimationType = BoardShuffleAnimationType.AnimationRandom;

    #region Properties
    public float backgroundSoundRatio
    {
        get { return m_fBackgroundSoundRatio; }
        set { m_fBackgroundSoundRatio = value; Save(); SoundManager.GetInstance().BGMVolumeModified(); }
    }

    public float effectSoundRatio
    {
        get { return m_fEffectSoundRatio; }
        set { m_fEffectSoundRatio = value; Save(); SoundManager.GetInstance().EFMVolumeModified(); }
    }

    /// <summary>0 gives the darkest shade of the lower layers, 1 the lightest.</summary>
    public float tileShadowRatio
    {
        get { return m_fTileShadowRatio; }
        set { m_fTileShadowRatio = value; Save(); }
    }

    /// <summary>The highlight state of a new board.</summary>
    public bool useDefaultHighlight
    {
        get { return m_bUseDefaultHighlight; }
        set { m_bUseDefaultHighlight = value; Save(); }
    }

    public bool useAutoZoomIn
    {
        get { return m_bUseAutoZoomIn; }
        set { m_bUseAutoZoomIn = value; Save(); }
    }

    public bool useAutoReshuffle
    {
        get { return m_bUseAutoReshuffle; }
        set { m_bUseAutoReshuffle = value; Save(); }
    }

    public bool showGage
    {
        get { return m_bShowGage; }
        set { m_bShowGage = value; Save(); }
    }

    public TileMatchAnimation tileMatchAnimationType
    {
        get { return m_tileMatchAnimationType; }
        set { m_tileMatchAnimationType = value; Save(); }
    }

    public LanguageType languageType
    {
        get { return m_languageType; }
        set { m_languageType = value; Save(); }
    }

    /// <summary>0 .. BackgroundCount - 1.</summary>
    public int backgroundIndex
    {
        get { return m_nBackgroundIndex; }
        set { m_nBackgroundIndex = value; Save(); }
    }

    /// <summary>0 means a random set per board (randomTileIndex); 1 .. TileSetCount a fixed set.</summary>
    public int tileIndex
    {
        get { return m_nTileIndex; }
        set { m_nTileIndex = value; Save(); }
    }

    /// <summary>The set used while tileIndex is 0: 1 .. TileSetCount, drawn by each new board.</summary>
    public int randomTileIndex
    {
        get { return m_nRandomTileIndex; }
        set { m_nRandomTileIndex = value; Save(); }
    }

    public BoardOutAnimationType boardOutAnimationType
    {
        get { return m_boardOutAnimationType; }
        set { m_boardOutAnimationType = value; Save(); }
    }

    public BoardShuffleAnimationType boardShuffleAnimationType
    {
        get { return m_boardShuffleAnimationType; }
        set { m_boardShuffleAnimationType = value; Save(); }
    }
    #endregion
}
