/// <summary>
/// The lessons. Their names are the folders of the step narration (Resources/Sound/Thema/&lt;name&gt;),
/// and GameMgr counts the lessons from this enum.
/// </summary>
public enum ThemaInfo
{
    Pre_Tomato = 0,
    Pre_Pineapple,
    Cook_Tomato_Juice,
    Cook_Pineapple_Juice,
    Cook_Sandwich,
    Cook_Ramen,
    Cook_Steak
}

// VRConfig.gamemode values: narrated lesson, serving game, free study. Free is the lesson's mode,
// in which SoundMgr reports each narrated step to the class server.
public enum GameMode { THEMA = 0, STUDY = 1, FREESTUDY = 2, Free = 0 }

// VRConfig.playmode values.
public enum PlayMode { NETWORK = 1, Online = 1 }

// VRConfig.gametype values: the timed (story) game.
public enum GameType { STORY = 0 }

// Switch ids the client sends outside the recipes.
public enum GameSwitchEvent { SWITCH_VR_AGAIN }

// The try state a status packet reports.
public enum ConnState { Play }

// Hand numbers of the grip and release packets; the server reads 1 as the left hand.
public enum HandType { LEFT = 1, RIGHT = 2 }

// A guest's state in the serving game; GameLoop matches the names.
public enum PlayerStatus { Idle, Order, Eat, Wait, Exit }

public enum StateType { Idle, Drop }

// The effect clips of Resources/Sound/Effect2, in the order LoadAll returns them (by name).
public enum SoundEffect
{
    Bell, Boil, Boil2, Button, CatAngry, CatAttack1, CatAttack2, CatCoin, CatHappy, CatOrder,
    Complete, Drop, GameOver, Gas, GetCoin, Knife, MixerOff, MixerOn, MixerOn2, ObjectGet,
    OrderFail, OrderGood, Pinch, PutFruit, Rank, Sauce, Spread, UI_Button
}

// The background music clips, in the order of SoundMgr's lstBgmClip.
public enum Sound_BGM { Game, Game2 }

// SoundFail and SoundSuccess index the same clip list (SoundMgr's lstAudioSF), one after the other.
public enum SoundFail { Fail = 0, ExplainPlay = 1 }
public enum SoundSuccess { Success = 2, StudyResult = 3, Success_Event = 4 }

// The objects of each lesson's steps, as they index ThemaMgr.objTEvent.
public enum Pre_Tomato { Idle, Tomato, Knife }
public enum Pre_Pineapple { Idle, Pineapple, Knife }
public enum Cook_Sandwich { Idle, Dish, Bread, Cabbage, Tomato, Ham }
public enum Cook_Tomato_Juice { Idle, glass, Tomato, Switch, Blender }
public enum Cook_Pineapple_Juice { Idle, glass, Pineapple, Switch, Blender }
public enum Cook_Steak { Idle, Dish, Steak, Gasrange, Pepper, Salt, Cook_Gas, Cook_Tongs, Cook_Drag2 }
public enum Cook_Ramen { Idle, Gasrange, Noodle, Ladle, Cook_Noodles, Cook_Gas, Cook_Ladle_2, Cook_Noodles_2 }

// A steak's doneness, in the order of Steak_Free.objModel.
public enum Steak_State { Raw, Boil }

// Switch ids sent to the class server; they match ClassServer.OnReceiveReqSwitch.
public enum RecvProtocol { Protocol_Server_Sound = 4, Protocol_Server_Position = 5, Protocol_Server_HandObject = 20 }
public enum Event_Type { Steak_Drop_Dish = 7, Steak_Drop_Pan = 8 }

public class Define
{
    public enum OBJECT_SWITCH_TYPE { BLENDER = 12 }
}

// Fruit colours of the blender; RED is the tomato.
public enum PHASE { RED = 0 }

/// <summary>
/// Packet ids of the classroom protocol: requests from the student, responses from the class
/// server (ClassServer registers its handlers under the request ids).
/// </summary>
public enum PacketType
{
    REQ_PING = 100,
    REQ_READY = 101,
    REQ_START = 102,
    REQ_STATUS = 103,
    REQ_END = 104,
    REQ_STOP = 105,
    REQ_RESTART = 106,
    REQ_SYNC = 109,
    REQ_USER = 110,
    REQ_RESULT_ACTION = 111,
    REQ_HANDGRIP = 112,
    REQ_HANDRELEASE = 113,
    REQ_DIVIDE = 114,
    REQ_SWITCH = 115,

    RES_PING = 200,
    RES_READY = 201,
    RES_START = 202,
    RES_STATUS = 203,
    RES_END = 204,
    RES_STOP = 205,
    RES_RESTART = 206,
    RES_NEXT = 207,
    RES_PLAYMODE = 208,
    RES_USER = 210
}

namespace MG1
{
    // Values of the coin animator's integer parameter.
    public enum AnimationID { Null = 0 }
}

namespace MG2
{
}
