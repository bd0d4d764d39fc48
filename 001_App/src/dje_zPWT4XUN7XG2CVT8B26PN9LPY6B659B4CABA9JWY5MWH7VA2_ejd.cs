public enum dje_zPWT4XUN7XG2CVT8B26PN9LPY6B659B4CABA9JWY5MWH7VA2_ejd
{
    atta,
    atts,
    attt,
    attu,
    atum
}
