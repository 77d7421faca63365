/*
 * Keeps a vehicle garage's state in PlayerPrefs under keys built from a vehicle name, an
 * underscore and a suffix. The suffixes cover upgrade levels, lock flags, prices, colours and
 * per-skin ownership flags. Start seeds those keys once, guarded by marker keys, then optionally
 * unlocks everything. Purchase methods validate the name pair, compare the cost with
 * CurrencyManager's balance, withdraw, write the new key and refresh ControlScript's pages. Every
 * public method first strips spaces from the vehicle name, so "Monster Truck" and "MonsterTruck"
 * address the same keys.
 */
using UnityEngine;
public class OnlineVehicleManager : MonoBehaviour{
	
	/// <summary>
	/// Assigned in Start, so other scripts can only reach it after this component has started.
	/// </summary>
	public static OnlineVehicleManager Instance;
	
	
	
	
	public bool UnlockAllCheat;
	
	private string [] UpgradeTypes = new string[] {"Acceleration","TopSpeed","Handling","Brakes"};
	/// <summary>
	/// Indexed by the current stored level minus one: level 1 costs 25 and level 5 costs 1250.
	/// There are five prices for the five steps from level 1 to maxUpgradeLevel.
	/// </summary>
	private int [] UpgradePrices = new int[] {25,100,250,500,1250};
	
	private string [] VisualTypes = new string[] {"BasicPaint"};
	private int [] VisualPrices = new int[] {100};
	

	private string [] PremiumVisualTypes = new string[] {"silver","gold"};
	private int [] PremiumVisualPrices = new int [2];
	
	/// <summary>
	/// Parallel to VehiclePrices and PurchaseType. Start's NewVehicleSetup calls index these up to
	/// 15, so each array needs at least 16 entries.
	/// </summary>
	public string [] VehicleNames;
	public int [] VehiclePrices;
	public string [] PurchaseType;
	
	public string [] PremiumDecalTypes;
	public int [] PremiumDecalPrices;
	
	private string [] PremiumPurchaseType = new string [] {"IAP","IAP"};

	/// <summary>
	/// All lowercase and using "mt" for the monster truck. Chrome and decal ownership keys are
	/// built from these names, which are separate from the VehicleNames keys.
	/// </summary>
	public string [] IAPVehicleNames = new string []{"rwdcar","bike","monobike","limo","mini","mt","tank","3wheeler","racer","musclecar","sportscar","litebike","hotrod", "bus"};
	
	
	/// <summary>
	/// Levels run from 1, which is the seeded value, up to 6, so five upgrades can be bought per
	/// stat.
	/// </summary>
	private int maxUpgradeLevel = 6;
	
