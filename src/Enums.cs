// The game's enums. Values are saved as numbers (stage JSON, saves), so keep the orders.

// Simulator loops DOWN .. MAX and uses (DRAG_DIRECTION)(j + 1) for the four directions.
public enum DRAG_DIRECTION
{
    NONE, DOWN, UP, LEFT, RIGHT, MAX
}

// Faceless types sit above Wood, Stone first; the bushes are consecutive.
public enum BlockType
{
    None, Normal, Wood, Stone, Bush1, Bush2, Bush3, Bush4,
    Empty = None,
    Bush_Small = Bush1,
    Bush_Large = Bush4
}

// Value v shows attr1TypeObject[v - 1].
public enum CellType1
{
    None, Fruit, Bomb, Reverse, TimeBomb
}

public enum CellType2
{
    None, Vine
}

public enum CellType3
{
    None, Leave1, Leave2, Leave3, Leave4,
    Leaf_One = Leave1,
    Leaf_Four = Leave4
}

public enum MapMissionType
{
    Basic, Flag, Score, Fruit, Tile, Bush
}

public enum MAPSIZE
{
    MAP_3x3, MAP_4x4, MAP_5x5, MAP_6x6, MAP_7x7, MAP_8x8
}

// The five albums; MUSIC_k in INAPPITEM is SOUND_SET + 5.
public enum SOUND_SET
{
    SET_A, SET_B, SET_C, SET_D, SET_E
}

// Index into InApp_Manager.productList.
public enum INAPPITEM
{
    ITEM_2500, ITEM_7000, ITEM_20000, ITEM_50000, ITEM_300000, REMOVE_ADS, MUSIC_2, MUSIC_3, MUSIC_4, MUSIC_5
}

public enum MENU_STATE
{
    NONE = 0, MENU, STORE, ITEMSTORE, LANGUAGE, COLLECT, MYBGM_INGAME, BEAT_SELECT, DAILY_REWARD, STATS, RESULT, CONTINUE
}

public enum GameMode
{
    StageSelect, Classic, Stage
}

// Same order as the pools ObjectPooler holds.
public enum OBJECTPOOL
{
    CHARACTER, SCORE, BLACKSMOKE
}

public enum PARTICLEEFFECT
{
    MERGE, BOMB, BREAKTILE, BREAKVINE, BREAKDYNAMITE, HIGHNUMBG, BONUSBG, STARGOLDBONUS
}

public enum VIDEO_STATE
{
    FREECOIN, CONTINUE
}

public enum BasicPopupType
{
    OK, YES_NO
}

public enum POPUP_ANIM_STATE
{
    NONE, OPEN, CLOSE
}

public enum BLOCK_ANIMATION
{
    NONE, IDLE, MOVE, CANNOT_MOVE, COMBINE
}

public enum EMOTION_STATE
{
    STATIC, ANIMATION
}

public enum SPRITE_NAME
{
    MENU_BUTTON_BGM_ON, MENU_BUTTON_BGM_OFF, MENU_BUTTON_SFX_ON, MENU_BUTTON_SFX_OFF,
    MENU_BUTTON_NIGHTMODE_ON, MENU_BUTTON_NIGHTMODE_OFF, MENU_BUTTON_NOTIFICATION_ON, MENU_BUTTON_NOTIFICATION_OFF,
    MENU_BUTTON_CHECK_ON, MENU_BUTTON_CHECK_OFF
}
