/*
 * Declares shared game enums with no behaviour of their own. In the shown code, RandomWheater
 * stores a WheaterType, mgrExp sets CarState.Normal, and LoadType values are passed to
 * App.MgrLevel.Load. Every enum here uses default numbering from zero, so reordering or inserting
 * members changes the integer value of any member after that point.
 */
using UnityEngine;

public enum CarState
{
    Idel,
    Normal,
    LeftMove,
    RightMove,
    DrafCar,
    AutoMove,
    LoseControl,
    Jump,
    GrowSeed,
    LeftBorderState,
    Init,
    AddGrainCar,
}

public enum ExPlaneState
{
    PlaneIdel,
    Uping,
    LowFly,
    MiddleFly,
    HighFly,
    WatchPaste,
    Landing,
    controller,
    Stop,
}

public enum AnimalState
{
    Eat,
    DownFoot,
    Walk,
    Call,
    UpFoot,
    GotoRoom,
    Sleep,
    BackToPos,
	Jump,
}

public enum ExportType
{
    GoogleFree,
    GooglePaid,
    AmazonFree,
    AmazonPaid,
    HuaWeiFree,
    HuaWeiPaid,
    ApplePay,
}

public enum WheaterType
{
    Sun,
    Wind,
    Rain,
}

public enum SeedPsTyep
{
    Corn, Wheat, Soybean, Carrot, Chili, Cotton, Sunflower, Saccharum,
}

public enum CamreaType
{
    normal, LimitHight,
}

public enum TargertType
{
    Car, Plane,
}

public enum LoadType
{
	Default,
	FadeAsync,
    StreamAsync,
    StreamFadeAsync,
    LoadingFadeAsync,
    LoadingStreamFadeAsync,
    LoadingCacheStreamFadeAsync,
    LoadingCacheStreamFadeInAsync
}