	void Start(){
		
		Instance = this;
		
		// VehicleSetup also writes the LiteBike and Hotrod markers, so a first run skips those two
		// calls. Bus, PumpkinKart and Hoverboard are still seeded on a first run.
		if(!PlayerPrefs.HasKey("VehicleSetup"))
			VehicleSetup ();
		
		if(!PlayerPrefs.HasKey("LiteBikeSetup1"))
			NewVehicleSetup ("LiteBike",11);

		if(!PlayerPrefs.HasKey("HotrodSetup1"))
			NewVehicleSetup ("Hotrod",12);

		if(!PlayerPrefs.HasKey("BusSetup"))
			NewVehicleSetup ("Bus",13);
		
		if(!PlayerPrefs.HasKey("rwdcar_Silver"))
			ChromeSetup();
		
		if(!PlayerPrefs.HasKey("rwdcar_Tartan"))
			DecalSetup();
		
		if(!PlayerPrefs.HasKey("PumpkinKartSetup"))
			NewVehicleSetup ("PumpkinKart",14);
		
		if(!PlayerPrefs.HasKey("HoverboardSetup"))
			NewVehicleSetup ("Hoverboard",15);

		// The unlock checks come after seeding so that their values overwrite the defaults. They
		// run on every start.
		if(UnlockAllCheat)
			UnlockAll();
		
		if( ControlScript.Instance.alphaWebVersion )
			UnlockAll();

		if( PlayerPrefs.GetString( "UnlockedAll" )=="true" )
			UnlockAll();
	}
	
	
	public void ApplyUpgrade (string vehicleName, string upgradeType){
		
		vehicleName = vehicleName.Replace(" ",string.Empty);
		
		// True here means both the vehicle and the type matched; it is not an error flag.
		if(UpgradeErrorCheck (vehicleName,upgradeType)){
			if(PlayerPrefs.GetInt(vehicleName + "_" + upgradeType) < maxUpgradeLevel) {
				if( GetUpgradeCost (vehicleName, upgradeType) <= CurrencyManager.Instance.CheckBalance() ){
					CurrencyManager.Instance.Withdraw (GetUpgradeCost (vehicleName,upgradeType));
					// Worked example: stored level 2 costs UpgradePrices[1] = 100, and after the
					// purchase the stored level becomes 3.
					PlayerPrefs.SetInt (vehicleName + "_" + upgradeType, (PlayerPrefs.GetInt(vehicleName + "_" + upgradeType)+1));
					ControlScript.Instance.RefreshAppearancePage();
					ControlScript.Instance.RefreshTuningPage();
					// Only the non-performance type, BasicPaint, gets a completion panel.
					if( upgradeType != "Acceleration" && upgradeType != "TopSpeed" && upgradeType != "Handling" && upgradeType != "Brakes" )
						PurchaseManager.Instance.ShowCompletePanel("null","null");
				} else 
				{
					// The shortfall is shown to the player, e.g. a cost of 100 with a balance of
					// 40 gives 60.
					int balanceNeeded = (GetUpgradeCost(vehicleName,upgradeType) - CurrencyManager.Instance.CheckBalance());
					if( upgradeType == "Acceleration" || upgradeType == "TopSpeed" || upgradeType == "Handling" || upgradeType == "Brakes" )
							PurchaseManager.Instance.ShowFailedPanel("Credits",balanceNeeded,"upgrade");
						else
							PurchaseManager.Instance.ShowFailedPanel("Credits",balanceNeeded,string.Empty);
				}	
			}
		}
	}
	
	public void ApplyPremiumUpgrade (string vehicleName, string upgradeType){
		vehicleName = vehicleName.Replace(" ",string.Empty);
		// The vehicle is matched against VehicleNames before lowercasing. The skin keys written
		// below use the lowercase IAP form instead.
		if(PremiumErrorCheck(vehicleName,upgradeType)){
			if( GetUpgradeCost (vehicleName, upgradeType) <= CurrencyManager.Instance.CheckBalance() ){
				CurrencyManager.Instance.Withdraw (GetUpgradeCost (vehicleName,upgradeType));
				ControlScript.Instance.RefreshAppearancePage();
				
				PurchaseManager.Instance.ShowCompletePanel("null","null");
				vehicleName = vehicleName.Replace( " ", string.Empty ).ToLower();
				if( vehicleName == "monstertruck" ) vehicleName = "mt";
				if( upgradeType == "silver" ){
					PlayerPrefs.SetString(vehicleName+"_Silver","True");
					// The colour is applied to ControlScript's currently shown vehicle, not to the
					// vehicleName argument.
					SetColour(ControlScript.Instance.GetVehicleName(),"Silver");
				}
				else if( upgradeType == "gold" ){
					PlayerPrefs.SetString(vehicleName+"_Gold","True");
					SetColour(ControlScript.Instance.GetVehicleName(),"Gold");
				}
				else{
					PlayerPrefs.SetString(vehicleName+"_"+upgradeType,"True");
					SetColour(ControlScript.Instance.GetVehicleName(),upgradeType);
					// Decal skins refresh the decal a second time, after SetColour has already
					// refreshed it.
					ResultsManager.Instance.RefreshDecal( true );
				}
				
				ControlScript.Instance.PreviewIAP(upgradeType);
				ControlScript.Instance.ShowCurrentVehicle(null,false);	
				ControlScript.Instance.RefreshAppearancePage();
			} else 
			{
				int balanceNeeded = (GetUpgradeCost(vehicleName,upgradeType) - CurrencyManager.Instance.CheckBalance());
					PurchaseManager.Instance.ShowFailedPanel("Credits",balanceNeeded,string.Empty);
			}
		}		
		
	}
	
