/*
 * Toggles a show/hide bar on touch. It marks the button in the callback given to Show and unmarks
 * it in the one given to Hide. Init registers named logging actions on the bar's show and hide
 * lists.
 */
using UnityEngine;

[AddComponentMenu("Menu/Basics/Hide Bar")]
public class MenuButtonHideBar : MenuButton
{
	public MenuShowHide bar;
	
    protected override void Init()
    {
        bar.onShowAtions.Add("Hello World", () =>
        {
            Debug.Log("Hello world!");
        });

        bar.onHideAtions.Add("Bye bye world", () =>
        {
            Debug.Log("Bye, bye world");
        });
    }
	
    public override void OnTouch()
    {
        if (!bar.Shown)
        {
            bar.Show(() =>
            {
                Mark();
            });
        }
        else
        {
            bar.Hide(() =>
            {
                Unmark();
            });
        }
    }
}
