public enum RowKind2
{
    変更なし,
    自動でセットされた,
    Primary,
    Secondary,
    Top,
    Bottom
}