	public void RequestUpgrade (string vehicleName, string upgradeName){
		vehicleName = vehicleName.Replace(" ",string.Empty);
		string vehicleNameLower = vehicleName.ToLower();
		
		// If the pair is valid and below the maximum, only BasicPaint raises a request;
		// performance types fall through to nothing here. Every other case goes to the premium
		// branch below.
		if(UpgradeErrorCheck (vehicleName,upgradeName) && PlayerPrefs.GetInt(vehicleName + "_" + upgradeName) < maxUpgradeLevel){
				if( upgradeName == "BasicPaint" )
						PurchaseManager.Instance.RequestCosmeticPurchase (upgradeName,"Credits","Paint",GetUpgradeCost(vehicleName,upgradeName),"0");
		} else {
			if( upgradeName == "gold" || upgradeName == "silver" ){
				if( vehicleNameLower == "monstertruck" ) vehicleNameLower = "mt";
				// Gold and silver are requested as IAP paint. The IAP cost is looked up by the
				// lowercase name joined to the skin name, e.g. "mtgold".
				PurchaseManager.Instance.RequestCosmeticPurchase (upgradeName,"IAP","Paint",GetUpgradeCost(vehicleName,upgradeName),CurrencyManager.Instance.GetIAPCost(vehicleNameLower+upgradeName,false));
			}
			
			else{
				if( vehicleNameLower == "monstertruck" ) vehicleNameLower = "mt";
				// Anything else is treated as a credits decal. It still passes an IAP cost looked
				// up the same way.
				PurchaseManager.Instance.RequestCosmeticPurchase (upgradeName,"Credits","Decal", GetUpgradeCost(vehicleName,upgradeName), CurrencyManager.Instance.GetIAPCost(vehicleNameLower+upgradeName,false));
			}
			
		}
	}
	
	/// <summary>
	/// Returns the stored level for standard types. Premium types return 1 if owned and 0 if not.
	/// Unmatched pairs return 1.
	/// </summary>
	public int GetUpgradeLevel (string vehicleName, string upgradeType){ 
		vehicleName = vehicleName.Replace(" ",string.Empty);
		if(UpgradeErrorCheck (vehicleName,upgradeType)){
			return PlayerPrefs.GetInt(vehicleName + "_" + upgradeType);	
		}
		else
			if(PremiumErrorCheck (vehicleName,upgradeType)){
				if( hasPremiumSkin(vehicleName,upgradeType))
					return 1;
				else
					return 0;
			}
			else
				return 1;
	}
		
