public enum Ferr2DT_ColorType {
    SolidColor,        // All same color
    Gradient,          // Gradient across entire path
    DistanceGradient,  // Gradient determined by user-specified distance
    PreserveVertColor, // Doesn't affect color at all
}

public enum Ferr2DT_FillMode {
    Closed,          // Path is closed off
    Skirt,           // q,p--p+1-----q+1   skirt would go down, from p.y => p+1.y then back to q.y
    None,            // No fill is drawn
    InvertedClosed,  // Whole path is filled, inverted.
    FillOnlyClosed,  // Fill only draws fills, but only for closed regions.
    FillOnlySkirt,   // Fill only draws fills, but only for skirted parts. 
}

public enum Ferr2DT_TerrainDirection {
    Top,
    Left,
    Right,
    Bottom,

    /// <summary>
    /// Set to 100, apart from the others, so directions added after Bottom won't collide with it.
    /// </summary>
    None = 100,// when you don't want a direction to be added to terrain section names, but want the shortening.
}
