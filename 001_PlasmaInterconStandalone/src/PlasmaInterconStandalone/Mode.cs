namespace PlasmaInterconStandalone
{
    /// <summary>
    /// What Geometry.TG_IntCircleLine intersects. ConnectRadius passes 0 for two segments.
    /// </summary>
    public enum Mode
    {
        BothAreSegments = 0,
        ArcWithSegment,
        CircleWithInfiniteLine,
        ArcWithInfiniteLine
    }
}
