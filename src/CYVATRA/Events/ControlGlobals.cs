namespace CYVATRA.Events
{
    /// <summary>
    /// The tunable values of the dolphin controls and the quality level, kept by the
    /// ConfigGlobals; Reset names a change of all of them.
    /// </summary>
    public enum ControlGlobals
    {
        SwipeLength,
        SwipePower,
        AirForce,
        AirDrag,
        WaterForce,
        WaterDrag,
        ForceModifier,
        Scheme,
        BuffsAirTimeRange,
        BuffsAirTimeMultiplier,
        BuffsSpeedRange,
        BuffsSpeedMultiplier,
        JointDamping,
        JointSpring,
        JointMaxForce,
        Quality,
        Reset
    }
}
