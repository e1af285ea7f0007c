/// <summary>
/// Told when every ball has stopped after a shot. Lower priorities run first.
/// </summary>
public interface IEndTurnListener
{
    void OnEndTurn();
    int GetEndTurnListenerPriority();
}
