/// <summary>
/// Game languages numbered from zero, with a catch-all last member.
/// </summary>
public enum GameLanguage
{
    LANGUAGE_CN = 0,
    LANGUAGE_EN,  
    LANGUAGE_JP,
    LANGUAGE_OTHER
}
