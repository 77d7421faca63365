/*
 * A menu tab button: it shows selectedSprite when the FlatInterfaceMain on flatInterface is
 * already in this button's menuState, otherwise baseSprite, and SetMenuState switches that menu to
 * its state.
 */
using UnityEngine;

public class FlatInterfaceButtonBehaviour : MonoBehaviour 
{
	public FlatInterfaceMain.MenuStates menuState;
	public GameObject flatInterface;

	public Sprite selectedSprite;
	public Sprite baseSprite;
	public Color selectedColor;

	void Start () 
	{
		ChangeButtonGraphics();	
	}

	public void ChangeButtonGraphics()
	{
		if (flatInterface.GetComponent<FlatInterfaceMain>().menuState == menuState)
		{
			GetComponent<UI2DSprite>().sprite2D = selectedSprite;
		}
		else
		{
			GetComponent<UI2DSprite>().sprite2D = baseSprite;
		}
	}

	/// <summary>
	/// Only the panels are refreshed here; button sprites change only when ChangeButtonGraphics is
	/// called again.
	/// </summary>
	public void SetMenuState()
	{
		flatInterface.GetComponent<FlatInterfaceMain>().menuState = menuState;
		flatInterface.GetComponent<FlatInterfaceMain>().EnablePanels();
	}
}
