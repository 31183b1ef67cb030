/*
 * Info panel that opens only when no other panel holds the shared StaticsKeeper.SomethingIsShowing
 * flag, and on close releases that flag and moves itself 5000 units off to the side.
 */
using UnityEngine;

/// <summary>
/// A script that holds the info panel state.
/// </summary>
public class InfoPanel : MonoBehaviour
{
	public bool showing;

	public void Show()
	{
        if (!showing && !StaticsKeeper.SomethingIsShowing)
		{
            StaticsKeeper.SomethingIsShowing = true;
			showing = true;
			transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);
		}
	}

	public void ClosePanel()
	{
        if (showing && StaticsKeeper.SomethingIsShowing)
		{
            StaticsKeeper.SomethingIsShowing = false;
			showing = false;
			transform.localPosition = new Vector3(5000, 0, 0);
			gameObject.SetActive(false);
		}
	}
}
