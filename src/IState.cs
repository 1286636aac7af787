/// <summary>
/// Contract for a state object with entry, execution and exit hooks.
/// </summary>
public interface IState {
    void Enter();
    void Execute();
    void Exit();
}
