/// <summary>
/// Standard gesture completion or continuation phases.
/// <seealso cref="GestureEventArgs"/>
/// <seealso cref="Gesture"/>
/// </summary>
public enum ContinuousGesturePhase
{
    /// <summary>
    /// None is 0, so a phase never assigned reads as None.
    /// </summary>
    None,       ///< Default value. The gesture is not in any well-defined phase.
    Started,    ///< The gesture has started recognition. Triggered only once.
    Updated,    ///< The gesture is being recognition. Triggered one or more times.
    Ended,      ///< The gesture has finished recognition. Triggered only once.
}

/// <summary>
/// Standard finger motion phases for hover events.
/// <seealso cref="FingerHoverEvent"/>
/// </summary>
public enum FingerHoverPhase
{
    /// <summary>
    /// None is 0, the value of an unassigned hover phase.
    /// </summary>
    None,   ///< Default value.
    Enter,  ///< The finger has entered the area. Triggered only once.
    Exit,   ///< The finger has exited the area. Triggered only once.
}

/// <summary>
/// Standard finger motion phases for motion events.
/// </summary>
public enum FingerMotionPhase
{
    /// <summary>
    /// None is 0, the value of an unassigned motion phase.
    /// </summary>
    None,       ///< Default value.
    Started,    ///< The finger moved. Triggered only once.
    Updated,    ///< The finger is moving. Triggered one or more times.
    Ended,      ///< The finger has stopped moving. Triggered only once.
}

/// <summary>
/// Strategy used to automatically reset the active gestures.
/// <inheritdoc cref="Gesture"/>
/// </summary>
public enum GestureResetMode
{
    /// <summary>
    /// Default is 0, so an unset mode falls back to the Settings value.
    /// </summary>
    Default,                ///< The default reset mode defined in FingerGestures.Settings
    NextFrame,              ///< Reset at the beginning of a frame, right before input is captured and gestures are processed. Gestures are only reset if they are in a Ended phase.
    EndOfTouchSequence,     ///< Reset when all fingers have been lifted off the touch surface, e.g. next Touch.Began event arg frame
}

/// <summary>
/// Unit used to express a distance.
/// </summary>
public enum DistanceUnit
{
    /// <summary>
    /// Pixels is 0, the value of an unset unit.
    /// </summary>
    Pixels,
    Inches,
    Centimeters,
}

/// <summary>
/// Method used to measure a twist gesture.
/// </summary>
public enum TwistMethod
{
    /// <summary>
    /// Standard is 0, the value of an unset twist method.
    /// </summary>
    Standard,
    Pivot,
}
