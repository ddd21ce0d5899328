using UnityEngine;

/// <summary>
/// Tells UIManager which screen a button belongs to and its id within that screen.
/// </summary>
public class button_data : MonoBehaviour
{
    //Available Menus [Menu, ChangeSkin, Shop, GamePlay]
    public enum SCREENS
    {
        MENU,
        SELECTION,
        SHOP,
        GAMEPLAY
    }
    public SCREENS screen;

    public int id;
}
