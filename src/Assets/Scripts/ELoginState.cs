/// <summary>
/// Login progress states; CREATE_ROLE is pinned to 5, its natural position, and ENTERGAME follows
/// as 6.
/// </summary>
public enum ELoginState
{
    INI_GAME,       
    GET_SERVERLIST,       
    PLAY_MOVIE,     
    SERVER_LIST,      
    LOGIN_FINISHED,        
    CREATE_ROLE = 5,        
    ENTERGAME                  
}
