public enum IndexOrigin
{
    OneBased,
    One,
    Zero
}
