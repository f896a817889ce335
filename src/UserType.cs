/// <summary>
/// How the player signs in; kept as an int in PlayerPrefs ("userType", 0 = guest) and sent to the
/// server by name.
/// </summary>
public enum UserType
{
	guest,
	facebook,
	google,
}
