namespace PrilaFens.TD
{
    public enum HelpLine_Mode
    {
        不绘制自定义辅助线
    }
}
