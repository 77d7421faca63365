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
