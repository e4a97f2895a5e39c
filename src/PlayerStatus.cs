/// <summary>
/// A status a Status card gives a player, e.g. a positive one for two rounds.
/// </summary>
public class PlayerStatus
{
    public bool ispositive;
    public int lastsHowManyRounds;
    public string statuscontext;
}
