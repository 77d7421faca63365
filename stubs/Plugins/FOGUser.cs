// Stand-in part of the studio web API (FOG.API): the signed-in user record it hands out.
public class FOGUser
{
	public double userId;
	public string userName = string.Empty;
	public string country = string.Empty;
	public double xp;
	public double coins;
	
	public bool isAdmin;
		
	// constructor
	public FOGUser(){}
}
