using UnityEngine;


// Class responsible for the Info Dialog
public class MenuInfoDialogsPanel : MonoBehaviour
{
	private int m_currentEntry = 0;
	private int m_infoDialogCount;
	
	void Start()
	{
	}
	
	void Trigger_ShowNextDialog()
	{
	}
}
