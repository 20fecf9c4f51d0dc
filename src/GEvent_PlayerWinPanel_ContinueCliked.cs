/// <summary>
/// Data-less event type, fired by the win panel after its exit animation finishes.
/// </summary>
public class GEvent_PlayerWinPanel_ContinueCliked : GEvent<GEvent_PlayerWinPanel_ContinueCliked>
{
}
