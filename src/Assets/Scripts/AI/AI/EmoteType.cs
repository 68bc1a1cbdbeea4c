//The emotes a chicken can pop above its head (ChickenEmoteHandler.PlayEmote)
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
