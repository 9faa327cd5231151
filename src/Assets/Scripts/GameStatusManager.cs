/// <summary>
/// 游戏流程状态
/// </summary>
public class GameStatusManager : Singleton<GameStatusManager>
{
    public GameState State = GameState.GAME_STATE_INVALID;

    public void SetGameState(GameState state)
    {
        State = state;
    }
}
