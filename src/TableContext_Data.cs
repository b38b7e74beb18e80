/*
 * Serializable game data tables, one list per table, together with the shared enums their rows
 * use. Foothold rows come in three kinds with mostly the same columns; FootHold_Info refers to one
 * row of each kind and reads its property and sound from whichever is set. The other tables cover
 * stage setup, game-over animations, characters, in-app products, achievements, quests, boosts,
 * currency packs and gacha rewards. Nothing here fills or queries the lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class TableContext_Data {
    #region public

    public enum Direction {
        NONE,
        RIGHT,
        LEFT
    }

    /// <summary>
    /// Invalid is -1, so real plate kinds start at 0; FootHold_Info.GetProperty returns it when a
    /// foothold has no table row.
    /// </summary>
    public enum Property {
        Invalid = -1,
        plate_wood1,
        plate_wood2,
        plate_wood3,
        plate_wood4,
        plate_wood5,
        plate_wood6,
        plate_thorn,
        plate_brokenwood,
        plate_fire,
        plate_sign,
        plate_sticky,
        plate_trampoline,
        plate_spring,
    }

    public enum RespawnItemType {
        NONE,
        COIN,
        JETPACK,
        MAGNET,
    }

    /// <summary>
    /// Used both as a row column and by LineInfo and FootHold_Info to record where a foothold
    /// spawns.
    /// </summary>
    public enum SpawnPosition {
        LEFT,
        RIGHT,
        CENTER,
    }

    #endregion

    #region constructer

    public List<Constraint_Node> constraint_list = new List<Constraint_Node>();
    public List<SetFootHold_Node> set_foothold_list = new List<SetFootHold_Node>();
    public List<FootHold_Node> foothold_list = new List<FootHold_Node>();
    public List<SecondFootHold_Node> foothold_list_2nd = new List<SecondFootHold_Node>();
    public List<ThirdFootHold_Node> foothold_list_3rd = new List<ThirdFootHold_Node>();
    public List<GameOver_Node> gameover_list = new List<GameOver_Node>();
    public List<Character_Node> character_list = new List<Character_Node>();
    public List<InAPP_Node> inapp_list = new List<InAPP_Node>();

    public List<Achievement_Node> achievement_list = new List<Achievement_Node>();
    public List<Quest_Node> quest_list = new List<Quest_Node>();
    public List<Boost_Node> boost_list = new List<Boost_Node>();
    public List<Currency_Node> currency_list = new List<Currency_Node>();
    public List<Gacha_Node> gacha_list = new List<Gacha_Node>();
    #endregion

    #region public methods

    #endregion

    #region 참조형 객체

    /// <summary>
    /// Stores a named constant as text, with a ValueType tag that tells callers how to parse
    /// const_value.
    /// </summary>
    public class Constraint_Node {
        public enum ValueType {
            TYPE_INT,
            TYPE_FLOAT,
            TYPE_STRING
        }

        public string constraint_name;
        public ValueType value_type;
        public string const_value;
    }

    /// <summary>
    /// Per-stage setup row with a minimum and maximum tile count, foothold_gidx, two next-kind
    /// percentages and a camera speed.
    /// </summary>
    public class SetFootHold_Node {
        public int stage;
        public int tile_count_min;
        public int tile_count_max;
        public int foothold_gidx;
        public int next_fh2_percent;
        public int next_fh3_percent;
        public float camera_speed;
    }

    /// <summary>
    /// First-kind foothold row; unlike the second and third kinds, it also carries foothold_num and
    /// a dist_min to dist_max range.
    /// </summary>
    public class FootHold_Node {
        public int index;
        public int gidx;
        public int foothold_num;
        public int rarity;
        public int dist_min;
        public int dist_max;
        public Property fh_property;
        public RespawnItemType respawn_item_type;
        public SpawnPosition spawn_pos;
        public Direction move_dir;
        public float move_speed;
        public string sound_id;
    }

    /// <summary>
    /// Second-kind and third-kind rows have identical columns but remain separate types, so each
    /// table keeps its own list.
    /// </summary>
    public class SecondFootHold_Node {
        public int index;
        public int gidx;
        public int rarity;
        public Property fh_property;
        public RespawnItemType respawn_item_type;
        public SpawnPosition spawn_pos;
        public Direction move_dir;
        public float move_speed;
        public string sound_id;
    }

    public class ThirdFootHold_Node {
        public int index;
        public int gidx;
        public int rarity;
        public Property fh_property;
        public RespawnItemType respawn_item_type;
        public SpawnPosition spawn_pos;
        public Direction move_dir;
        public float move_speed;
        public string sound_id;
    }

    /// <summary>
    /// Links a stage to a game-over animation with an integer animation_probability.
    /// </summary>
    public class GameOver_Node {
        public int stage_id;
        public string animation_id;
        public int animation_probability;
    }

    public class Character_Node {
        /// <summary>
        /// Lists the ways a character can be obtained, from free and coin purchase to ads, gacha
        /// and a URI link.
        /// </summary>
        public enum CharacterPurchaseType {
            FREE,
            COIN,
            INAPP,
            ADS,
            GACHA,
            DEFAULT,
            URI,
        }

        public int idx;
        public string char_caption;
        public AtlasName char_atlas_name;
        public string char_image_type;
        public CharacterPurchaseType char_type;
        public int char_price;
        public string url_link;

        public bool quest_open;
        public string quest_id;
    }

    /// <summary>
    /// In-app product row holding a separate store code for each platform, a price kept as text,
    /// and an integer inapp_value alongside inapp_type.
    /// </summary>
    public class InAPP_Node {
        public enum INAPP_Type {
            NO_ADS,
            ADD_COIN,
            ADD_CHAR
        }
        public int idx;
        public bool consumable;
        public string aos_code;
        public string ios_code;
        public string price;
        public INAPP_Type inapp_type;
        public int inapp_value;
    }



    /// <summary>
    /// Achievement or leaderboard entry tied to a user action type and a count, with a store code
    /// for each platform.
    /// </summary>
    public class Achievement_Node
    {
        public enum GroupType
        {
            LEADERBOARD,
            ACHIEVEMENT,
        }
        public int idx;
        public GroupType ach_group;
        public UserActionType ach_type;
        public int ach_count;

        public string ios_code;
        public string android_code;
    }

    public class Quest_Node
    {
        public enum RewardType
        {
            COIN,
            CHARACTER,
            ITEM,
        }

        public int idx;
        public string quest_id;
        public string quest_caption;
        public UserActionType quest_type;
        public int quest_count;
        public RewardType reward_type;
        public int reward_value;
    }

    public class Boost_Node {
        /// <summary>
        /// Boost types start at 1, so default(BoostType) matches no named member.
        /// </summary>
        public enum BoostType {
            JETPACK = 1,
            BONUS_LIFE = 2,
            TROPHY = 3,
            WALLET = 4,
            MAGNET = 5,
        }
        public int idx;
        public string boost_caption;
        public string boost_resource;
        public BoostType boost_type;
    }

    /// <summary>
    /// Currency pack row pairing coin_value with a purchase_type and a purchase_value.
    /// </summary>
    public class Currency_Node {
        public enum PurchaseType {
            ADS,
            INAPP
        }
        public int idx;
        public int coin_value;
        public PurchaseType purchase_type;
        public int purchase_value;
    }
    
    /// <summary>
    /// Gacha reward row pairing a reward_type with reward_id, reward_count and an integer
    /// probability.
    /// </summary>
    public class Gacha_Node {
        public enum RewardType {
            BOOST,
            COIN,
            CHAR,
        }
        public int idx;
        public RewardType reward_type;
        public int reward_id;
        public int reward_count;
        public int probability;
    }
    #endregion 
}
