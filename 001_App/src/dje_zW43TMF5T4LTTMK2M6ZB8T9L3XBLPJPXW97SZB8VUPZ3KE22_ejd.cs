public enum dje_zW43TMF5T4LTTMK2M6ZB8T9L3XBLPJPXW97SZB8VUPZ3KE22_ejd
{
    Stair,
    Slope,
    SplitStair
}
