/// <summary>
/// Debug switches. isDebug lifts the stage locks.
/// </summary>
public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
	public bool isDebug;
}
