/*
 * Draws a 50-pixel branding strip along the bottom of the screen with Unity's immediate-mode GUI
 * and starts the FOG.API session behind it. Awake keeps a single persistent instance and makes the
 * window 50 pixels taller to fit the strip. Start passes the serialized settings to FOG.API, with
 * loginUser as the initialise callback, then loads textures and builds the four store buttons.
 * OnGUI runs on each GUI event and draws, in order, the background, a scrolling colour band, the
 * more-games button, an animated mini logo and the user buttons, advancing its scroll and
 * animation counters on every call.
 */
using UnityEngine;

public class BrandingBar : MonoBehaviour{
	
	[SerializeField]
	private APIMode apiMode;

	[SerializeField]
	private bool debug;

	[SerializeField]
	private double debugUserID;
	
	private string applicationID = "YOUR_APPLICATION_ID";
	private string applicationKey = "YOUR_APPLICATION_KEY";
	
	private Texture _overlay;
	private Texture _miniLogo;
	private Texture _moreGamesButton;
	/// <summary>
	/// Horizontal offset of the scrolling band in pixels; OnGUI lowers it by one per call and wraps
	/// it back to 0 at -7388, the width of the bar rectangle.
	/// </summary>
	private int _gradiantScroll = 0;
	
	[SerializeField]
	private string uniqueGameId = string.Empty;
	[SerializeField]
	private string gameName = "game-clone-x";

	
	[SerializeField]
	private bool showGradiantBar = true;

	
	private bool resizeScreen = true;
	
	[SerializeField]
	private bool getUserOnLoad = true;


	//Gradiant generation
	Texture2D gradiant;
	Texture2D blackGradiant;
	GUISkin customSkin;
	Texture miniLogo;
	
	[SerializeField]
	private string moreGamesURL = "http://www.moregames.example";
	
	[SerializeField]
	private string googleMoreGames = string.Empty;
	[SerializeField]
	private string iOSMoreGames = string.Empty;
	[SerializeField]
	private string amazonMoreGames = "m";
	[SerializeField]
	private string windowsMoreGames = string.Empty;
	
	//mini logo
	private int column = 0;
	/// <summary>
	/// Current frame of a mini logo sheet whose rows are 0.076923 of the texture high (13 rows);
	/// OnGUI counts it down and restarts it at 12.
	/// </summary>
	private int row = 13;
	private Rect miniLogoRect = new Rect( 5, Screen.height-45, 64, 45);
	private int counter = 0;
	
	Texture _stripe;

	/// <summary>
	/// Static, so it outlives scene loads and lets Awake tell the first BrandingBar from later
	/// copies.
	/// </summary>
	private static bool isCreated =  false;  

	[SerializeField]
	private bool showIOS;
	[SerializeField]
	private bool showAndroid;
	[SerializeField]
	private bool showAmazon;
	[SerializeField]
	private bool showWindows;
	[SerializeField]
	private bool ShowAvatar;
	
	[SerializeField]
	private ShopButton[] buttonList;
	
	private Texture androidLogo;
	private Texture windowsLogo;
	private Texture iosLogo;
	private Texture amazonLogo;
	private Texture avatar;
	
	[SerializeField]
	private int IconSize = 50;
	[SerializeField]
	private int IconSpacing = 5;
	
	int maxOverlay = 670;

	void Start()
	{
		Debug.Log("Branding Bar: Initialising API");	    
		FOG.API.apiMode = apiMode;
		// loginUser is the completion callback, so the user is fetched only after initialisation
		// reports success.
		FOG.API.Initialise(applicationID, applicationKey, uniqueGameId, loginUser); 
		FOG.API.setGameName(gameName);
		FOG.API.customID = debugUserID;
		FOG.API.customDebug = debug;
		
		loadAssets();
		// loadButtons replaces whatever buttonList held in the inspector, so OnGUI draws the four
		// store buttons built there rather than the serialized array.
		loadButtons();
	}
	
