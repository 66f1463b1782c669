/// <summary>
/// Two kinds of sub-item: Clip is zero and Item is one.
/// </summary>
public enum AudioSubItemType
{
    Clip,
    Item
}
