public enum FontWeightMode
{
    Bold
}