	private void loginUser(bool success )
	{
		if (success)
		{
			if (getUserOnLoad)
			{
				Debug.Log("Branding Bar: API Initialised, loading user");
				
				//kick in user loader
				FOG.API.GetUser(FOG.API.user.userId, onGetUser);
			}
			else
			{
				Debug.Log("Branding Bar: API Initialised, skipping load user");
			}
		}
		else
		{
			Debug.Log("Branding Bar: API Initialisation failed");
		}
	}
	
	public void onGetUser(FOGUser user)
	{
		FOG.API.user = user;
	}
	

	void Awake()
	{ 
		// Only the first instance survives and asks for the taller window; copies made when a
		// scene loads again are destroyed.
		if( isCreated )
		{  
				Destroy (this.gameObject);
		}
		else if (resizeScreen)
		{
			//make the windows request 
			Screen.SetResolution(Screen.width, Screen.height + 50, false);
		}
		
		isCreated = true;
		DontDestroyOnLoad( this.gameObject );  
	}
	
	void OnGUI()
	{
		GUI.depth = 0;

		if (!showGradiantBar)
			return;
		
		//load template skin

		GUI.skin = customSkin;
		GUI.depth = 0;
		
		// With these backgrounds cleared, GUI.Button draws nothing, so the textures drawn under
		// the empty buttons below show through while the buttons still take clicks.
		GUI.skin.textArea.normal.background = null;
		GUI.skin.textArea.active.background = null;
		
		GUI.skin.button.normal.background = null;
		GUI.skin.button.active.background = null;
		GUI.skin.button.hover.background = null;
		
		GUI.DrawTexture (new Rect (0,Screen.height - 50,7388,50),blackGradiant);
		
			
		//gradiant
		GUI.DrawTexture (new Rect (_gradiantScroll,Screen.height - 50,7388,50),gradiant);
		GUI.DrawTextureWithTexCoords (new Rect (0,Screen.height - 50,7388,50),_stripe, new Rect(0,0,100,1));
		// One pixel per OnGUI call, and OnGUI can run several times a frame, so the speed follows
		// the event count; from 0 it takes 7388 calls to reach -7388 and wrap.
		_gradiantScroll --;
		if( _gradiantScroll == -7388)
		{
			_gradiantScroll = 0;
		}
		
		//more games button
		if (Screen.width > maxOverlay)
		{
			maxOverlay = Screen.width;
		}
		
		Rect moreGamesButtonRect = new Rect(Screen.width - 155 , Screen.height-50,155,50);
		
		GUI.DrawTexture(moreGamesButtonRect, _moreGamesButton);
		if (GUI.Button(moreGamesButtonRect, string.Empty))
		{

			FOG.API.GoToURL( moreGamesURL );

			Debug.Log("Branding Bar: Opening " + moreGamesURL);
		}
		
		//mini logo, kept on the bar when the window's height changes
		miniLogoRect.y = Screen.height - 45;
		counter ++;
		// Steps back one row every 9 calls until row 0; at row 0 the counter is not reset at 9, so
		// it runs on to 200, holding that frame, and then restarts at row 12. Example: from row
		// 12, 108 calls reach row 0, then the frame holds for 200 more calls.
		if (counter == 9)
		{
			if ( row > 0)
			{
				row--;
				counter = 0;
			}
		} 	
		else if (counter >= 200)
		{
			row = 12;
			counter=0;
		}
		// Source rect x = 0.5 * column, y = 0.076923 * row, 0.45 wide and one row high, so each
		// row value picks one frame of the sheet.
		GUI.DrawTextureWithTexCoords(miniLogoRect, miniLogo, new Rect((0.5f * column),(0.076923f * row), 0.45f, 0.076923f), true);
		
		Event e = Event.current;
		// A raw MouseDown test instead of GUI.Button, so the logo takes clicks without any button
		// styling.
		if (e.type == EventType.MouseDown && miniLogoRect.Contains(e.mousePosition)) {
			FOG.API.GoToFog();
		}
		
		
		//user buttons
		Rect curRect;
		// Buttons start at x = 70, right of the 64-wide logo at x = 5, or at 220 after the
		// 150-wide avatar; lastPos counts only shown buttons, so hidden ones leave no gap.
		// Example: IconSize 50 and IconSpacing 5 give cellSize 55 and, with the avatar, buttons at
		// 220, 275 and 330.
		int lastPos = 0;
		int curXpos = 70;
		int cellSize = IconSize + IconSpacing;
		
		if (ShowAvatar)
		{
			GUI.DrawTexture(new Rect(curXpos, Screen.height - 50, 150, 50), avatar);
			curXpos = 70 + 150;
		}
		
		for (int i=0; i < buttonList.Length; i++)
		{
			if (buttonList[i].showButton)
			{
				// Y of Screen.height - IconSize keeps the icons on the bottom edge whatever their
				// size.
				curRect = new Rect(curXpos + (cellSize * lastPos),Screen.height - IconSize,IconSize,IconSize);
	          
				GUI.DrawTexture(curRect, buttonList[i].buttonTex);
	          
	          	if(GUI.Button(curRect, string.Empty))
	          	{
					FOG.API.GoToExternalURL(buttonList[i].buttonURL);
	          	}
	          
	          	lastPos ++;
			}
		}
	}
	
