/*
 * Styles a checkbox as a tab. As the checked state changes, the background sprite switches between
 * the selected and other tab images, and the label and icon switch between a light and a darker
 * grey.
 */
using UnityEngine;


[AddComponentMenu("MW Scripts/UI/Checkbox Simple Helper")]
public class UICheckboxSimpleHelper : MonoBehaviour
{
	UISprite mSprite;
	UIWidget mIcon;
	UILabel mLabel;
	
	private void Awake()
	{
		Transform trBackground = MwUtil.FindChildRecursive( this.transform, "Background" );
		// Takes the first UISprite under Background, including inactive ones; without a Background
		// child, no styling happens.
		if( trBackground != null ) mSprite = trBackground.GetComponentsInChildren<UISprite>(true)[0];
		
		Transform trIcon = MwUtil.FindChildRecursive( this.transform, "Icon" );
		if( trIcon != null ) mIcon = trIcon.GetComponentsInChildren<UIWidget>(true)[0];
		
		mLabel = this.GetComponentInChildren<UILabel>();
		
		UICheckbox checkBox = this.GetComponent<UICheckbox>();
		if(checkBox != null)
		{
			checkBox.onStateChange += OnActivateDelegate;
			// Applies the current state at once, so the tab is styled before the first change.
			OnActivateDelegate( checkBox.isChecked );
		}
	}
	
	void OnActivateDelegate( bool isActive )
	{
		// Does nothing while this component is disabled, even when the checkbox changes.
		if( this.enabled && mSprite != null ) 
		{
			if(isActive) 
			{
				mSprite.spriteName = "tab_select";
				
				if( mLabel != null ) mLabel.color = new Color(0.88f, 0.88f, 0.88f);
				if( mIcon != null ) mIcon.color = new Color(0.88f, 0.88f, 0.88f);
			}
			else 
			{
				mSprite.spriteName = "tab_other";
				
				if( mLabel != null ) mLabel.color = new Color(0.584f, 0.584f, 0.584f);	// 95 95 95
				if( mIcon != null ) mIcon.color = new Color(0.584f, 0.584f, 0.584f);	// 95 95 95
			}
		}
	}	
}
