/*
 * Chooses an SD, HD or HD2 resource set from the screen scale factor and whether the device is an
 * iPad. It then points every reference atlas and base font at its matching variant through the
 * NGUI replacement field, so widgets bound to the references draw with the chosen set.
 */
using UnityEngine;

[AddComponentMenu("MW Scripts/Logic/Resource Selector")]
public class ResourceSelector : MonoBehaviour
{
	public bool disableInEditor = true;
	
	private void Start()
	{
		if( disableInEditor && Application.isEditor ) return;
		
		// Default Image Res
		bool bIpad = false;
		
		// In the editor, screen widths of 2048, 1536, 1024 and 768 count as tablet sizes.
		if( SystemInfo.deviceModel.Contains( "iPad" ) == true ||
			( ( Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor  ) &&
			( Screen.width == 2048 || Screen.width == 1536 || Screen.width == 1024 || Screen.width == 768 ) ) )	// ipad, or tablet resolution in editor
		{
			bIpad = true;
		}
		
		GameObject goLabelDebug = GameObject.Find("LabelDebug");
		UILabel pLabelDebug; 
		if( goLabelDebug != null ) 
		{
			pLabelDebug = goLabelDebug.GetComponent<UILabel>();
			pLabelDebug.text = SystemInfo.deviceModel + "\n" + Application.platform.ToString();
		}
		
		// Find Image Folder
		string strImageFolderName;
		float scaleFactor = NativeFunctions.GetContentsScaleFactor();
		// Example: scale factor 2 on an iPad gives HD2, and scale 1 on a phone gives SD; HD covers
		// the other two cases.
		if( scaleFactor == 1.0f )	// normal resolution
		{
			if( !bIpad )	// iphone
			{
				strImageFolderName = "SD";
			}
			else	// ipad
			{
				strImageFolderName = "HD";
			}
		}
		else	// high resolution
		{
			if( !bIpad )	// iphone4
			{
				strImageFolderName = "HD";
			}
			else	// ipad2
			{
				strImageFolderName = "HD2";
			}
		}
		
		Debug.Log( "Selected resource type: " + strImageFolderName );

		// -Ref Atlas Setting
		Resources.LoadAll( "GUI/Atlases/" + strImageFolderName, typeof ( UIAtlas ) );
		UIAtlas[] allAtlases = Resources.FindObjectsOfTypeAll ( typeof ( UIAtlas ) ) as UIAtlas[];
		foreach( UIAtlas atlas in allAtlases )
		{
			if( atlas.name.Contains( "-Ref" ) )
			{
				// Example: an atlas named "Game-Ref" with folder HD is matched to the first loaded
				// atlas whose name contains "Game HD".
				string strAtlasNameForSearch = atlas.name.Replace("-Ref", " ") + strImageFolderName;
				foreach( UIAtlas atlas2 in allAtlases )
				{
					if( atlas2.name.Contains( strAtlasNameForSearch ) )
					{
						atlas2.pixelSize = 1f;
						atlas.replacement = atlas2;
						
						Debug.Log( "UIHandlerClass setting replacementAtlas: " + atlas2);
						break;
					}
				}
			}
		}
		
		// Find Font Folder
		Resources.LoadAll( "GUI/Fonts/" + strImageFolderName, typeof ( UIFont ) );
		UIFont[] allFonts = Resources.FindObjectsOfTypeAll ( typeof ( UIFont ) ) as UIFont[];
		foreach( UIFont fnt in allFonts )
		{
			// Only base fonts get a replacement; the sized variants are recognised by the space
			// and suffix.
			if( !fnt.name.Contains( " SD" ) && !fnt.name.Contains( " HD" ) && !fnt.name.Contains( " HD2" ) )	// original font, not have SD, HD, HD2
			{
				// Example: font "Play24" with folder HD2 is replaced by the first font whose name
				// contains "Play24 HD2".
				string strTargetFontName = fnt.name + " " + strImageFolderName;
				foreach( UIFont fnt2 in allFonts )
				{
					if( fnt2.name.Contains( strTargetFontName ) )
					{
						fnt.replacement = fnt2;
						
						Debug.Log("UIHandlerClass setting replacementFont: " + fnt2);
						break;
					}
				}
			}
		}
	}
	
	// appends @2x to the resource name
	public static string GetResNameByScaleFactor( string name )
	{
		return name + "@2x";
	}
}
