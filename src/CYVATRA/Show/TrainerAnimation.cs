/*
 * Enumerates the trainer animations, many in left and right or surfing variants. Members take
 * implicit sequential values starting with Intro at 0, so inserting or reordering members
 * renumbers every later one.
 */
namespace CYVATRA.Show
{
    public enum TrainerAnimation
    {
        Intro,
        Idle,
        Idle2,
        Idle3,
        Kiss,
        Wave,
        Success,
        Fail,
        Happy,
        Sad,
        FlyLeft,
        FlyRight,
        CatchFemale,
        CatchBall,
        PitchBall,
        Grab,
        Volleyball,
        IdleLeft,
        IdleRight,
        SurfLeftStart,
        SurfLeft,
        SurfLeftExit,
        SurfRightStart,
        SurfRight,
        SurfRightExit,
        Swim,
        Hanging,
        MainMenu,
        Crouch,
        // The surfing and far-throw states the surfing and fang tricks play.
        SurfingIdle,
        SurfingIdleRtoL,
        SurfingRide,
        SurfingRideRtoL,
        JumpLeftToRight,
        JumpRightToLeft,
        ExitLeftToRight,
        ExitRightToLeft,
        Far3,
        Far4
    }
}
