namespace PlasmaInterconStandalone
{
    /// <summary>
    /// Which fillet Geometry.TG_CircTanLnCirc finds between a line and a circle.
    /// ConnectRadius tries all of them, 1 to 4.
    /// </summary>
    public enum ConnRadMenuState
    {
        COOR_TANLINE_CIRCLE = 1,
        COOR_TANLINE_CIRCLE_SR,
        COOR_TANLINE_CIRCLE_BIG,
        COOR_TANLINE_CIRCLE_BIG_SR
    }
}
