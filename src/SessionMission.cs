// The stage scripts alias SessionMission.mission_result; none of them reads a value of it.
public class SessionMission
{
	public enum mission_result
	{
	}
}