	public int GetUpgradeCost (string vehicleName, string upgradeType){
		vehicleName = vehicleName.Replace(" ",string.Empty);
		// Matching uses substrings: any upgradeType that contains a listed type name counts. The
		// first matching table wins, in the order upgrades, paint, premium paint, then decals.
		if(UpgradeErrorCheck (vehicleName,upgradeType) || PremiumErrorCheck (vehicleName, upgradeType)){
			int i=0;
			for(i=0;i<UpgradeTypes.Length;i++){
				// At the maximum level this loop skips the upgrade table. The lookup then falls
				// through and usually ends at 0.
				if(upgradeType.Contains (UpgradeTypes[i]) && (PlayerPrefs.GetInt(vehicleName + "_" + upgradeType) < maxUpgradeLevel)) 
					return UpgradePrices [(PlayerPrefs.GetInt(vehicleName + "_" + upgradeType)-1)];
			}
			
			for(i=0;i<VisualTypes.Length;i++){
				if(upgradeType.Contains (VisualTypes[i])) 
					return VisualPrices [i];
			}
			
			for(i=0;i<PremiumVisualTypes.Length;i++){
				if(upgradeType.Contains (PremiumVisualTypes[i])) 
					return PremiumVisualPrices [i];
			}
			
			for(i=0;i<PremiumDecalTypes.Length;i++){
				// Decal names are compared against the lowercased type, so PremiumDecalTypes
				// entries must be lowercase.
				if(upgradeType.ToLower().Contains (PremiumDecalTypes[i]))
					return PremiumDecalPrices [i];
			}
		}
		// Unmatched or invalid pairs cost 0.
		return 0;
	}
	
	private bool UpgradeErrorCheck(string vehicleName, string upgradeType){

		bool hasVehicle = false;
		bool hasType = false;
		
		for(int i=0;i<VehicleNames.Length;i++){
			// A substring match: any name that contains a listed vehicle name is accepted.
			if(vehicleName.Contains (VehicleNames[i]))
				hasVehicle = true;
		}
		
		for(int i=0;i<UpgradeTypes.Length;i++){
			if(upgradeType.Contains (UpgradeTypes[i]))
				hasType = true;
		}
		
		for(int i=0;i<VisualTypes.Length;i++){
			if(upgradeType.Contains (VisualTypes[i]))
				hasType = true;
		}
		
		if(hasVehicle && hasType)
			return true;
		else
			return false;
	
	}
	
	/// <summary>
	/// Same vehicle check as UpgradeErrorCheck, but it accepts only the premium paint and decal
	/// types.
	/// </summary>
	private bool PremiumErrorCheck(string vehicleName, string upgradeType){

		bool hasVehicle = false;
		bool hasType = false;
		
		for(int i=0;i<VehicleNames.Length;i++){
			if(vehicleName.Contains (VehicleNames[i]))
				hasVehicle = true;
		}
		
		for(int i=0;i<PremiumVisualTypes.Length;i++){
			if(upgradeType.Contains (PremiumVisualTypes[i]))
				hasType = true;
		}
		
		for(int i=0;i<PremiumDecalTypes.Length;i++){
			if(upgradeType.ToLower().Contains (PremiumDecalTypes[i]))
				hasType = true;
		}
			
		if(hasVehicle && hasType)
			return true;
		else
			return false;
	
	}
	
	public void BuyVehicle(string vehicleName){ 
		
		vehicleName = vehicleName.Replace(" ",string.Empty);
		// With too little balance this does nothing and shows no feedback.
		if((CurrencyManager.Instance.CheckBalance()) >= GetPrice(vehicleName)){

			PlayerPrefs.SetString(vehicleName + "_Locked","False");
			// Hides the padlock overlay through a fixed UI path, so the NGUI-tagged object must
			// contain OnlineGarage/PadlockBG.
			GameObject.FindGameObjectWithTag("NGUI").transform.Find("OnlineGarage").transform.Find("PadlockBG").gameObject.SetActive(false);
			// Withdraws the stored price, which is the same value GetPrice compared against above.
			CurrencyManager.Instance.Withdraw(PlayerPrefs.GetInt(vehicleName + "_Price"));

		}
	}
	
	/// <summary>
	/// Unlocks without charging or changing the UI.
	/// </summary>
	public void UnlockVehicle(string vehicleName){ 
		
		vehicleName = vehicleName.Replace(" ",string.Empty);
		PlayerPrefs.SetString(vehicleName + "_Locked","False");

	}
	
