/// <summary>
/// Player gender choices numbered 1 through 4, so zero is not a member.
/// </summary>
public enum PlayerGender
{
	GENDER_MALE = 1, 
	GENDER_FEMALE, 
	GENDER_BOY, 
	GENDER_GIRL
}
