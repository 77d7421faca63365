/*
 * Gives subclasses a bool conversion that is true for any non-null instance, and holds a shop
 * button's texture, URL and visibility flag together.
 */
using UnityEngine;




public class Nullable : System.Object
{


    /// <summary>
    /// Lets `if (x)` test a subclass instance for null; the comparison inside is a plain reference
    /// check.
    /// </summary>
    static public implicit operator bool(Nullable o)
    {

	return (o == null) ? false : true;

    }

}

public class ShopButton
{
    public Texture buttonTex;
    public string buttonURL;
    public bool showButton;

    public ShopButton(Texture tex, string url, bool enabled)
    {
        this.buttonTex = tex;
        this.buttonURL = url;
        this.showButton = enabled;
    }
}