	public bool isUnlocked(string vehicleName){
		
		vehicleName = vehicleName.Replace(" ",string.Empty);
		// Only the exact string "False" counts as unlocked; a missing key reads as locked.
		if(PlayerPrefs.GetString(vehicleName + "_Locked") == "False")
			return true;
		else
			return false;
		
		
	}
	
	
	
	public int GetPrice(string vehicleName){ 
		
		vehicleName = vehicleName.Replace(" ",string.Empty);
		return PlayerPrefs.GetInt(vehicleName + "_Price");
	
	}
	
	public string GetColour(string vehicleName){
		vehicleName = vehicleName.Replace(" ",string.Empty);
		// Reading the colour also mirrors it into the achievement tracker.
		AchievementTriggerManager.Instance.CurrentColour = PlayerPrefs.GetString(vehicleName + "_Colour");
		
		return PlayerPrefs.GetString(vehicleName + "_Colour");
	}
	
	/// <summary>
	/// The eleven plain colour names count as standard. Any other stored value, such as Silver,
	/// Gold or a decal name, counts as a premium material.
	/// </summary>
	public bool UsingNewMaterial( string vehicleName ){ //Checks if the player is using a premium skin
		vehicleName = vehicleName.Replace(" ",string.Empty);
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "White")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Black")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Blue")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Cyan")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Gray")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Green")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Magenta")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Orange")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Purple")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Red")
				return false;
		
		if(PlayerPrefs.GetString(vehicleName + "_Colour") == "Yellow")
				return false;
				
		return true;
	}
	
	/// <summary>
	/// Stores the choice, mirrors it to achievements and refreshes the decal, so callers don't need
	/// to repeat those steps.
	/// </summary>
	public void SetColour( string vehicleName, string colourChoice ){
		vehicleName = vehicleName.Replace(" ",string.Empty);
		PlayerPrefs.SetString(vehicleName + "_Colour",colourChoice);
		
		AchievementTriggerManager.Instance.CurrentColour = colourChoice;

		ResultsManager.Instance.RefreshDecal( true );
		
	}
	
	private void VehicleSetup(){ //Sets them all to locked/unmaxed and sets price
		for(int i=0;i<VehicleNames.Length;i++){
			
			for(int j=0;j<UpgradeTypes.Length;j++){
				// Upgrades start at level 1 because GetUpgradeCost indexes prices with level minus
				// one.
				PlayerPrefs.SetInt(VehicleNames[i] + "_" + UpgradeTypes[j],1);
			}
			
			for(int k=0;k<VisualTypes.Length;k++){
				PlayerPrefs.SetInt(VehicleNames[i] + "_" + VisualTypes[k],0);
			}
			
			PlayerPrefs.SetString(VehicleNames[i] + "_Locked","True");
			PlayerPrefs.SetInt(VehicleNames[i] + "_Price",VehiclePrices[i]);
			PlayerPrefs.SetString(VehicleNames[i] + "_Colour","White");
			
			// Seeds the silver and gold flags for the lowercase IAP names. These keys are separate
			// from the VehicleNames keys written above.
			ChromeSetup();
			
		}
		// RWDCar is the one vehicle unlocked from the start.
		PlayerPrefs.SetString("RWDCar_Locked","False");
		PlayerPrefs.SetString("VehicleSetup","Complete");
		PlayerPrefs.SetString("LiteBikeSetup1","Complete");
		PlayerPrefs.SetString("HotrodSetup1","Complete");
	}
	
	
	/// <summary>
	/// newNumber selects the VehicleNames and VehiclePrices entry to seed. newName is only used for
	/// the marker keys.
	/// </summary>
	private void NewVehicleSetup(string newName, int newNumber){
		for(int j=0;j<UpgradeTypes.Length;j++){
			PlayerPrefs.SetInt(VehicleNames[newNumber] + "_" + UpgradeTypes[j],1);
		}
		
		for(int k=0;k<VisualTypes.Length;k++){
			PlayerPrefs.SetInt(VehicleNames[newNumber] + "_" + VisualTypes[k],0);
		}
		
		PlayerPrefs.SetString(VehicleNames[newNumber] + "_Locked","True");
		PlayerPrefs.SetInt(VehicleNames[newNumber] + "_Price",VehiclePrices[newNumber]);
		PlayerPrefs.SetString(VehicleNames[newNumber] + "_Colour","White");
		PlayerPrefs.SetString(VehicleNames[newNumber] + "_Silver","False");
		PlayerPrefs.SetString(VehicleNames[newNumber] + "_Gold","False");
		
		PlayerPrefs.SetString((newName+"Setup"),"Complete");
		// Writes both the "Setup" and "Setup1" marker forms, so whichever form Start checks for
		// this vehicle is satisfied.
		PlayerPrefs.SetString((newName+"Setup1"),"Complete");
	}


	public void ChromeSetup(){ //Adds the new Chrome vehicle entries
		
		for(int i=0;i<IAPVehicleNames.Length;i++){
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Silver","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Gold","False");			
		}
		
	}
	
	
	/// <summary>
	/// The decal suffixes here must stay in step with hasPremiumSkin and UnlockAll. A skin missing
	/// from any of the three reads as not owned.
	/// </summary>
	public void DecalSetup(){ //Adds the new Decal vehicle entries
		
		for(int i=0;i<IAPVehicleNames.Length;i++){
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_ArcticCamo","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_JungleCamo","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_DesertCamo","False");
			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Checkmate","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Honeycomb","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Harlequin","False");
			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Fishy","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_GoldFishy","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Reptile","False");
			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Samba","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Fairy","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Wizard","False");
			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_GreenStripes","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_RedStripes","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Tiger","False");			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Zebra","False");
			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Polkadot","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Jester","False");
			
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Tartan","False");
			PlayerPrefs.SetString(IAPVehicleNames[i] + "_Rainbow","False");
		}
		
	}
	
	/// <summary>
	/// The skin name is compared case-insensitively, but each key suffix has fixed casing. Unknown
	/// skins return false.
	/// </summary>
	public bool hasPremiumSkin( string vehicleName, string skinColour ){ //Checks for newPlayerPrefs per the skinColour to see if this is unlocked
		vehicleName = vehicleName.Replace(" ",string.Empty).ToLower();
		if( vehicleName == "monstertruck" ) vehicleName = "mt";
		
		if( skinColour.ToLower() == "gold" && PlayerPrefs.GetString(vehicleName + "_Gold") == "True" )
			return true;
		
		if( skinColour.ToLower() == "silver" && PlayerPrefs.GetString(vehicleName + "_Silver") == "True" )
			return true;
		
		if( skinColour.ToLower() == "arcticcamo" && PlayerPrefs.GetString(vehicleName + "_ArcticCamo") == "True" )
			return true;
		
		if( skinColour.ToLower() == "junglecamo" && PlayerPrefs.GetString(vehicleName + "_JungleCamo") == "True" )
			return true;
		
		if( skinColour.ToLower() == "desertcamo" && PlayerPrefs.GetString(vehicleName + "_DesertCamo") == "True" )
			return true;
		
		if( skinColour.ToLower() == "checkmate" && PlayerPrefs.GetString(vehicleName + "_Checkmate") == "True" )
			return true;
		
		if( skinColour.ToLower() == "honeycomb" && PlayerPrefs.GetString(vehicleName + "_Honeycomb") == "True" )
			return true;
		
		if( skinColour.ToLower() == "harlequin" && PlayerPrefs.GetString(vehicleName + "_Harlequin") == "True" )
			return true;
		
		if( skinColour.ToLower() == "fishy" && PlayerPrefs.GetString(vehicleName + "_Fishy") == "True" )
			return true;
		
		if( skinColour.ToLower() == "goldfishy" && PlayerPrefs.GetString(vehicleName + "_GoldFishy") == "True" )
			return true;
		
		if( skinColour.ToLower() == "reptile" && PlayerPrefs.GetString(vehicleName + "_Reptile") == "True" )
			return true;
		
		if( skinColour.ToLower() == "samba" && PlayerPrefs.GetString(vehicleName + "_Samba") == "True" )
			return true;

		if( skinColour.ToLower() == "fairy" && PlayerPrefs.GetString(vehicleName + "_Fairy") == "True" )
			return true;
		
		if( skinColour.ToLower() == "wizard" && PlayerPrefs.GetString(vehicleName + "_Wizard") == "True" )
			return true;
		
		if( skinColour.ToLower() == "greenstripes" && PlayerPrefs.GetString(vehicleName + "_GreenStripes") == "True" )
			return true;
		
		if( skinColour.ToLower() == "redstripes" && PlayerPrefs.GetString(vehicleName + "_RedStripes") == "True" )
			return true;
		
		if( skinColour.ToLower() == "tiger" && PlayerPrefs.GetString(vehicleName + "_Tiger") == "True" )
			return true;
		
		if( skinColour.ToLower() == "zebra" && PlayerPrefs.GetString(vehicleName + "_Zebra") == "True" )
			return true;

		if( skinColour.ToLower() == "polkadot" && PlayerPrefs.GetString(vehicleName + "_Polkadot") == "True" )
			return true;
		
		if( skinColour.ToLower() == "jester" && PlayerPrefs.GetString(vehicleName + "_Jester") == "True" )
			return true;

		if( skinColour.ToLower() == "tartan" && PlayerPrefs.GetString(vehicleName + "_Tartan") == "True" )
			return true;
		
		if( skinColour.ToLower() == "rainbow" && PlayerPrefs.GetString(vehicleName + "_Rainbow") == "True" )
			return true;
	
		return false;
	}
	
	/// <summary>
	/// Sets every stat to maxUpgradeLevel, marks paint bought, unlocks each vehicle and sets every
	/// chrome and decal flag to True. It does not write the UnlockedAll key that Start checks.
	/// </summary>
	public void UnlockAll(){
		
		for(int i=0;i<VehicleNames.Length;i++){
			
			for(int j=0;j<UpgradeTypes.Length;j++){
				PlayerPrefs.SetInt(VehicleNames[i] + "_" + UpgradeTypes[j],maxUpgradeLevel);
			}
			
			for(int k=0;k<VisualTypes.Length;k++){
				PlayerPrefs.SetInt(VehicleNames[i] + "_" + VisualTypes[k],1);
			}
			
			PlayerPrefs.SetString(VehicleNames[i] + "_Locked","False");
		}
		
		for(int j=0;j<IAPVehicleNames.Length;j++){
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Gold","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Silver","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_ArcticCamo","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_JungleCamo","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_DesertCamo","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Checkmate","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Honeycomb","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Harlequin","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Fishy","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_GoldFishy","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Reptile","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Samba","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Fairy","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Wizard","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_GreenStripes","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_RedStripes","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Tiger","True");			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Zebra","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Polkadot","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Jester","True");
			
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Tartan","True");
			PlayerPrefs.SetString(IAPVehicleNames[j] + "_Rainbow","True");
		}
		
		// The vehicle view is only refreshed when a RandomMatchmaker instance exists.
		if(RandomMatchmaker.Instance != null)
				ControlScript.Instance.ShowCurrentVehicle(null,false);
	}
	
	public string GetPurchaseType(string vehicleName){
		vehicleName = vehicleName.Replace(" ", string.Empty);
		
		int currentIndex = 0;
		// An exact match, unlike the substring checks above. If no name matches, the first entry's
		// purchase type is returned.
		for(int i=0; i<VehicleNames.Length; i++){
			if(VehicleNames[i] == vehicleName){ currentIndex = i; }
		}
		
		return PurchaseType[currentIndex];
	}
}
