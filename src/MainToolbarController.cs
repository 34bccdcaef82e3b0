using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The main toolbar: opens the dialogs, closes the one on top, and shows a localized line of
/// information on its bottom label for a while.
/// </summary>
public class MainToolbarController : MonoBehaviour {
	public GameObject changeThemeDialog;
	public GameObject changeLayoutDialog;
	public UILabel bottomLabel;

	private List<GameObject> openDialogs = new List<GameObject>();
	private GameObject bottomInformationOwner;

	public void OpenChangeThemeDialog() {
		OpenDialog( changeThemeDialog );
	}

	public void OpenChangeLayoutDialog() {
		OpenDialog( changeLayoutDialog );
	}

	private void OpenDialog( GameObject p_dialog ) {
		if ( p_dialog != null ) {
			openDialogs.Remove( p_dialog );
			openDialogs.Add( p_dialog );
			p_dialog.SetActive( true );
		}
	}

	public void CloseTopDialog( bool p_isAnimated ) {
		if ( openDialogs.Count > 0 ) {
			GameObject lDialog = openDialogs[ openDialogs.Count - 1 ];
			openDialogs.RemoveAt( openDialogs.Count - 1 );
			lDialog.SetActive( false );
		}
	}

	/// <summary>
	/// Shows the localized text of the key; unless it is permanent, it is cleared after the seconds.
	/// </summary>
	public void ShowBottomInformation( GameObject p_owner, string p_key, float p_seconds, bool p_isPermanent ) {
		bottomInformationOwner = p_owner;
		bottomLabel.text = Localization.instance.Get( p_key );
		StopCoroutine( "ClearBottomInformation" );
		if ( !p_isPermanent ) {
			StartCoroutine( "ClearBottomInformation", p_seconds );
		}
	}

	/// <summary>
	/// Clears the line if this owner showed it.
	/// </summary>
	public void HideBottomInformation( GameObject p_owner ) {
		if ( bottomInformationOwner == p_owner ) {
			StopCoroutine( "ClearBottomInformation" );
			bottomInformationOwner = null;
			bottomLabel.text = string.Empty;
		}
	}

	private IEnumerator ClearBottomInformation( float p_seconds ) {
		yield return new WaitForSeconds( p_seconds );
		HideBottomInformation( bottomInformationOwner );
	}
}
