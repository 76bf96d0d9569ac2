/// <summary>
/// Singleton component with entry points for posting a score and for unlocking an achievement by
/// integer id.
/// </summary>
public class RoboSocial : SingletonBehaviour<RoboSocial> {
	public void PostScore( int score )
	{
	}

	public void UnlockAchievement( int id )
	{
	}
}