	private void loadAssets()
	{
		_stripe = (Texture)Resources.Load("GradStripe");
		_moreGamesButton = (Texture)Resources.Load("moreGames");
		_overlay =  (Texture)Resources.Load("overlay");
		_miniLogo = (Texture)Resources.Load("miniLogo_Sprite");
		
		customSkin = (GUISkin)Resources.Load("GradientStyle");
		miniLogo = Resources.Load ("miniLogo_Sprite") as Texture;
		
		//red > orange > yellow > green > blue > indigo > violet	
		gradiant = new Texture2D(10,1);
		gradiant.SetPixel(1,1, new Color(152f, 0f, 0f));
		gradiant.SetPixel(2,1, new Color(255f, 153f, 0f));
		gradiant.SetPixel(3,1, new Color(255f, 204f, 0f));
		gradiant.SetPixel(4,1, new Color(153f, 204f, 0f));
		gradiant.SetPixel(5,1, new Color(0f, 153f, 255f));
		gradiant.SetPixel(6,1, new Color(0f, 0f, 204f));
		gradiant.SetPixel(7,1, new Color(102f, 0f, 153f));
		gradiant.SetPixel(8,1, new Color(152f, 0f, 0f));
		gradiant.SetPixel(9,1, new Color(152f, 0f, 0f));
		gradiant.SetPixel(10,1, new Color(152f, 0f, 0f));
		gradiant.filterMode = FilterMode.Bilinear;
		gradiant.wrapMode = TextureWrapMode.Clamp;
		gradiant.Apply();
		

		blackGradiant = new Texture2D(1,1);
		blackGradiant.SetPixel(1,1, new Color(152f, 0f, 0f));
		blackGradiant.wrapMode = TextureWrapMode.Clamp;
		blackGradiant.Apply();
	}
	
	private void loadButtons()
	{
		androidLogo = Resources.Load ("Playstore_ico") as Texture;
		windowsLogo = Resources.Load ("Winstore_ico") as Texture;
		iosLogo = Resources.Load ("Appstore_ico") as Texture;
		amazonLogo = Resources.Load ("Amazon_ico") as Texture;
		avatar = Resources.Load ("Getit_ico") as Texture;
		
		// The fixed order Android, iOS, Amazon, Windows sets their left-to-right order on the bar;
		// each button takes its URL and visibility from the matching serialized fields.
		buttonList = new ShopButton[4];
		
		buttonList[0] = new ShopButton(androidLogo, googleMoreGames, showAndroid);
		buttonList[1] = new ShopButton(iosLogo, iOSMoreGames, showIOS);
		buttonList[2] = new ShopButton(amazonLogo, amazonMoreGames, showAmazon);
		buttonList[3] = new ShopButton(windowsLogo, windowsMoreGames, showWindows);
		
	}
	
	

}
