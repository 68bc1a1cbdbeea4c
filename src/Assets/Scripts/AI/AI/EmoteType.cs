/// <summary>
/// Emote kinds; each value indexes ChickenEmoteHandler's emotes array.
/// </summary>
public enum EmoteType
{
    Love,
    Happy,
    Exclaim,
    Annoyed,
    Swears,
    Angry,
    Water
}
