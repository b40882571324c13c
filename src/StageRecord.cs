/// <summary>
/// One recorded total time of a stage; 0 marks an empty place.
/// </summary>
public class StageRecord {
	public float time;
}
