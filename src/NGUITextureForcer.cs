/*
 * Puts the chosen texture on this object's texture widget at start, skipping if either is missing.
 */
using UnityEngine;

public class NGUITextureForcer : MonoBehaviour {
	
	public Texture2D m_nguiTexture;

	void Start () {
		if(m_nguiTexture != null)
		{
			UITexture textureWidget = this.GetComponent<UITexture>();
			
			if(textureWidget)
			{
				textureWidget.mainTexture = m_nguiTexture;
			}
		}
	}
}
