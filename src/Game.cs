/// <summary>
/// Base of the game's root object: one instance per game type, made on first use, holding
/// whether the game is paused.
/// </summary>
public class Game<T> where T : Game<T>, new()
{
	private static T instance;

	public bool paused;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}
			return instance;
		}
	}
}
