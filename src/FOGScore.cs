/// <summary>
/// Plain record of one score entry: id, name, score, time and rank.
/// </summary>
public class FOGScore
{
	public double userId;
	public string userName = string.Empty;
	public double score;
	public double time;
	public double rank;	
	
	// constructor
	public FOGScore(){}
}
